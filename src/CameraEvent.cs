/*
 * Plays a cutscene clip from this object's Animation on a camera rig that stays inactive except
 * while a clip runs, then puts the scene back. PlayEvent saves every child's local transform and
 * Time.timeScale, hides the game UI, can lock entities, activates the rig and schedules StopEvent
 * after the clip's length unless told to loop. StopEvent undoes each of these steps. While a clip
 * plays, its animation events call the handlers in the region below by name to shake the camera,
 * play sounds, fade BGM and ambient volume, drive the owning Entity's model, spawn objects, fade
 * the screen and set script triggers. Deactivating the rig raises OnDisable, which calls the
 * finish callback stored by the last PlayEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraEvent : MonoBehaviour
{
    /// <summary>
    /// Local position, rotation and scale of one child, captured before a clip plays so StopEvent
    /// can undo what the clip animated.
    /// </summary>
    private class TransformInfo
    {
        //! child transforms position
        public Vector3 position;

        //! child transforms rotation
        public Quaternion rotation;

        //! child transforms localScale
        public Vector3 scale;
    }

    public delegate void OnEventFinished();

    private CameraShock cameraShock;

    private Animation eventAnimation;

    /// <summary>
    /// Called from OnDisable each time the rig is deactivated. PlayEvent replaces it, with null
    /// when no callback is given.
    /// </summary>
    public OnEventFinished onEventFinished;

    /// <summary>
    /// First Animation found under the owning Entity's model child. PlayAnimation plays clips on
    /// it.
    /// </summary>
    private Animation modelAnimation;

    /// <summary>
    /// Nearest Entity on this object or an ancestor, found in Awake. The movement, spawn and FX
    /// events use it.
    /// </summary>
    private Entity baseEntity;

    /// <summary>
    /// Time.timeScale saved when a clip starts and written back by StopEvent.
    /// </summary>
    private float oldTimeScale = 1f;

    /// <summary>
    /// Whether the current clip locked entities, so StopEvent knows whether to unlock them.
    /// </summary>
    private bool pauseGame;

    private Dictionary<Transform, TransformInfo> transformBackup;

    /// <summary>
    /// Name of the first clip, in the Animation's own order, whose name contains "Boss".
    /// </summary>
    private string bossCameraEventName;

    /// <summary>
    /// Running volume fades. A new fade on the same channel stops the old one first, so two fades
    /// never write the same volume.
    /// </summary>
    private Coroutine bgmVolumeFade;
    private Coroutine envVolumeFade;

    public cActCamEvent ActCamEvent;

    private void Awake()
    {
        // Walks up from this transform to the nearest Entity. If none is found, baseEntity ends up
        // null because each step overwrites it.
        for (Transform p = transform; p != null; p = p.parent)
        {
            baseEntity = p.GetComponent<Entity>();
            if (baseEntity != null)
            {
                // The model is looked up by name under the Entity's transform. Without it
                // modelAnimation stays null and PlayAnimation does nothing.
                Transform model = p.Find(baseEntity.modelName);
                if (model != null)
                {
                    modelAnimation = model.GetComponentInChildren<Animation>();
                }
                break;
            }
        }

        eventAnimation = base.GetComponent<Animation>();
        cameraShock = base.GetComponent<CameraShock>();
        // The rig starts hidden, and PlayEvent activates it.
        gameObject.SetActive(false);

        // Get Boss AnimationEvent
        if (eventAnimation != null)
        {
            foreach (AnimationState state in eventAnimation)
            {
                if (state.name.Contains("Boss"))
                {
                    bossCameraEventName = state.name;
                    break;
                }
            }
        }
    }

    public bool PlayBossEvent(bool pauseGame, bool endlessAmim)
    {
        if (bossCameraEventName == string.Empty)
        {
            return false;
        }

        return PlayEvent(bossCameraEventName, pauseGame, endlessAmim, false);
    }

    public bool PlayEvent(string eventName, bool pauseGame, bool endlessAmim, bool _bOnlyUI = false, OnEventFinished onEventFinished = null)
    {
        Transform trans = base.transform.Find("Camera");
        if (trans != null)
        {
            Camera cam = trans.GetComponent<Camera>();
            if (cam != null)
            {
                cam.backgroundColor = RenderSettings.fogColor;
            }
        }

        // Ends any clip still playing before the checks below, so a call that returns false still
        // stops the current event. If the rig was active, deactivating it runs the previous
        // callback through OnDisable before the new one replaces it.
        StopEvent();

        this.onEventFinished   = onEventFinished;

        if (eventAnimation == null)
        {
            return false;
        }
        if (eventAnimation.GetClip(eventName) == null)
        {
            return false;
        }

        // 튜토리얼 중일 때는 컷씬 재생을 막는다.
        if (RecvGlobalValue.g_bIsTutorial == true)
        {
            return false;
        }

        // Saved before anything changes so StopEvent can restore it. A fresh backup replaces any
        // earlier one.
        oldTimeScale = Time.timeScale;
        this.pauseGame = pauseGame;
        transformBackup = new Dictionary<Transform, TransformInfo>();

        // backup child transformtions
        foreach (Transform child in base.GetComponentsInChildren<Transform>(true)) // true : contains inactive children
        {
            TransformInfo info = new TransformInfo();
            info.position = child.localPosition;
            info.rotation = child.localRotation;
            info.scale = child.localScale;
            transformBackup.Add(child, info);
        }

        if (GameManager.instance != null)
        {
            GameManager.instance.ShowGameUI(false, _bOnlyUI);
            GameManager.instance.GameTimeSpeed = GameManager.instance.GetGameTimeSpeed();

            if (this.pauseGame)
            {
                GameManager.instance.EntitiesLockState();
            }
        }

        gameObject.SetActive(true);

        eventAnimation.Play(eventName);

        if (endlessAmim == false)
        {
            // Invoke counts scaled time, like the clip itself, so a 4 s clip ends after 4 scaled
            // seconds even when a TimeScale event slows it. Endless clips instead wait for an
            // explicit StopEvent or ShowCutsceneAfterEnd.
            Invoke("StopEvent", eventAnimation[eventName].length);
        }

        return true;
    }

    public void StopEvent()
    {
        // Drops a pending timed stop so it cannot end a clip started after this one.
        CancelInvoke("StopEvent");

        // This also puts back any scale that a TimeScale event left in place when it quit early.
        Time.timeScale = oldTimeScale;

        eventAnimation.Stop();
        // Deactivation raises OnDisable, which calls onEventFinished. The transforms are restored
        // after that, while the rig is inactive.
        gameObject.SetActive(false);
        // restore child transformtions
        if (transformBackup != null)
        {
            foreach (Transform child in transformBackup.Keys)
            {
                child.localPosition = transformBackup[child].position;
                child.localRotation = transformBackup[child].rotation;
                child.localScale = transformBackup[child].scale;
            }
        }

        if (GameManager.instance != null)
        {
            GameManager.instance.ShowGameUI(true, false);

            // Assigns the property to itself so that its setter runs again after the cutscene.
            GameManager.instance.UseSpeedUp = GameManager.instance.UseSpeedUp;

            if (pauseGame)
            {
                GameManager.instance.EntitiesUnlockState();
            }
        }
    }

    private void OnDisable()
    {
        if (onEventFinished != null)
        {
            onEventFinished();
        }
    }

    /// <summary>
    /// Fades a source linearly from its current volume to toVolume over fFadeTime seconds of scaled
    /// time, one step per frame, then snaps to the exact target. For example, a fade from 1.0 to
    /// 0.4 over 2 s gives 0.7 at 1 s. A zero fade time skips the loop and sets the target at once.
    /// </summary>
    IEnumerator SetBGMVolumeFade(AudioSource audioSource, float toVolume, float fFadeTime)
    {
        if (audioSource == null)
            yield break;

        if (audioSource.volume == toVolume)
            yield break;

        float fOriginVolume = audioSource.volume;
        float fElapsedTime = 0f;
        
        while (fElapsedTime < fFadeTime)
        {
            audioSource.volume = Mathf.Lerp(fOriginVolume, toVolume, fElapsedTime / fFadeTime);
            fElapsedTime += Time.deltaTime;
            yield return null;
        }

        audioSource.volume = toVolume;
    }

    /// <summary>
    /// Same fade as SetBGMVolumeFade, kept as a separate coroutine for the ambient channel's
    /// handle.
    /// </summary>
    IEnumerator SetENVVolumeFade(AudioSource audioSource, float toVolume, float fFadeTime)
    {
        if (audioSource == null)
            yield break;

        if (audioSource.volume == toVolume)
            yield break;

        float fOriginVolume = audioSource.volume;
        float fElapsedTime = 0f;

        while (fElapsedTime < fFadeTime)
        {
            audioSource.volume = Mathf.Lerp(fOriginVolume, toVolume, fElapsedTime / fFadeTime);
            fElapsedTime += Time.deltaTime;
            yield return null;
        }

        audioSource.volume = toVolume;
    }

    /// <summary>
    /// Fades a one-shot source up to toVolume, holds it, fades it back to its starting volume and
    /// then destroys the source's GameObject.
    /// </summary>
    IEnumerator SetPlaySoundVolumeFade(AudioSource audioSource, float toVolume, float fFadeTime, float fPlayTime)
    {
        if (audioSource == null)
            yield break;

        if (audioSource.volume == toVolume)
            yield break;

        float fOriginVolume = audioSource.volume;
        float fElapsedTime = 0f;

        while (fElapsedTime < fFadeTime)
        {
            audioSource.volume = Mathf.Lerp(fOriginVolume, toVolume, fElapsedTime / fFadeTime);
            fElapsedTime += Time.deltaTime;
            yield return null;
        }

        audioSource.volume = toVolume;

        // The hold leaves room for both fades inside fPlayTime. For example, fPlayTime 10 and
        // fFadeTime 2 give a 6 s hold. When fPlayTime is 0, the sound stays at toVolume until the
        // clip ends.
        float fPlayRemainTime = fPlayTime - fFadeTime * 2f; // fade time to fade time
        
        if( fPlayTime > 0.0f )
        {
            yield return new WaitForSeconds( fPlayRemainTime );

            float fCurrVolume = audioSource.volume;

            fElapsedTime = 0f;
            while (fElapsedTime < fFadeTime)
            {
                audioSource.volume = Mathf.Lerp(toVolume, fOriginVolume, fElapsedTime / fFadeTime);
                fElapsedTime += Time.deltaTime;
                yield return null;
            }

            audioSource.volume = fOriginVolume;

            Destroy(audioSource.gameObject);
        }
    }

    /// <summary>
    /// Parses a six-digit "RRGGBB" hex string into the colour FadeInOut uses for its next fade. For
    /// example, "FF8000" gives (1, 0.50, 0). Empty or wrong-length input leaves the colour
    /// unchanged, and non-hex characters make int.Parse throw.
    /// </summary>
    void SetColorFromHex(string strHex, string notShow = "")
    {
        if( string.IsNullOrEmpty( strHex ) )
            return;

        if( strHex.Length != 6 )
            return;

        strHex = strHex.ToUpper();

        int r = int.Parse(strHex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        int g = int.Parse(strHex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        int b = int.Parse(strHex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        if( r < 0 || g < 0 || b < 0 )
            return;

        Color c = new Color( r / 255.0f, g / 255.0f, b / 255.0f );
        FadeInOut.instance.m_Color = c;
    }

    /// <summary>
    /// Returns the Camera on the child named Camera, after setting its background to the fog
    /// colour, or null when either is missing.
    /// </summary>
    Camera GetCamera()
    {
        Transform trans = base.transform.Find("Camera");
        if (trans != null)
        {
            Camera cam = trans.GetComponent<Camera>();
            if (cam != null)
            {
                cam.backgroundColor = RenderSettings.fogColor;
                return cam;
            }
        }

        return null;
    }

    #region animation event function

    /// <summary>
    /// intParameter is the shake strength and floatParameter its duration in seconds, both passed
    /// to CameraShock.Shock.
    /// </summary>
    void CameraShock(AnimationEvent animationEvent)
    {
        if (cameraShock == null)
        {
            return;
        }

        int intensity = animationEvent.intParameter;
        float duration = animationEvent.floatParameter;
        cameraShock.Shock(intensity, duration);
    }

    /// <summary>
    /// Plays the event's AudioClip at the rig. stringParameter is a fade time, intParameter a play
    /// time in whole seconds, and floatParameter a volume used only when positive, else 1. With a
    /// fade time, the volume is scaled by the BGM setting, faded in from 0 and later faded out.
    /// Without one, it is scaled by the UI setting and played at once.
    /// </summary>
    void PlaySound(AnimationEvent animationEvent)
    {
        AudioClip clip = animationEvent.objectReferenceParameter as AudioClip;
        if (clip == null)
        {
            return;
        }

        float fFadeTime = 0f;
        try
        {
            // Text that cannot be converted counts as no fade.
            fFadeTime = Convert.ToSingle(animationEvent.stringParameter);
        }
        catch (System.Exception)
        {
            fFadeTime = 0f;
        }

        float playTime      = animationEvent.intParameter;

        float volume        = 1.0f;

        if( animationEvent.floatParameter > 0.0f )
            volume = animationEvent.floatParameter;

        // BGM, ENV || BGM, ENV, SFX || UI
        if (SoundManager.kInst != null)
        {
            if (fFadeTime > 0f)
                volume = volume * SoundManager.kInst.GetBGMVolume();
            else
                volume = volume * SoundManager.kInst.GetUIVolume();
        }

        if (fFadeTime > 0)
        {
            // Starts silent so the fade can raise it. The temporary source is then found as the
            // first AudioSource in the scene holding this clip.
            AudioSource.PlayClipAtPoint(clip, transform.position, 0f);

            // Set Fade Volume
            AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
            for (int i = 0; i < audioSources.Length; i++)
            {
                if (audioSources[i].clip == clip)
                {
                    StartCoroutine(SetPlaySoundVolumeFade(audioSources[i], volume, fFadeTime, playTime));
                    break;
                }
            }
        }
        else
        {
            AudioSource.PlayClipAtPoint(clip, transform.position, volume);
        }
    }

    /// <summary>
    /// Plays the clip named by stringParameter on the model's Animation. Unknown names and a
    /// missing model are ignored.
    /// </summary>
    void PlayAnimation(AnimationEvent animationEvent)
    {
        if (modelAnimation == null)
        {
            return;
        }

        string strAnimateName = animationEvent.stringParameter;

        if (modelAnimation.GetClip(strAnimateName) == null)
        {
            return;
        }

        modelAnimation.Play(strAnimateName);
    }

    /// <summary>
    /// Fades BGM down to floatParameter times the BGM volume setting over stringParameter seconds.
    /// For example, 0.3 with a setting of 0.8 targets 0.24. Nothing happens if the music is already
    /// quieter than the target.
    /// </summary>
    void SetBGMVolumeDown(AnimationEvent animationEvent)
    {
        AudioSource bgmSource = SoundManager.kInst.GetBGMSource();
        float toVolume = animationEvent.floatParameter * SoundManager.kInst.GetBGMVolume();

        float fFadeTime = 0f;
        try
        {
            fFadeTime = Convert.ToSingle(animationEvent.stringParameter);
        }
        catch (System.Exception)
        {
            fFadeTime = 0f;
        }

        if( bgmSource.volume < toVolume )
            return;

        if (bgmVolumeFade != null)
            StopCoroutine(bgmVolumeFade);
        bgmVolumeFade = StartCoroutine( SetBGMVolumeFade( bgmSource, toVolume, fFadeTime ) );
    }

    /// <summary>
    /// Mirror of SetBGMVolumeDown that only raises the volume, doing nothing if the music is
    /// already louder than the target.
    /// </summary>
    void SetBGMVolumeUp(AnimationEvent animationEvent)
    {
        AudioSource bgmSource = SoundManager.kInst.GetBGMSource();
        float toVolume = animationEvent.floatParameter * SoundManager.kInst.GetBGMVolume();

        float fFadeTime = 0f;
        try
        {
            fFadeTime = Convert.ToSingle(animationEvent.stringParameter);
        }
        catch (System.Exception)
        {
            fFadeTime = 0f;
        }

        if( bgmSource.volume > toVolume )
            return;

        if (bgmVolumeFade != null)
            StopCoroutine(bgmVolumeFade);
        bgmVolumeFade = StartCoroutine( SetBGMVolumeFade( bgmSource, toVolume, fFadeTime ) );
    }

    /// <summary>
    /// Same as the BGM fades but for the ambient source, returning early when there is none.
    /// </summary>
    void SetENVVolumeDown(AnimationEvent animationEvent)
    {
        AudioSource envSource = SoundManager.kInst.GetENVSource();
        if (envSource == null)
            return;

        float toVolume = animationEvent.floatParameter * SoundManager.kInst.GetENVVolume();

        float fFadeTime = 0f;
        try
        {
            fFadeTime = Convert.ToSingle(animationEvent.stringParameter);
        }
        catch (System.Exception)
        {
            fFadeTime = 0f;
        }

        if( envSource.volume < toVolume )
            return;

        if (envVolumeFade != null)
            StopCoroutine(envVolumeFade);
        envVolumeFade = StartCoroutine( SetENVVolumeFade( envSource, toVolume, fFadeTime ) );
    }

    void SetENVVolumeUp(AnimationEvent animationEvent)
    {
        AudioSource envSource = SoundManager.kInst.GetENVSource();
        if (envSource == null)
            return;

        float toVolume = animationEvent.floatParameter * SoundManager.kInst.GetENVVolume();

        float fFadeTime = 0f;
        try
        {
            fFadeTime = Convert.ToSingle(animationEvent.stringParameter);
        }
        catch (System.Exception)
        {
            fFadeTime = 0f;
        }

        if (envSource.volume > toVolume )
            return;

        if (envVolumeFade != null)
            StopCoroutine(envVolumeFade);
        envVolumeFade = StartCoroutine( SetENVVolumeFade( envSource, toVolume, fFadeTime ) );
    }

    /// <summary>
    /// Moves the owning Entity distance units along its facing, passing intParameter divided by 100
    /// as the speed. For example, 150 gives 1.5.
    /// </summary>
    void MoveToForward(AnimationEvent animationEvent)
    {
        float distance = animationEvent.floatParameter;

        int tweenTime = animationEvent.intParameter;
        float moveSpeed = (float)tweenTime / 100f;

        Vector3 forward = baseEntity.transform.forward * distance;

        Vector3 position = baseEntity.transform.position;
        baseEntity.DirectMove(position + forward, false, moveSpeed );
    }

    /// <summary>
    /// Instantiates the GameObject in objectReferenceParameter. When the Entity has a name, the
    /// name is sent to the copy's SetName receiver if one exists.
    /// </summary>
    void CreateObject(AnimationEvent animationEvent)
    {
        GameObject obj = animationEvent.objectReferenceParameter as GameObject;
        if( obj == null )
        {
            return;
        }

        GameObject obj2 = Instantiate(obj) as GameObject;
        if (obj2 != null && !string.IsNullOrEmpty(baseEntity.Name))
        {
            obj2.SendMessage("SetName", baseEntity.Name, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The three fade handlers take their duration from floatParameter and an optional RRGGBB
    /// colour from stringParameter.
    /// </summary>
    void FadeIn(AnimationEvent animationEvent)
    {
        float duration = animationEvent.floatParameter;
        SetColorFromHex(animationEvent.stringParameter);
        FadeInOut.FadeIn(duration);
    }

    void FadeOut(AnimationEvent animationEvent)
    {
        float duration = animationEvent.floatParameter;
        SetColorFromHex(animationEvent.stringParameter);
        FadeInOut.FadeOut(duration);
    }

    void CrossFade(AnimationEvent animationEvent)
    {
        float duration = animationEvent.floatParameter;
        SetColorFromHex(animationEvent.stringParameter);
        FadeInOut.CrossFade(duration, 0f, duration);
    }

    /// <summary>
    /// Sets every script trigger whose key equals stringParameter to true when intParameter is 1
    /// and to false otherwise. With no ScriptTriggerManager it does nothing.
    /// </summary>
    void SetTrigger(AnimationEvent animationEvent)
    {
        string eventKey = animationEvent.stringParameter;

        int iValue = animationEvent.intParameter;

        bool eventValue = (iValue == 1) ? true : false;

        if (ScriptTriggerManager.instance != null)
        {
            for (int i = 0; i < ScriptTriggerManager.instance.lTrigger.Count; ++i)
            {
                if (ScriptTriggerManager.instance.lTrigger[i].strKey == eventKey)
                {
                    ScriptTriggerManager.instance.lTrigger[i].bValue = eventValue;
                }
            }
        }
    }

    /// <summary>
    /// stringParameter names the effect and intParameter the bone index, both passed to the Entity.
    /// </summary>
    void PlayFX(AnimationEvent animationEvent)
    {
        string eventKey = animationEvent.stringParameter;
        int boneIndex = animationEvent.intParameter;

        baseEntity.DoOnlyFX(eventKey, boneIndex, GameFramework.IsToolMode);
    }

    /// <summary>
    /// Time.timeScale 값을 바꾸어줍니다. floatParameter 인 duration 동안 timeScale 값으로 변경되며
    /// duration 돌아간 후에 원래대로 돌아옵니다. 
    /// </summary>
    /// <param name="animationEvent"></param>
    /// <returns></returns>
    IEnumerator TimeScale(AnimationEvent animationEvent)
    {
        float duration = animationEvent.floatParameter;
        float timeScale = 0f;
        if( !string.IsNullOrEmpty( animationEvent.stringParameter ) )
        {
            timeScale = Convert.ToSingle( animationEvent.stringParameter );
        }

        float oldTimeScale = Time.timeScale;
        Time.timeScale = timeScale;
        
        float startTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            yield return null;
            // If the clip has stopped, the coroutine quits without restoring the scale, because
            // StopEvent has already put back the scale saved when the clip started.
            if (!eventAnimation.isPlaying)
            {
                yield break;
            }
            elapsedTime = Time.realtimeSinceStartup - startTime;
        }
        Time.timeScale = oldTimeScale;
    }

    /// <summary>
    /// Passes stringParameter to ScriptTriggerManager to summon the entities it names.
    /// </summary>
    void SummonTrigerEntities( AnimationEvent animationEvent )
    {
        ScriptTriggerManager.instance.SummonTrigerEntities(animationEvent.stringParameter);
    }

    /// <summary>
    /// Hands intParameter and the rig camera to ActCamEvent before StopEvent disables the rig. It
    /// then hides the UI and locks entities again, undoing those parts of StopEvent.
    /// </summary>
    private void ShowCutsceneAfterEnd( AnimationEvent animationEvent )
    {
        if (ActCamEvent != null)
        {
            ActCamEvent.ShowCutsceneAfterEnd( animationEvent.intParameter, GetCamera() );
        }

        StopEvent();

        if (ActCamEvent != null)
        {
            GameManager.instance.ShowGameUI( false, true );
            GameManager.instance.ShowMyTroopsEntityGaugeBar( false );
            GameManager.instance.EntitiesLockState();
        }
    }

    /// <summary>
    /// Plays the BGM named by stringParameter on the cutscene channel, looping when intParameter is
    /// 1.
    /// </summary>
    void PlayBGM(AnimationEvent animationEvent)
    {
        string strBGM = animationEvent.stringParameter;

        if (strBGM != string.Empty)
        {
            bool bIsLoop = (animationEvent.intParameter == 1);
            SoundManager.kInst.PlayBGM (BGMType.CameraEvent, strBGM, false, true, bIsLoop);
        }
    }

    #endregion
}// end of class
