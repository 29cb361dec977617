/*
 * Drives an in-game guide character that slides in from the side to show tutorial steps, stage
 * messages and the game-over revive choices, then slides out again before running a queued
 * callback. Tutorials arrive as a list of TutorialProgress steps. SetTutorialProgress stores the
 * list, StartTutorial and ShowTutorial lay out one step (message, portrait, dimming, finger
 * pointer, raised target button), and NextTutorial restores the previous target and advances until
 * the list runs out, then destroys the object. The slide animations, timed waits and revive
 * replies share the one-shot nextFunc and buttonFunc callbacks and the m_active flag, so a new
 * request replaces whatever callback was pending. Each revive request picks a reviveFlag, is
 * confirmed through a message box and is sent as Packet_DungeonRevival, and the reply is
 * dispatched on that same flag and on the result code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Awake finds its parts by child name (Guide, Group_Message, Group_Continue, Group_ContinueWave,
/// Group_ToNext, Group_TutorialPoint, Group_Notice) and uses most lookups at once, so each of these
/// children must exist under that name.
/// </summary>
public class GameResultGuide : MonoBehaviour
{
    /// <summary>
    /// GameOverNextScene and ReviveList are filled at runtime by GetPanel from the GamePanel on
    /// Panel_Game, the first time either is needed.
    /// </summary>
    [NonSerialized]
    public GameObject GameOverNextScene;
    [NonSerialized]
    public GameObject ReviveList;
    [NonSerialized]
    public UIAtlas CharSelect_New_Atlas;
    public Transform m_transGetNpcPrefab;
    public Transform m_transNpcCardPrefab;
    public Transform m_transGrowGuidePrefab;
    /// <summary>
    /// One get-NPC panel instance, reused across ShowGetNpcPanel calls until HideGetNpcPanel
    /// destroys it and clears this field.
    /// </summary>
    private Transform m_transCurrGetNpcPanel;
    /// <summary>
    /// One-shot callback. The end of startAnimation or endAnimation, a WaitForNext timeout,
    /// OnNextFunc and a successful revive reply each call it if set and then clear it.
    /// </summary>
    private NextFuncHandler nextFunc;
    /// <summary>
    /// Continuation after a wave game over or the next-stage choice. WaveGameOver sets it;
    /// stageNext runs it after the slide-out, and CloseCallBack_Wave runs it directly.
    /// </summary>
    private NextFuncHandler toNext;
    private NextFuncHandler toStop;
    /// <summary>
    /// Called once the last tutorial step has been passed, just before HideTutorial destroys this
    /// object.
    /// </summary>
    private NextFuncHandler TutoEnd;
    /// <summary>
    /// Invoked with true at the end of the slide-in, before nextFunc; ShowGameOverButtonGroup and
    /// its wave twin are passed in through it.
    /// </summary>
    private ButtonOnFunc buttonFunc;
    private GameObject MessageGroup;
    private UILabel Message;
    private UISprite MessageBackground;
    private Transform NonRotationGroup;
    private GameObject Group_NextGame;
    private GameObject Group_Continue;
    private GameObject Group_VipReviveIcon;
    private GameObject Group_ContinueWave;
    private GameObject Group_VipReviveWaveIcon;
    private Transform Group_TutorialPoint;
    /// <summary>
    /// Index in tutorialList of the step on screen. NextTutorial increments it before checking it
    /// against the list length.
    /// </summary>
    public int tutorial_Index;
    public List<TutorialProgress> tutorialList;    
    public TutorialType tutorialPanelType;
    private Transform Group_TutorialEffect;    
    private UIButtonMessage DimmedSpriteButtonMessage;
    public Transform FingerEffect;        
    private Transform fingerObject;    
    private Transform guide_fingerPoint;    
    private GameObject GuideGirl_Object;
    private static string GuideGirl_PATH = "LocalWidget/CutScene/Guide_girl";
    private static string GuideGirl_Alpha_PATH = "LocalWidget/CutScene/Guide_girl_Alpha";
    private GameObject[] Character_Sprite;
    private BoxCollider m_collider;
    private GameObject TouchBlockInMoving;
    private GameObject friendList;
    private bool m_active;
    /// <summary>
    /// Kind of revive being requested. It is sent as FLAG and read again when the reply arrives: 0
    /// garnet stage revive, 1 friend help, 2 VIP stage revive, 3 garnet wave revive, 4 VIP wave
    /// revive.
    /// </summary>
    private int reviveFlag;
    private UILabel GroupNext_Title;    
    private UILabel SelectCounter;
    /// <summary>
    /// Set once the next-stage choice is taken. It stops SelectCount and turns later stageNext
    /// calls into no-ops; showGuide resets it.
    /// </summary>
    private bool CounterBreak;
    private Transform DimmedSprite;    
    /// <summary>
    /// Dummy is a sibling of fingerObject under Group_TutorialPoint. Setting its world position and
    /// reading back its localPosition converts a world point into that group's local space.
    /// </summary>
    private Transform Dummy;    
    /// <summary>
    /// Original layer and depth of the button raised by SetObjectLayerTop, kept so
    /// SetObjectLayerDefault can restore them. A depth of -500 marks a UIPanel that was added here
    /// and must be removed rather than restored. Only one target is remembered at a time.
    /// </summary>
    private int DimmedTargetPanelLayer;
    private int DimmedTargetPanelDepth = -500;
    /// <summary>
    /// Panel depth forced onto a raised tutorial target.
    /// </summary>
    private int targetDepth = 60;

    private GameObject m_objNoviceGuide = null;

    private UILabel m_LabelContinueNote = null;
    private UILabel m_LabelContinueWaveNote = null;

    private GameObject Group_Notice;
    private UITexture m_TextureNotice;

    void Awake()
    {
        // Every child the guide drives is looked up here once; later methods use the cached fields
        // directly.
        GuideGirl_Object = transform.FindChild("Guide").gameObject;

        Character_Sprite = new GameObject[4];
        Character_Sprite[0] = GuideGirl_Object.transform.FindChild("Sprite_Guide").gameObject;
        UITexture portrait = Character_Sprite[0].GetComponent<UITexture>() as UITexture;
        // Portrait textures are loaded only when the prefab has not already assigned one. Both the
        // colour and the alpha texture must load; otherwise each missing path is logged and the
        // portrait keeps its empty texture.
        if (portrait.mainTexture == null)
        {
            Texture tex = ResourceManager.Load<Texture>(GuideGirl_PATH);
            Texture tex_alpha = ResourceManager.Load<Texture>(GuideGirl_Alpha_PATH);
            if (tex != null && tex_alpha != null)
            {
                ChangePortrait(portrait, tex, tex_alpha);
            }
            else
            {
                if (tex == null)
                {
                    Debug.LogError(" not found background : " + GuideGirl_PATH);
                }

                if (tex_alpha == null)
                {
                    Debug.LogError(" not found background : " + GuideGirl_Alpha_PATH);
                }
            }
        }


        // Hero sprites are optional. Slots 1-3 stay null when their child is absent, and those
        // found are hidden so only the portrait shows at first.
        Transform t1 = GuideGirl_Object.transform.FindChild("Sprite_Hero1");
        if (t1 != null) Character_Sprite[1] = t1.gameObject;
        Transform t2 = GuideGirl_Object.transform.FindChild("Sprite_Hero2");
        if (t2 != null) Character_Sprite[2] = t2.gameObject;
        Transform t3 = GuideGirl_Object.transform.FindChild("Sprite_Hero3");
        if (t3 != null) Character_Sprite[3] = t3.gameObject;
        for (int i = 1; i < Character_Sprite.Length; i++)
        {
            if (Character_Sprite[i] != null) Character_Sprite[i].SetActive(false);
        }

        m_collider = GuideGirl_Object.GetComponent<BoxCollider>();

        // The touch blocker is shown only while a slide animation is running.
        TouchBlockInMoving = GuideGirl_Object.transform.FindChild("Sprite_TouchBlockInMoving").gameObject;
        TouchBlockInMoving.SetActive(false);

        MessageGroup = transform.FindChild("Group_Message").gameObject;
        MessageBackground = MessageGroup.transform.FindChild("Sprite_MessageBackground").GetComponent<UISprite>();
        NonRotationGroup = MessageGroup.transform.FindChild("Group_NonRotationObject");
        Message = NonRotationGroup.FindChild("Label").GetComponent<UILabel>();

        Transform groupContinue = transform.FindChild("Group_Continue");
        m_LabelContinueNote = groupContinue.FindChild("Label_Note").GetComponent<UILabel>();

        Transform groupContinueWave = transform.FindChild("Group_ContinueWave");
        m_LabelContinueWaveNote = groupContinueWave.FindChild("Label_Note").GetComponent<UILabel>();

        Group_Notice = transform.FindChild("Group_Notice").gameObject;
        if (Group_Notice != null)
        {
            Transform trTextureNotice = Group_Notice.transform.FindChild("Texture_Notice");
            if (trTextureNotice != null)
            {
                m_TextureNotice = trTextureNotice.GetComponent<UITexture>();
            }
        }
        Group_NextGame = transform.FindChild("Group_ToNext").gameObject;
        Group_Continue = transform.FindChild("Group_Continue").gameObject;
        Group_VipReviveIcon = Group_Continue.transform.FindChild("Group_Revive").FindChild("Group_VIP").gameObject;

        Group_ContinueWave = transform.Find("Group_ContinueWave").gameObject;
        Group_VipReviveWaveIcon = Group_ContinueWave.transform.FindChild("Group_Revive").FindChild("Group_VIP").gameObject;

        Group_TutorialPoint = transform.FindChild("Group_TutorialPoint");
        Group_TutorialPoint.gameObject.SetActive(false);
        Group_TutorialEffect = Group_TutorialPoint.FindChild("Group_Effect");
        guide_fingerPoint = Group_TutorialPoint.FindChild("FingerPoint");
        fingerObject = Group_TutorialPoint.FindChild("Object_Finger");
        // The finger starts at the guide's default pointing spot; setTutorialButton moves it per
        // step.
        fingerObject.position = guide_fingerPoint.position;

        Dummy = Group_TutorialPoint.FindChild("Dummy");

        GroupNext_Title = Group_NextGame.transform.FindChild("Label_Title").GetComponent<UILabel>();
        SelectCounter = Group_NextGame.transform.FindChild("Label_Counter").GetComponent<UILabel>();
        // The counter label stays blank until SelectCount writes to it.
        SelectCounter.text = string.Empty;

        DimmedSprite = Group_TutorialPoint.FindChild("Sprite_Dimmed");
        DimmedSpriteButtonMessage = DimmedSprite.GetComponent<UIButtonMessage>();

        // Must run after Group_Continue, Group_ContinueWave and Group_NextGame are cached, since
        // SetLabelString looks up labels under them.
        SetLabelString();

        // The guide starts fully hidden, with no tap collider and no button groups; showGuide or
        // SetTutorialProgress bring parts back.
        m_collider.enabled = false;
        Group_NextGame.SetActive(false);
        Group_Continue.SetActive(false);
        Group_ContinueWave.SetActive(false);
        Group_TutorialPoint.gameObject.SetActive(false);
    }

    /// <summary>
    /// The portrait is drawn from separate colour and alpha textures, so both are set on its
    /// material under the shader names _MainTex and _AlphaTex.
    /// </summary>
    void ChangePortrait(UITexture portrait, Texture texture = null, Texture alphaTexture = null)
    {
        portrait.material.SetTexture("_MainTex", texture);
        portrait.material.SetTexture("_AlphaTex", alphaTexture);
    }

    /// <summary>
    /// Leaves both fields unchanged when Panel_Game or its GamePanel is missing, which is why
    /// callers test the fields again after calling.
    /// </summary>
    void GetPanel()
    {
        GameObject panel_Game = GameObject.Find("Panel_Game");
        if (panel_Game != null)
        {
            GamePanel panel = panel_Game.GetComponent<GamePanel>();
            if (panel != null)
            {
                GameOverNextScene = panel.GameOverNextScene;
                ReviveList = panel.ReviveList;
            }
        }
    }

    /// <summary>
    /// A null or empty list is ignored entirely. Otherwise the global tutorial flags are set and
    /// the steps, start index and end callback are stored. TutoEnd is replaced even when fun is
    /// null.
    /// </summary>
    public void SetTutorialProgress(List<TutorialProgress> _tutorialList, int index, TutorialType _tutorialPanelType, NextFuncHandler fun = null)
    {
        
        if ((_tutorialList != null) && (_tutorialList.Count > 0))
        {
            RecvGlobalValue.g_bIsTutorial = true;
            RecvGlobalValue.g_TutorialType = _tutorialPanelType;

            tutorialList = _tutorialList;
            tutorial_Index = index;
            tutorialPanelType = _tutorialPanelType;
            TutoEnd = fun;

          

            // With an atlas, the hero sprite slots take it. Without one, slots 1-3 are hidden and
            // emptied, and SetCharacterSprite then falls back to the portrait for any hero index.
            if (CharSelect_New_Atlas != null)
            {
                for (int i = 1; i < Character_Sprite.Length; i++)
                {
                    UISprite sp = Character_Sprite[i].GetComponent<UISprite>() as UISprite;
                    if (sp != null)
                    {
                        sp.atlas = CharSelect_New_Atlas;
                    }
                }
            }
            else
            {
                for (int i = 1; i < Character_Sprite.Length; i++)
                {
                    if (Character_Sprite[i] != null) Character_Sprite[i].SetActive(false);
                    Character_Sprite[i] = null;
                }
            }

            // Taps on the dim sprite are disarmed until setTutorialButton decides, per step,
            // whether they advance.
            DimmedSpriteButtonMessage.functionName = string.Empty;
            // 애니메이션이 끝난 상태가 아니면
            if ( !m_active )
            {
                // With an atlas the portrait is hidden before the slide-in; setTutorialButton
                // later shows or hides it for each step.
                if ( CharSelect_New_Atlas != null )
                {
                    GuideGirl_Object.SetActive( false );
                }

                // The guide is not out yet, so the first step is shown only after the slide-in
                // ends: startAnimation calls StartTutorial as its nextFunc.
                showGuide(null, new NextFuncHandler(StartTutorial));
            }
            else
            {
                // The guide is already out, so the step is shown at once.
                StartTutorial();
            }          
        }
        
    }

    /// <summary>
    /// Shows the step at tutorial_Index; the index must lie inside the list, which NextTutorial
    /// checks before calling. On the last step of a real tutorial type, the end flag goes to the
    /// server when LocalDataUtil.TutorialStart reports false. For a three-step list this happens
    /// while index 2 is being shown, before the player taps through it.
    /// </summary>
    void StartTutorial()
    {
        
        if (tutorialList != null)
        {
            TutorialProgress progress = tutorialList[tutorial_Index];
            ShowTutorial(progress);

            if (tutorialList.Count == (tutorial_Index + 1))
            {
                if (tutorialPanelType != TutorialType.TutorialTypeEmpty)
                {
                    if (LocalDataUtil.TutorialStart(tutorialPanelType) == false)
                    {
                         CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)tutorialPanelType);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Closes the current step and moves on. It is reached through the dim sprite's button message
    /// or by the raised target's own handling.
    /// </summary>
    public void NextTutorial()
    {        
        // 원래의 레이어 복구
        if ( tutorialList[tutorial_Index].button_Background != null )
        {
            // The current step's raised button is restored before the index moves.
            // SetObjectLayerDefault keeps only one saved layer and depth, so this must run before
            // the next step's SetObjectLayerTop overwrites them.
            SetObjectLayerDefault( tutorialList[tutorial_Index].button_Background );
        }

        // NEXT
        tutorial_Index++;        
        
        // Clears everything under Group_TutorialEffect. DestroyImmediate removes each child at
        // once, so childCount drops and the loop ends; a deferred Destroy would leave the count
        // unchanged inside this loop.
        if ( Group_TutorialEffect != null )
        {
            while ( Group_TutorialEffect.childCount > 0 )
            {
                DestroyImmediate( Group_TutorialEffect.GetChild( 0 ).gameObject );
            }
        }

        RecvGlobalValue.g_bIsTutorial = true;
       
        // The index has passed the end: the tutorial flag is cleared, TutoEnd runs, and
        // HideTutorial destroys this object, so nothing after it may touch the guide. With three
        // steps this happens on the call that moves the index from 2 to 3.
        if ( tutorial_Index >= tutorialList.Count )
        {
			RecvGlobalValue.g_bIsTutorial = false;

            if ( TutoEnd != null )
            {
                TutoEnd();
            }
           
            HideTutorial();

            return;
        }

        // A step with ExitTutorialType above zero reports that tutorial type as ended, and its
        // nextStepFunc is not run. Otherwise nextStepFunc runs once and is cleared, so a later
        // pass over the same TutorialProgress does not repeat it.
        if (tutorialList[tutorial_Index].ExitTutorialType > 0)
        {            
            CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(tutorialList[tutorial_Index].ExitTutorialType);

        }
        else if(tutorialList[tutorial_Index].nextStepFunc != null)
        {
            tutorialList[tutorial_Index].nextStepFunc();
            tutorialList[tutorial_Index].nextStepFunc = null;

        }


        StartTutorial();
    }

    /// <summary>
    /// Resets the tutorial state and destroys the whole guide object at once, with no slide-out.
    /// </summary>
    public void HideTutorial()
    {
		RecvGlobalValue.g_bIsTutorial = false;
       
        tutorialList = null;
        tutorial_Index = 0;
        DestroyImmediate(gameObject);
    }

    void ShowTutorial(TutorialProgress progress)
    {

        string text;
        // The message id is the step's base plus its offset. For example, startDefineIndex 500 and
        // TutorialIndex 3 look up eGameMessage 503.
        int msg = progress.startDefineIndex + progress.TutorialIndex;

        // Any game-over or next-stage button group is hidden while a tutorial step is up, and the
        // tutorial layer is shown.
        Group_NextGame.SetActive(false);
        Group_Continue.SetActive(false);
        Group_ContinueWave.SetActive(false);
        Group_TutorialPoint.gameObject.SetActive(true);

        // Left-side steps mirror the whole guide; right-side steps clear any mirror left by an
        // earlier step.
        if (progress.isLeft)
        {
            SetTutorialLeft();
        }
        else
        {
             SetTutorialRight();
        }

        // The guide's own collider stays off during tutorials; advancing goes through the dim
        // sprite or the raised button.
        m_collider.enabled = false;
        
        string gameMessage = StringManager.GetGameMessage((eGameMessage)(msg));

        if (gameMessage != string.Empty)
        {
            MessageBackground.gameObject.SetActive(true);

            string pre_text = GameUtil.ReplaseWildCard(gameMessage);

            // wildCard_name fills a {0} placeholder. If the text's braces do not suit
            // string.Format, the FormatException is caught and the text is shown without the
            // substitution.
            if (string.IsNullOrEmpty(progress.wildCard_name) == false)
            {
                try
                {
                    text = string.Format(pre_text, progress.wildCard_name);
                }
                catch(System.Exception)
                {
                    text = pre_text;
                }
            }
            else text = pre_text;    

            Message.text = GameUtil.GetLineFeed(text);
        }
        else
        {
            Message.text = gameMessage;
            MessageBackground.gameObject.SetActive(false);
        }
       
        // The message box appears only for a non-empty message; an empty one leaves just the
        // portrait, finger and dimming.
        MessageGroup.SetActive(!string.IsNullOrEmpty(gameMessage));

        SetCharacterSprite(progress.CharacterSpriteIndex);

        setTutorialButton(progress);


        // 튜토리얼 알림 이미지 세팅
        SetNotice(progress);
    }

    /// <summary>
    /// Does nothing while the guide is hidden. Out-of-range indexes fall back to 0, and an index
    /// whose hero sprite is absent shows the portrait instead. For example, 5 becomes 0, and 2 with
    /// no Sprite_Hero2 also shows slot 0.
    /// </summary>
    void SetCharacterSprite(int _index = 0)
    {
        if (GuideGirl_Object.activeInHierarchy == false) return;

        if (_index >= Character_Sprite.Length) _index = 0;

        for (int i = 0; i < Character_Sprite.Length; i++)
        {
            if (Character_Sprite[i] != null) Character_Sprite[i].SetActive(false);
        }

        if (Character_Sprite[_index] != null)
        {
            Character_Sprite[_index].SetActive(true);
        }
        else
        {
            Character_Sprite[0].SetActive(true);
        }


    }

    /// <summary>
    /// The undimmed state keeps the sprite active at alpha 0.01 instead of hiding it, so it stays
    /// in place and its button message can still fire.
    /// </summary>
    void SetTutorialDimmed(bool isDimmed)
    {
        if ( isDimmed )
        {
            DimmedSprite.GetComponent<UISprite>().alpha = 0.6f;
        }
        else
        {
            DimmedSprite.GetComponent<UISprite>().alpha = 0.01f;
        }
    }

    /// <summary>
    /// Lays out one step's interaction. With no button_Background, isButton makes a tap on the dim
    /// call NextTutorial with the finger at the guide's point; without isButton the dim does
    /// nothing. With a target, the target is raised. If isButton is set, the finger points at the
    /// target and the dim is disarmed; otherwise the dim advances, and the finger moves to the
    /// target only when isFinger is set.
    /// </summary>
    void setTutorialButton( TutorialProgress obj_progress )
    {
        SetTutorialDimmed( obj_progress.isDimmed );
        GameUtil.SetActive( fingerObject, obj_progress.isViewFinger );

		// Finger effect children from the previous step are removed before a new effect may be
		// created, so effects do not pile up across steps. DestroyImmediate lets childCount fall
		// inside the loop.
		while ( fingerObject.childCount > 0 )
        {
            DestroyImmediate( fingerObject.GetChild( 0 ).gameObject );
        }

        // The finger is put on the tutorial effect layer, and the same layer is passed to
        // CreateParticle below.
        fingerObject.gameObject.layer = LayerMask.NameToLayer("UI_TutorialEffect");

        if ( obj_progress.button_Background == null )
        {
            if ( obj_progress.isButton )
            {
                // Without a target, the portrait follows the step's isGuideActive only when the
                // dim is tappable; otherwise it is hidden.
                GuideGirl_Object.SetActive( obj_progress.isGuideActive );

                DimmedSpriteButtonMessage.functionName = "NextTutorial";
                Dummy.position = guide_fingerPoint.position;
                fingerObject.position = Dummy.position;

                if (FingerEffect != null)
                {
                    ObjectManager.instance.CreateParticle(FingerEffect, fingerObject.position,
                                                          Quaternion.identity, fingerObject, false,
                                                          fingerObject.gameObject.layer);
                }
            }
            else
            {
                GuideGirl_Object.SetActive( false );
                DimmedSpriteButtonMessage.functionName = string.Empty;
            }
        }
        else
        {
            // With a target, the portrait shows only for left-side steps that ask for it.
            if ( obj_progress.isLeft )
            {
                GuideGirl_Object.SetActive( obj_progress.isGuideActive );
            }
            else
            {
                GuideGirl_Object.SetActive( false );
            }

            SetObjectLayerTop( obj_progress.button_Background );

            if ( obj_progress.isButton )
            {
                // Finger offset is the target collider's width times 0.3, scaled by the ratio of
                // the two root scales so the distance carries across hierarchies. For example, a
                // target root x scale of 0.004, a finger root of 0.002 and a collider width of 200
                // give 200 × 0.3 × 2 = 120, added to x together with the collider centre.
                Vector3 thisRootScale = GetTopObjectScale( fingerObject );
                Vector3 targetRootScale = GetTopObjectScale( obj_progress.button_Background.transform );

                float scaleX = targetRootScale.x / thisRootScale.x;
                float scaleY = targetRootScale.y / thisRootScale.y;

                float boxcolSize = 0f;
                float boxcolCenterSizeX = 0f;
                float boxcolCenterSizeY = 0f;

                // Width comes from the target's own BoxCollider, centre included. Without one, the
                // widest child collider is used and the centre is taken as zero. With no collider
                // at all the width is 0, and the finger sits on the target's position.
                BoxCollider col = obj_progress.button_Background.GetComponent<BoxCollider>();

                if ( col != null )
                {
                    boxcolSize = col.size.x;
                    boxcolCenterSizeX = col.center.x;
                    boxcolCenterSizeY = col.center.y;
                }
                else
                {
                    BoxCollider[] collider_Child = obj_progress.button_Background.GetComponentsInChildren<BoxCollider>();

                    float maxSize = 0f;
                    for ( int i = 0; i < collider_Child.Length; i++ )
                    {
                        if ( collider_Child[i].size.x > maxSize )
                        {
                            maxSize = collider_Child[i].size.x;
                        }
                    }

                    boxcolSize = maxSize;
                }

                float fingerPositionOffset = ( boxcolSize * 0.3f ) * scaleX;

                // Dummy is moved to the target's world position and read back in local space,
                // which turns the target's position into Group_TutorialPoint coordinates for
                // fingerObject.
                Dummy.position = obj_progress.button_Background.transform.position;
                Vector3 localPos = Dummy.localPosition;
                localPos.x += fingerPositionOffset + boxcolCenterSizeX;
                localPos.y += boxcolCenterSizeY;

                fingerObject.transform.localPosition = localPos;

                if (FingerEffect != null)
                {
                    ObjectManager.instance.CreateParticle(FingerEffect, fingerObject.position,
                                                          Quaternion.identity, fingerObject, false,
                                                          fingerObject.gameObject.layer);
                }

                // The dim is disarmed here, so this step ends only through the raised target
                // itself.
                DimmedSpriteButtonMessage.functionName = string.Empty;
            }
            else
            {
                Vector3 localPos = guide_fingerPoint.position;

                Vector3 thisRootScale = GetTopObjectScale( fingerObject );
                Vector3 targetRootScale = GetTopObjectScale( obj_progress.button_Background.transform );

                float scaleX = targetRootScale.x / thisRootScale.x;
                float scaleY = targetRootScale.y / thisRootScale.y;

                float boxcolSize = 0f;
                float boxcolCenterSizeX = 0f;
                float boxcolCenterSizeY = 0f;

                BoxCollider col = obj_progress.button_Background.GetComponent<BoxCollider>();

                if ( col != null )
                {
                    boxcolSize = col.size.x;
                    boxcolCenterSizeX = col.center.x;
                    boxcolCenterSizeY = col.center.y;
                }
                else
                {
                    BoxCollider[] collider_Child = obj_progress.button_Background.GetComponentsInChildren<BoxCollider>();

                    float maxSize = 0f;
                    for ( int i = 0; i < collider_Child.Length; i++ )
                    {
                        if ( collider_Child[i].size.x > maxSize )
                        {
                            maxSize = collider_Child[i].size.x;
                        }
                    }

                    boxcolSize = maxSize;
                }

                float fingerPositionOffset = ( boxcolSize * 0.3f ) * scaleX;

                // Only isFinger moves the finger onto the target; otherwise it keeps its current
                // position.
                if ( obj_progress.isFinger )
                {
                    Dummy.position = obj_progress.button_Background.transform.position;
                    localPos = Dummy.localPosition;
                    localPos.x += fingerPositionOffset + boxcolCenterSizeX;
                    localPos.y += boxcolCenterSizeY;

                    fingerObject.transform.localPosition = localPos;
                }
                else
                {
                    Dummy.position = guide_fingerPoint.position;
                    localPos = Dummy.localPosition;
                }

                if (FingerEffect != null)
                {
                    ObjectManager.instance.CreateParticle(FingerEffect, fingerObject.position,
                                                          Quaternion.identity, fingerObject, false,
                                                          fingerObject.gameObject.layer);
                }

                // The target is raised but this step ends by tapping the dim.
                DimmedSpriteButtonMessage.functionName = "NextTutorial";
            }
        }
    }

    /// <summary>
    /// Notice textures are loaded from LocalWidget/TutorialTexture by name. A texture is reloaded
    /// only when the current one's name differs from strNoticeTextureName, so consecutive steps
    /// with the same notice reuse it. Hiding the notice also drops the texture reference.
    /// </summary>
    void SetNotice( TutorialProgress progress )
    {               
        string strPath = "LocalWidget/TutorialTexture/" + progress.strNoticeTextureName;

        Group_Notice.SetActive( progress.isShowNotice );

        if ( progress.isShowNotice )
        {
            if (m_TextureNotice.mainTexture != null)
            {
                // 설정된 텍스쳐가 다른 텍스쳐이면 그때 교체
                if (m_TextureNotice.mainTexture.name != progress.strNoticeTextureName)
                {
                    m_TextureNotice.mainTexture = ResourceManager.Load<Texture>(strPath);
                }
            }
            else
            {
                m_TextureNotice.mainTexture = ResourceManager.Load<Texture>( strPath );                                
            }
        }
        else
        {
            m_TextureNotice.mainTexture = null; 
        }
    }

    /// <summary>
    /// Creates the panel once and then reuses it, setting the title only on creation. Each call
    /// empties the card grid and adds one NPCCard per key, up to three. A list of five shows
    /// entries 0-2, and null keys are skipped without a replacement, so three keys with one null
    /// show two cards.
    /// </summary>
    public void ShowGetNpcPanel( List<CharKey> listRewardNpc )
    {
        if ( m_transCurrGetNpcPanel == null )
        {
            m_transCurrGetNpcPanel = Instantiate( m_transGetNpcPrefab ) as Transform;
            GlobalUtils.SetLayer( m_transCurrGetNpcPanel.gameObject, gameObject.layer );
            m_transCurrGetNpcPanel.parent = transform;
            m_transCurrGetNpcPanel.localScale = Vector3.one;

            UILabel title = GameUtil.FindChildRecursiveType<UILabel>( m_transCurrGetNpcPanel, "Label" );
            GameUtil.SetLabelText( title, StringManager.GetUIString( eUIString.UISTRING_PARTYSTATUS_TUTORIAL_GET_NPC ) );
        }

        // 그리드 초기화
        UIGrid grid = GameUtil.FindChildRecursiveType<UIGrid>( m_transCurrGetNpcPanel, "CardGrid" );
        while ( grid.transform.childCount > 0 )
        {
            DestroyImmediate( grid.transform.GetChild( 0 ).gameObject );
        }

        // 최대 3개까지만 표시
        for ( int i = 0, iCount = Mathf.Min( listRewardNpc.Count, 3 ); i < iCount; i++ )
        {
            CharKey charKey = listRewardNpc[i];
            if ( charKey == null ) continue;

            GameObject objNpc = (GameObject) Instantiate( m_transNpcCardPrefab.gameObject );
            GlobalUtils.SetLayer( objNpc, grid.gameObject.layer );
            objNpc.transform.parent = grid.transform;
            objNpc.transform.localScale = Vector3.one;

            // The card prefab may lack an NPCCard, so one is added to hold the key.
            NPCCard npcCard = objNpc.GetComponent<NPCCard>();
            if (npcCard == null )
            {
                npcCard = objNpc.AddComponent<NPCCard>();
            }
            

            npcCard.charKey = charKey;
            npcCard.UpdateUI();
            npcCard.EnableTooltip( false );
        }

        // The old cards were destroyed immediately above, so Reposition lays out only the new
        // ones.
        grid.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Clearing the field makes the next ShowGetNpcPanel build a fresh panel with its title.
    /// </summary>
    public void HideGetNpcPanel()
    {
        if ( m_transCurrGetNpcPanel != null )
        {
            DestroyImmediate( m_transCurrGetNpcPanel.gameObject );
            m_transCurrGetNpcPanel = null;
        }
    }

    /// <summary>
    /// Raises a tutorial target. The target's layer is saved, along with its UIPanel depth if it
    /// has a panel; otherwise a UIPanel is added and -500 is recorded so the panel is removed
    /// later. The panel gets depth targetDepth, and the whole subtree moves to the UI_Tutorial
    /// layer. Calling this again before SetObjectLayerDefault overwrites the saved values.
    /// </summary>
    private void SetObjectLayerTop( GameObject obj )
    {
        // The object is kept inactive while its panel, depth and layer change, and is reactivated
        // at the end.
        obj.SetActive( false );

        DimmedTargetPanelDepth = obj.layer;

        // 원래 UIPanel 이 있으면 뎁스에 추가
        UIPanel panel = obj.GetComponent<UIPanel>();
        if ( panel != null )
        {
            DimmedTargetPanelDepth = panel.depth;
            DimmedTargetPanelLayer = obj.layer;
        }
        else
        {
            DimmedTargetPanelDepth = -500;
            DimmedTargetPanelLayer = obj.layer;
            panel = obj.AddComponent<UIPanel>();
        }

        panel.depth = targetDepth;

        GlobalUtils.SetLayer( obj, LayerMask.NameToLayer( "UI_Tutorial" ) );

        obj.SetActive( true );
    }

    /// <summary>
    /// Undoes SetObjectLayerTop. A null argument means the current step's target while a tutorial
    /// is running, and a plain return otherwise. Objects without a UIPanel are only reactivated.
    /// The saved values are reset afterwards, so they serve one restore only.
    /// </summary>
    public void SetObjectLayerDefault( GameObject obj )
    {
        GameObject targetObj = null;

        if ( obj == null )
        {
            if ( tutorialList != null )
            {
                targetObj = tutorialList[tutorial_Index].button_Background;
            }

            else
            {
                return;
            }
        }

        else
        {
            targetObj = obj;
        }

        UIPanel panel = targetObj.GetComponent<UIPanel>();

        if ( panel != null )
        {
            targetObj.SetActive( false );

            GlobalUtils.SetLayer( targetObj, DimmedTargetPanelLayer );

            // A depth of -500 means SetObjectLayerTop added this panel, so the panel is destroyed
            // instead of being given back an old depth.
            if ( DimmedTargetPanelDepth != -500 )
            {
                panel.depth = DimmedTargetPanelDepth;
            }
            else
            {
                Destroy( panel );
            }
        }

        DimmedTargetPanelDepth = -500;
        DimmedTargetPanelLayer = 0;

        targetObj.SetActive( true );
    }

    /// <summary>
    /// Faces the guide the default way, which clears a mirror left by SetTutorialLeft. The optional
    /// parent re-homes the guide at the parent's origin; ShowTutorial calls without one.
    /// </summary>
    void SetTutorialRight(Transform parent = null)
    {
        Quaternion rotation = Quaternion.identity;

        transform.localRotation = rotation;
        NonRotationGroup.localRotation = rotation;
		Group_TutorialPoint.localRotation = rotation;

        if (parent != null)
        {
            transform.parent = parent;
            transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Mirrors the guide by turning it 180° about Y. Group_TutorialPoint, a direct child, gets the
    /// same local turn, and two 180° turns compose to none, so the pointer layer keeps its
    /// unmirrored orientation. NonRotationGroup gets the same counter-turn for the message text.
    /// </summary>
    void SetTutorialLeft(Transform parent = null)
    {
        Quaternion rotation = Quaternion.Euler( 0f, 180, 0f );

        transform.localRotation = rotation;
        NonRotationGroup.localRotation = rotation;
		Group_TutorialPoint.localRotation = rotation;

        if (parent != null)
        {
            transform.parent = parent;
            transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Shows a boss warning built from the user's nickname and the stage boss name; a literal \n
    /// becomes a line break and other backslashes are dropped. When the guide has to slide in, the
    /// 2-second wait is handed to startAnimation as nextFunc, and that assignment comes after
    /// showGuide because showGuide clears nextFunc. When the guide is already out, the wait starts
    /// at once. Either way hideGuide runs afterwards unless a tap runs it earlier.
    /// </summary>
    void GameBossCaution()
    {
        bool slideIn = (m_active == false);
        // 처음 보스 소개하는 경우에는 Show Guide 를 날림
        if ( m_active == false )
        {
            showGuide(null, null);
        }
        else
        {
            MessageGroup.SetActive(true);
        }

        nextFunc = new NextFuncHandler(hideGuide);
        string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_STAGE_BOSSCAUTION);
        string text = string.Format(gameMessage, RecvGlobalValue.g_strUserNickName, GameManager.instance.stageboss_name);
        text = text.ToString().Replace("\\n", "\n");
        text = text.ToString().Replace("\\", string.Empty);
        Message.text = text.ToString();
        m_collider.enabled = true;
        if (slideIn)
        {
            // The wait starts after the slide in ends, so the caution stays for the full time.
            nextFunc = new NextFuncHandler(() => StartCoroutine(BossCautionWait()));
        }
        else
        {
            StartCoroutine(WaitForNext(new NextFuncHandler(hideGuide), 2.0f));
        }
    }

    /// <summary>
    /// The one-frame yield matters. startAnimation clears nextFunc right after calling this
    /// coroutine, so WaitForNext must store hideGuide on the following frame, or that clear would
    /// erase it.
    /// </summary>
    private IEnumerator BossCautionWait()
    {
        yield return null;
        yield return StartCoroutine(WaitForNext(new NextFuncHandler(hideGuide), 2.0f));
    }

    private void ShowFailResultAlarm()
    {
        GameResultAlam(false, false);
    }

    /// <summary>
    /// Shows the stage-fail revive choices. On time-over the panel is simply closed and nothing
    /// else here runs. Otherwise the continue group appears after the slide-in, through
    /// ShowGameOverButtonGroup as buttonFunc, or at once if the guide is already out. The note text
    /// and VIP badge are filled in both cases, the badge only while at least one VIP revive is
    /// left.
    /// </summary>
    public void GameResultAlam(bool clear, bool timeOver = false)
    {
        GameFramework gameFramework = GameFramework.Instance;
        // The guide is registered as an open panel; the revive confirmations later close it by the
        // name Guide_Hide.
        gameFramework.Panel_add(gameObject);

        if (m_active == false && timeOver == false)
        {
            showGuide(ShowGameOverButtonGroup);
        }
        else
        {
            if (timeOver == true)
            {
                OnButtonOut_FailMode();
                return;
            }

            MessageGroup.SetActive(true);
            ShowGameOverButtonGroup(true);
        }

        // No callback is queued, so the guide stays up until a button in the continue group is
        // used.
        nextFunc = null;
        m_collider.enabled = true;

        string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_STAGE_FAIL);
        string text = string.Format(gameMessage, RecvGlobalValue.g_strUserNickName);       
        m_LabelContinueNote.text = GameUtil.GetLineFeed(text);

        //전용 이어하기 기회.
        if (GetVIPReviveEnableCount() > 0)
        {
            Group_VipReviveIcon.SetActive(true);
        }
        else
        {
            Group_VipReviveIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Wave-mode version of GameResultAlam, with a note giving the garnet cost and the wave revives
    /// left. closeFunc becomes toNext only when it is not null, so the CancleUseReviveWaveTicket
    /// path, which passes toNext back in, keeps the existing continuation.
    /// </summary>
    public void WaveGameOver(NextFuncHandler closeFunc)
    {
        GameFramework gameFramework = GameFramework.Instance;
        gameFramework.Panel_add(gameObject);

        if (m_active == false)
        {
            showGuide(ShowGameOverButtonGroupForWave);
        }
        else
        {
            MessageGroup.SetActive(true);
            ShowGameOverButtonGroupForWave(true);
        }

        m_collider.enabled = true;

        string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_WAVE_REVIVE_INFO);
        string reviveCost = string.Empty;

        // The cost string falls back to 20 when the table has no entry.
        GlobalData gd;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Revival_JuwelCount, out gd))
        {
            reviveCost = gd.Value.ToString();
        }
        else
        {
            reviveCost = "20";
        }

        int reviveMaxCount = 3;
        GlobalData gdMax;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Wave_Revive_Count_Max, out gdMax))
        {
            reviveMaxCount = (int)gdMax.Value;
        }

        // Revives left are the table maximum (default 3) minus those already used; for example 3 −
        // 1 shows 2.
        string nowReviveCount = (reviveMaxCount -GameManager.instance.m_iUsedWaveReviveCount).ToString();
        
        string text = string.Format(gameMessage, reviveCost, nowReviveCount);        
        m_LabelContinueWaveNote.text = GameUtil.GetLineFeed(text);

        //전용 이어하기 기회.
        if (GetVIPReviveEnableCount() > 0)
        {
            Group_VipReviveWaveIcon.SetActive(true);
        }
        else
        {
            Group_VipReviveWaveIcon.SetActive(false);
        }

        if (closeFunc != null)
        {
            toNext = closeFunc;
        }
    }

    /// <summary>
    /// The signature matches ButtonOnFunc so startAnimation can call it with true. Only
    /// Group_Continue follows isShow; the portrait, message and notice are always hidden so the
    /// button group stands alone.
    /// </summary>
    void ShowGameOverButtonGroup(bool isShow)
    {
        GuideGirl_Object.SetActive(false);
        Group_NextGame.SetActive(false);
        Group_Continue.SetActive(isShow);
        Group_ContinueWave.SetActive(false);
        MessageGroup.SetActive(false);
        Group_Notice.SetActive(false);
    }

    /// <summary>
    /// Wave twin of ShowGameOverButtonGroup; only Group_ContinueWave follows isShow.
    /// </summary>
    void ShowGameOverButtonGroupForWave(bool isShow)
    {
        GuideGirl_Object.SetActive(false);
        Group_NextGame.SetActive(false);
        Group_Continue.SetActive(false);
        Group_ContinueWave.SetActive(isShow);
        MessageGroup.SetActive(false);
        Group_Notice.SetActive(false);
    }

    /// <summary>
    /// Info message shown with the collider off, so it stays until something else hides it.
    /// Clearing nextFunc also stops a pending WaitForNext from hiding the guide when it times out.
    /// </summary>
    void GameSuffleInfo()
    {
        // 처음 보스 소개하는 경우에는 Show Guide 를 날림
        if (m_active == false)
        {
            showGuide();
        }
        else
        {
            MessageGroup.SetActive(true);
        }

        nextFunc = null;
        string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_ITEM_SUFFLE_INFO);
        string text = string.Format(gameMessage, RecvGlobalValue.g_strUserNickName);        
        Message.text = GameUtil.GetLineFeed(text);

        m_collider.enabled = false;

    }

    /// <summary>
    /// Same pattern as GameSuffleInfo, with the item name as a second placeholder.
    /// </summary>
    void GameSelectItemInfo(string Item_Name)
    {
        // 처음 보스 소개하는 경우에는 Show Guide 를 날림
        if (m_active == false)
        {
            showGuide();
        }
        else
        {
            MessageGroup.SetActive(true);
        }

        nextFunc = null;

        string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_ITEM_INFO);
        string text = string.Format(gameMessage, RecvGlobalValue.g_strUserNickName, Item_Name);
        Message.text = GameUtil.GetLineFeed(text);

        m_collider.enabled = false;
    }

    /// <summary>
    /// Clears the message and button groups but leaves the portrait and the guide position as they
    /// are.
    /// </summary>
    void MessageOff()
    {
        m_collider.enabled = false;
        Group_NextGame.SetActive(false);
        Group_Continue.SetActive(false);
        Group_ContinueWave.SetActive(false);

        Message.text = string.Empty;
        MessageGroup.SetActive(false);
    }

    public void GuideOff()
    {
        GuideGirl_Object.SetActive(false);
    }

    /// <summary>
    /// Counts down from g_bButtonNextCounter to 0 inclusive, one second per value. A start of 5
    /// shows 5, 4, 3, 2, 1, 0 over about six seconds and then calls stageNext. Setting CounterBreak
    /// stops it at the next check and blanks the label.
    /// </summary>
    IEnumerator SelectCount()
    {
        string format = StringManager.GetUIString(eUIString.UISTRING_GUIDE_COUNTER);

        for (int i = RecvGlobalValue.g_bButtonNextCounter; i >= 0; i--)
        {
            if (CounterBreak == true)
            {
                SelectCounter.text = string.Empty;
                yield break;
            }

            SelectCounter.text = string.Format(format, i.ToString());
            
            yield return new WaitForSeconds(1.0f);

        }

        SelectCounter.text = string.Empty;
        stageNext();
    }

    /// <summary>
    /// Stores handler as nextFunc, waits, then runs whatever nextFunc holds at that moment. If a
    /// tap or another request ran or replaced nextFunc in the meantime, the timeout runs the
    /// replacement or nothing. The collider is turned off either way.
    /// </summary>
    IEnumerator WaitForNext(NextFuncHandler handler, float time = 3.0f)
    {
        nextFunc = handler;

        yield return new WaitForSeconds(time);
        m_collider.enabled = false;
        if (nextFunc != null)
        {
            nextFunc();
        }
        nextFunc = null;
    }

    /// <summary>
    /// Runs at most once per showGuide, since CounterBreak blocks repeats from both the countdown
    /// and a button. It resumes the camera, queues toNext as the slide-out callback and hides the
    /// guide, so toNext runs when endAnimation finishes.
    /// </summary>
    void stageNext()
    {
        if (CounterBreak == true)
        {
            return;
        }

        RecvGlobalValue.ResumeCameraMove();
        CounterBreak = true;
        SelectCounter.text = string.Empty;
        nextFunc = new NextFuncHandler(toNext);
        hideGuide();
    }

    /// <summary>
    /// Stops the countdown and destroys the guide after its slide-out, running toStop.
    /// </summary>
    void stageStop()
    {
        CounterBreak = true;
        SelectCounter.text = string.Empty;
        GuideDestroy(toStop);
    }

    /// <summary>
    /// Public stop: drops any pending callback and destroys the guide after its slide-out, running
    /// stop.
    /// </summary>
    public void stageStop(NextFuncHandler stop = null)
    {
        nextFunc = null;
        GuideDestroy(stop);
    }

    /// <summary>
    /// Callbacks are stored and CounterBreak is reset even when the guide is already out; in that
    /// case no animation runs, so the stored callbacks wait for something else to consume them.
    /// Otherwise the guide is placed 450 units right and startAnimation slides it in, stopping any
    /// running slide-out. Animations start only while the object is active in the hierarchy.
    /// </summary>
    void showGuide(ButtonOnFunc func = null, NextFuncHandler nextfunc = null)
    {
        buttonFunc = func;
        nextFunc = nextfunc;
        CounterBreak = false;

        // 이미 활성화 상태이면 리턴
        if ( m_active ) return;

        m_active = true;
        transform.localPosition = new Vector3( 450.0f, 0f, 0f );

        if ( gameObject.activeInHierarchy )
        {
            StopCoroutine( "endAnimation" );
            StartCoroutine( "startAnimation" );
        }
    }

    /// <summary>
    /// Ignored when the guide is not out. The guide snaps to x 0 and endAnimation starts, sliding
    /// it back to 450 and then running nextFunc; callers set nextFunc first to chain work after the
    /// slide-out.
    /// </summary>
    void hideGuide()
    {
        if ( !m_active )
        {
            return;
        }

        m_active = false;
        transform.localPosition = new Vector3( 0.0f, 0f, 0f );

        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("startAnimation");
            StartCoroutine("endAnimation");
        }
    }

    /// <summary>
    /// Moves 50 units per frame from the start x to 0, so 450 reaches 0 after 9 frames, with
    /// touches blocked meanwhile. It then shows the portrait and message, runs buttonFunc(true) and
    /// then nextFunc, and clears both. Finally x is snapped to exactly 0, which matters when the
    /// start is not a multiple of 50.
    /// </summary>
    IEnumerator startAnimation()
    {
        MessageGroup.SetActive(false);

        Vector3 pos = transform.localPosition;
        TouchBlockInMoving.SetActive(true);

        while (pos.x > 0.0f)
        {
            yield return null;
            pos.x = pos.x - 50.0f;
            transform.localPosition = pos;
        }

        TouchBlockInMoving.SetActive(false);

        GuideGirl_Object.SetActive(true);
        MessageGroup.SetActive(true);

        if (buttonFunc != null)
        {
            buttonFunc(true);
        }

        if (nextFunc != null)
        {
            nextFunc();
        }

        buttonFunc = null;
        nextFunc = null;

        pos.x = 0.0f;
        transform.localPosition = pos;
    }   

    /// <summary>
    /// Hides every button group and the message first, slides 50 units per frame up to 450, hides
    /// the portrait and runs nextFunc. It starts from wherever the guide is, so at x 450 or more
    /// the callback runs without any movement.
    /// </summary>
    IEnumerator endAnimation()
    {
        Group_NextGame.SetActive(false);
        Group_Continue.SetActive(false);
        Group_ContinueWave.SetActive(false);

        MessageGroup.SetActive(false);

        Vector3 pos = transform.localPosition;
        TouchBlockInMoving.SetActive(true);

        while (pos.x < 450.0f)
        {
            yield return null;
            pos.x = pos.x + 50.0f;
            transform.localPosition = pos;
        }

        TouchBlockInMoving.SetActive(false);
        GuideGirl_Object.SetActive(false);

        if (nextFunc != null)
        {
            nextFunc();
        }

        nextFunc = null;
    }

    /// <summary>
    /// Starts only while the object is active in the hierarchy; an inactive guide keeps next queued
    /// and is not destroyed.
    /// </summary>
    public void GuideDestroy(NextFuncHandler next)
    {
        nextFunc = next;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("DestroyAnimation");
        }

    }

    /// <summary>
    /// endAnimation already runs and clears nextFunc, so next is called at the end of the
    /// slide-out, before the object is destroyed at frame end.
    /// </summary>
    IEnumerator DestroyAnimation()
    {
        yield return StartCoroutine("endAnimation");

        if (nextFunc != null)
        {
            nextFunc();
        }

        nextFunc = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Compares only the day-of-month of the login time and the current time.
    /// </summary>
    bool IsTommorow()
    {
        if ( RecvGlobalValue.g_tUserLoginTime.Day != GlobalUtils.GetNowTime( false ).Day )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Friend-help revive. On the login day, the daily count is checked against the table maximum;
    /// at or above it, a message box appears whose OK reopens the fail choices. Otherwise the guide
    /// hides, reviveFlag becomes 1, and the friend list is created 0.2 s later through Invoke by
    /// method name.
    /// </summary>
    private void reviveFriendHelp()
    {
        bool bReceiveTomorrow = IsTommorow();

        if ( bReceiveTomorrow == false )
        {
            GlobalData maxCount;
            GameFramework.Instance._GlobalTable.GetData( GlobalContentsDefine.GLOBAL_KakaoInvite_Revive_Count_Max, out maxCount );

            // 한 번 부활하고 케이스
            if ( RecvGlobalValue.g_iDailyReviveCount >= (int) maxCount.Value )
            {
                string message = StringManager.GetGameMessage( eGameMessage.MESSAGE_FRIEND_REVIVEMAXCOUNT_OVER );
                string msg = string.Format( message, ( (int) maxCount.Value ).ToString() );
                DynamicUIManager.ShowMessageBox( msg, eMessageBox.MSG_TYPE_OK, CancleUseReviveTicket );
                hideGuide();

                return;
            }
        }

        hideGuide();
        reviveFlag = 1;

        Invoke( "CreateFriendList", 0.2f );
        
    }

    /// <summary>
    /// ReviveList is fetched lazily, and nothing is shown when it is still missing. The list goes
    /// on the UI_2 layer under the message-box root at its origin and is told which guide to report
    /// back to.
    /// </summary>
    private void CreateFriendList()
    {
        if ( ReviveList == null )
        {
            GetPanel();
        }

        if ( ReviveList != null )
        {
            friendList = Instantiate( ReviveList ) as GameObject;
            GlobalUtils.SetLayer( friendList, LayerMask.NameToLayer("UI_2") );
            friendList.transform.parent = DynamicUIManager.g_MessageBoxRoot;
            friendList.transform.localScale = Vector3.one;
            friendList.transform.localPosition = Vector3.zero;
            friendList.GetComponent<ReviveListPanel>().m_guide = gameObject;
            friendList.GetComponent<ReviveListPanel>().setReviveList();
        }
    }

    /// <summary>
    /// Chooses how a stage revive is paid: VIP (flag 2) while any VIP revives remain, otherwise
    /// garnets (flag 0) at the table cost, default 20. The guide panel is closed and a yes/no box
    /// follows; yes sends the request, and no redisplays the fail choices through GameResultAlam.
    /// </summary>
    void useReviveTicket()
    {
        string text;

        //VIP 
        if (GetVIPReviveEnableCount() > 0)
        {
            reviveFlag = 2;

            //VIP 체크 Message 표시 (몇회 이어하기 권리를 소모 할 것입니까?)
            string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_REVIVE_VIP_CHECK);
            text = string.Format(gameMessage, GetVIPReviveEnableCount().ToString("N0"));           
        }
        else
        {
            int cost = 20;
            GlobalData salePriceTable;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Revival_JuwelCount, out salePriceTable))
            {
                cost = (int)salePriceTable.Value;
            }

            // Evolution dungeons check garnets against the life-ticket garnet cost as well. When
            // the player has enough tickets but garnets minus that cost fall below the revive
            // cost, an OK box explains and nothing is sent. For example, 30 garnets, a garnet cost
            // of 15 and a revive cost of 20 give 15 < 20, so the revive is blocked.
            if ( RecvGlobalValue.g_kStartDungeonTable.dungeonType == DungeonType.Evolution )
            {
                int nMyTicketCount = RecvGlobalValue.g_iEvolutionDungeonLifeTicketCount;
                int nEvolutionLifeTicketCount = GameUtil.GetEvolutionDungeonLifeTicketCount();
                int nMyGarnetCount = RecvGlobalValue.g_kRecvUserData.iJuwel;
                int nEvolutionGarnetLifeTicketCount = GameUtil.GetEvolutionDungeonGarnetCostCount();

                if ( nMyTicketCount >= nEvolutionLifeTicketCount && nMyGarnetCount - nEvolutionGarnetLifeTicketCount < cost )
                {
                    string strMsg = StringManager.GetGameMessage( eGameMessage.MESSAGE_DUNGEON_EVOLUTION_REVIVE_NOT_ENOUGH_GARNET );
                    string message = string.Format(strMsg, GameUtil.GetEvolutionDungeonGarnetCostCount().ToString("N0"), cost.ToString("N0"));

                    GameFramework.Instance.Panel_close( "Guide_Hide", PanelType.None );
                    DynamicUIManager.ShowMessageBox( message, eMessageBox.MSG_TYPE_OK, CancleUseReviveTicket );
                    return;
                }
            }

            reviveFlag = 0;

            //가넷 사용 체크 Message 표시 (가넷 %d개를 사용 하시겠습니까?)
            string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_REVIVE_USEGARNET_CHECK);
            text = string.Format(gameMessage, cost.ToString("N0"));            
        }

        GameFramework.Instance.Panel_close("Guide_Hide", PanelType.None);       
        text = GameUtil.GetLineFeed(text);
        DynamicUIManager.ShowMessageBox(text, eMessageBox.MSG_TYPE_YES_NO, sendPacketUseReviveTicket, CancleUseReviveTicket);
    }


    /// <summary>
    /// Wave counterpart of useReviveTicket: flag 4 for VIP, otherwise flag 3 with the cost from
    /// GLOBAL_Wave_Revive_Cost, shown as 20 when missing. Cancelling returns to WaveGameOver.
    /// </summary>
    void useReviveWaveTicket()
    {
        string text;

        //VIP 
        if (GetVIPReviveEnableCount() > 0)
        {
            reviveFlag = 4;

            //VIP 체크 Message 표시 (몇회 이어하기 권리를 소모 할 것입니까?)
            string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_REVIVE_VIP_CHECK);
            text = string.Format(gameMessage, GetVIPReviveEnableCount().ToString("N0"));           
        }
        else
        {
            reviveFlag = 3;

            string reviveCost = string.Empty;

            GlobalData gd;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Wave_Revive_Cost, out gd))
            {
                reviveCost = gd.Value.ToString();
            }
            else
            {
                reviveCost = "20";
            }

            //가넷 사용 체크 Message 표시 (가넷 %d개를 사용 하시겠습니까?)
            string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_REVIVE_USEGARNET_CHECK);
            text = string.Format(gameMessage, reviveCost);
        }

        GameFramework.Instance.Panel_close("Guide_Hide", PanelType.None);      
        text = GameUtil.GetLineFeed(text);
        DynamicUIManager.ShowMessageBox(text, eMessageBox.MSG_TYPE_YES_NO, sendPacketUseReviveTicket, CancleUseReviveWaveTicket);
    }

    /// <summary>
    /// VIP revives left are the grade's revivalCount minus those used, floored at 0. For example, 3
    /// allowed and 1 used gives 2, and 1 allowed and 2 used gives 0. A negative used count or an
    /// unknown grade also gives 0.
    /// </summary>
    int GetVIPReviveEnableCount()
    {
        if (RecvGlobalValue.g_iVipReviveCount < 0)
            return 0;

        int reviveCount = 0;

        VIPData vipTable;
        if (GameFramework.Instance._VIPTable.GetData(RecvGlobalValue.g_iVipGrade, out vipTable))
        {
            reviveCount = vipTable.revivalCount - RecvGlobalValue.g_iVipReviveCount;

            if (reviveCount < 0)
            {
                reviveCount = 0;
            }
        }
        return reviveCount;
    }


    void sendPacketUseReviveTicket()
    {
        Send_Packet_DungeonRevival();
    }

    /// <summary>
    /// Cancel and OK handlers that return the player to the stage revive choices.
    /// </summary>
    void CancleUseReviveTicket()
    {
        GameResultAlam(false);
    }

    public void CancleUseReviveWaveTicket()
    {
        WaveGameOver(toNext);
    }

    void OnButtonOut_FailMode()
    {
        GameFramework.Instance.Panel_close(string.Empty);
    }


    /// <summary>
    /// Raises the packet-loading flag, asks the server to close the dungeon and deactivates the
    /// guide; on the reply, DungeonCloseCallBack lowers the flag and shows the result report.
    /// </summary>
    void CloseCallBack_Dungeon()
    {
        RecvGlobalValue.g_bPacketLoad = true;
        GameFramework.Instance.Send_Packet_DungeonClose(DungeonCloseCallBack, false);
        gameObject.SetActive(false);
    }

    void DungeonCloseCallBack(JSONObject obj)
    {
        RecvGlobalValue.g_bPacketLoad = false;

        GameManager.instance.ShowGameResultReport();
    }

    /// <summary>
    /// Dungeon mode returns to the dungeon list; every other mode goes to the PVP panel.
    /// </summary>
    private void Recv_Packet_DungeonCloseResultPass(JSONObject jsonObject)
    {
        PanelType panelType;

        if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
        {
            panelType = PanelType.DungeonList;
        }
        else
        {
            panelType = PanelType.PVP;
        }

        GameFramework.Instance.NextMainPanelfunc(panelType);
    }

    /// <summary>
    /// Needs GameOverNextScene and fetches it from Panel_Game if missing; without it nothing
    /// happens and the guide stays. Otherwise the camera resumes, a popup is chosen by dungeon
    /// type, and the next-scene panel is created under the message box root, or under this guide
    /// when no root exists. The panel is linked back through m_guide, and the guide slides out.
    /// </summary>
    public void ShowGameOverNextPanel()
    {
        if (GameOverNextScene == null)
        {
            GetPanel();
        }

        if (GameOverNextScene != null)
        {
			RecvGlobalValue.ResumeCameraMove();

            if ( RecvGlobalValue.g_kStartDungeonTable.dungeonType == DungeonType.Normal )
            {
                DynamicUIManager.ShowSmartPopup_NormalDungeonReady();
            }
            else
            {
                DynamicUIManager.ShowSmartPopup_SpecialPoint();
            }

            GameObject objNextScene = (GameObject)Instantiate( GameOverNextScene );

            // 19.09.03 보스 경고 백그라운드에서 다음 다이얼로그 등장하는 문제로
            // 패널 생성 위치를 MessageboxRoot 하위로 변경
            if (MessageboxRoot.instance != null )
            {
                objNextScene.transform.parent = MessageboxRoot.instance.transform;
                objNextScene.transform.localScale = Vector3.one;
                objNextScene.transform.localPosition = Vector3.one;
            }

            // 예외 처리
            else
            {
                objNextScene.transform.parent = transform;
                objNextScene.transform.localScale = Vector3.one;
            }

            GameOverNextPanel nextPanel = objNextScene.GetComponent<GameOverNextPanel>();

            if (nextPanel != null)
            {
                nextPanel.m_guide = gameObject;
            }

            hideGuide();
        }
    }

    /// <summary>
    /// Tap handler. It plays the click sound, runs the pending callback at once and clears it, so a
    /// WaitForNext still waiting finds nextFunc empty and does nothing at its timeout.
    /// </summary>
    void OnNextFunc()
    {
        SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1, false );
        
        StopCoroutine("WaitForNext");

        if (nextFunc != null)
        {
            nextFunc();
        }

        nextFunc = null;
        m_collider.enabled = false;
    }

    /// <summary>
    /// Only closes the panel; unlike CloseCallBack_Wave, it does not run toNext.
    /// </summary>
    void OnButtonCloseWaveRevive()
    {
        //Close 버튼 눌러도 부활 하지 않는다.
        GameFramework.Instance.Panel_close(string.Empty);
    }

    /// <summary>
    /// Runs toNext once, clears it and slides the guide out.
    /// </summary>
    void CloseCallBack_Wave()
    {
        if ( toNext != null )
        {
            toNext();
        }

        toNext = null;
        m_collider.enabled = false;

        hideGuide();
    }

    void CloseCallBack()
    {
        hideGuide();
    }

    /// <summary>
    /// Sends only when networking is on; offline, nothing is sent and nextFunc is left unchanged.
    /// The body carries the user key, database id, session and the current reviveFlag. The reply
    /// handler reads reviveFlag again, so it must not change before the reply arrives. func becomes
    /// nextFunc and runs after a successful reply.
    /// </summary>
    public void Send_Packet_DungeonRevival( NextFuncHandler func = null )
    {
        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            string packetName = "Packet_DungeonRevival";
            JSONObject jsonSender = new JSONObject();

            jsonSender.Add("USERKEY", (RecvGlobalValue.g_iUserID));
            jsonSender.Add("USERDB", (RecvGlobalValue.g_iUserDBID));
            jsonSender.Add("SESSION", (RecvGlobalValue.g_iSessionID));
            jsonSender.Add( "FLAG", reviveFlag );

            string packetValue = jsonSender.ToString();
            WebPacketModule.kInst.SendPacket( packetName, packetValue, Recv_Packet_DungeonRevival, null, true, true );
            nextFunc = func;
        }
    }

    private void Recv_Packet_DungeonRevival( string packet )
    {
        Recv_Packet_DungeonRevival_( packet, reviveFlag );
    }

    /// <summary>
    /// A reply without result counts as 0. Result codes: 0 is success, handled per flag; -1 and
    /// -100 go to ExceptionCall; 2 is a reached limit; 50 and 51 are VIP refusals; 110 is a lack of
    /// garnets or a friend-help failure. Any other code does nothing here.
    /// </summary>
    public void Recv_Packet_DungeonRevival_(string packet, int ReviveFlag)
    {
        Debug.Log(packet);
        JSONObject jsonParser = JSONObject.Parse(packet);
        int iRetVal;
        if (jsonParser.ContainsKey("result"))
        {
            iRetVal = (int)jsonParser.GetNumber("result");
        }
        else
        {
            iRetVal = 0;
        }
        switch (iRetVal)
        {
            case 0:
                // 가넷으로 부활
                if (ReviveFlag == 0 || ReviveFlag == 3 )
                {
                    //파워 웨이브의 경우, 사용 횟수에 따라 가격이 증가한다.
                    if (ReviveFlag == 3)
                    {
                        //게임 파라미터로 서버로 부터 누적 부활 횟수가 넘어오므로 
                        //클라에서 증가 시키지 않는다. 
                        //서버와 정합이 맞지 않을 경우, 아래 else만 실행되도록 한다.
                        if (jsonParser.ContainsKey("rebirth_count"))
                        {
                            GameManager.instance.m_iUsedWaveReviveCount = (int)jsonParser.GetNumber("rebirth_count");
                        }
                        else
                        {
                            GameManager.instance.m_iUsedWaveReviveCount++;
                        }
                    }

                    int cost = 0;

                    GlobalData gd;
                    if (GameFramework.Instance._GlobalTable.GetData(ReviveFlag == 3 ? GlobalContentsDefine.GLOBAL_Wave_Revive_Cost : GlobalContentsDefine.GLOBAL_Revival_JuwelCount, out gd))
                    {
                        cost = (int)gd.Value;
                    }
                    else
                    {
                        cost = 20;
                    }

                    // The actual revive waits for OK on this box, which calls OnClickRevivalOK;
                    // the same cost fills the message and the running revive total.
                    string gameMessage = StringManager.GetGameMessage( eGameMessage.MESSAGE_GUIDE_REVIVE_GARNET_COMPLETE );
                    string text = string.Format(gameMessage, cost );        
                    text = GameUtil.GetLineFeed(text);

                    // 부활 확인 팝업
                    DynamicUIManager.ShowMessageBox( text, eMessageBox.MSG_TYPE_OK, OnClickRevivalOK );              

                    // Adds the table cost; flag 3 uses GLOBAL_Wave_Revive_Cost and flag 0 uses
                    // GLOBAL_Revival_JuwelCount, default 20.
                    RecvGlobalValue.g_iRevivalCash += cost;

                }
                //친구초대나 카카오 초대 부활일 경우
                else if ( ReviveFlag == 1 )
                {
                    // Friend help: the server's daily count replaces the local one, which
                    // reviveFriendHelp checks against the limit, and the friend list is hidden.
                    RecvGlobalValue.g_iDailyReviveCount = (int)jsonParser.GetNumber( "rebirth_count" );

                    friendList.SetActive(false);
               }
               //전용 부활
               else if (ReviveFlag == 2)
                {
                    // VIP stage revive: the server's used-VIP count replaces the local one, which
                    // lowers GetVIPReviveEnableCount.
                    RecvGlobalValue.g_iVipReviveCount = (int)jsonParser.GetNumber("rebirth_cnt");
                }

                //전용 부활
                else if (ReviveFlag == 4)
                {
                    //파워 웨이브의 경우, 사용 횟수에 따라 가격이 증가한다.
                    //게임 파라미터로 서버로 부터 누적 부활 횟수가 넘어오므로 
                    //클라에서 증가 시키지 않는다. 
                    //서버와 정합이 맞지 않을 경우, 아래 else만 실행되도록 한다.
                    if (jsonParser.ContainsKey("rebirth_count"))
                    {
                        GameManager.instance.m_iUsedWaveReviveCount = (int)jsonParser.GetNumber("rebirth_count");
                    }
                    else
                    {
                        GameManager.instance.m_iUsedWaveReviveCount++;
                    }


                    RecvGlobalValue.g_iVipReviveCount = (int)jsonParser.GetNumber("rebirth_cnt");
                }

                // Common success tail for every flag: run the queued callback once, resume the
                // camera and slide the guide out.
                if (nextFunc != null)
                {
                    nextFunc();
                    
                }
                nextFunc = null;

			    RecvGlobalValue.ResumeCameraMove();
                hideGuide();
                
                break;
            case -1:
                GameFramework.Instance.ExceptionCall();
                break;
            case -100: // 이중 접속시
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                break;
            case 2:
                //카카오 부활이며, 횟수가 다 찰경우
                if ( ReviveFlag == 1 )
                {
                    // Friend help at the limit shows the limit message when the local count has
                    // reached the maximum, and shows nothing below it. A wave revive at the limit
                    // gets a box whose OK returns to the wave choices. Other flags get no response
                    // for code 2.
                    GlobalData maxCount;
                    GameFramework.Instance._GlobalTable.GetData( GlobalContentsDefine.GLOBAL_KakaoInvite_Revive_Count_Max, out maxCount );

                    // 부활이 횟수가 맥스 부활 횟수보다 크면 메세지 송출후 리턴
                    if ( RecvGlobalValue.g_iDailyReviveCount >= ( int ) maxCount.Value )
                    {
                        string message = StringManager.GetGameMessage( eGameMessage.MESSAGE_FRIEND_REVIVEMAXCOUNT_OVER );
                        string msg = string.Format( message, ( ( int ) maxCount.Value ).ToString() );
                        DynamicUIManager.ShowMessageBox( msg, eMessageBox.MSG_TYPE_OK );
                        return;
                    }
                }

                else if (ReviveFlag == 3)
                {
                    //횟수초과

                    DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_WAVE_REVIVE_MAXCOUNT_OVER, 
                                                     eMessageBox.MSG_TYPE_OK, CancleUseReviveWaveTicket );

                    break;
                }

                
                break;
            // The VIP revive was refused; OK returns to the stage revive choices.
            case 50:

                //메세지 보여주고, 창 초기상태로 돌려줌.
                DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_GUIDE_REVIVE_VIP_NO_VIP, 
                                                 eMessageBox.MSG_TYPE_OK, CancleUseReviveTicket);
               
                break;

            case 51:
                //메세지 보여주고 창 초기상태로 돌려줌.
                DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_GUIDE_REVIVE_VIP_NOT_ENOUGH_TICKET, 
                                                 eMessageBox.MSG_TYPE_OK, CancleUseReviveTicket );
                break;
                 
            case 110:
                //가넷 부족

                if (ReviveFlag == 0)
                {
                    // Flags 0 and 3 open the garnet-purchase popup and set
                    // GameUtil.g_bRevivalKeep. Flag 1 shows the friend failure text with a literal
                    // \n turned into a line break. Flags 2 and 4 get no response for code 110.
                    DynamicUIManager.ShowSmartPopup_NeedGarnet( CancleUseReviveTicket );
                    GameUtil.g_bRevivalKeep = true;
                }

                else if ( ReviveFlag == 1 )
                {
                    string message = StringManager.GetGameMessage( eGameMessage.MESSAGE_GUIDE_REVIVE_FRIEND_FAIL );
                    string msg = string.Format( message );
                    msg = msg.ToString().Replace( "\\n", "\n" );
                    msg = msg.ToString().Replace( "\\", string.Empty );
                    DynamicUIManager.ShowMessageBox(msg, eMessageBox.MSG_TYPE_OK, CancleUseReviveTicket);
                }

                else if (ReviveFlag == 3)
                {
                    //메세지 보여주고, 창 초기상태로 돌려줌.
                    DynamicUIManager.ShowSmartPopup_NeedGarnet(CancleUseReviveWaveTicket);
                    GameUtil.g_bRevivalKeep = true;
                }

                break;

        }
    }

    /// <summary>
    /// Walks up to the hierarchy root and returns that root's localScale; setTutorialButton
    /// compares two such scales to carry a size from one UI root to another.
    /// </summary>
    Vector3 GetTopObjectScale( Transform target )
    {
        Transform cur = target;

        while ( true )
        {
            Transform parent = cur.parent;
            if ( parent != null )
            {
                cur = parent;
            }

            else
            {
                break;
            }
        }

        return cur.localScale;
    }

    /// <summary>
    /// The shop category is reserved before the scene change so the shop opens on the cash tab.
    /// </summary>
    void GotoShop()
    {
        SceneShop.reservedCategory = ShopCategoryType.Cash;
        GameFramework.Instance.GotoScene( "SceneShop" );
    }

    void OnClickRevivalOK()
    {
        GameManager.instance.Revival();
    }

    void GotoStrongHelp()
    {
        GameFramework.Instance.SDK_Warring( "SDK Delete GotoStrongHelp() ServiceManager.kInst.EventWebview2() ", true );
    }

    /// <summary>
    /// 성장 가이드 표시
    /// </summary>
    public void OnShowGrowGuide()
    {
        if ( m_transGrowGuidePrefab != null )
        {
            GameObject objPanel = Instantiate( m_transGrowGuidePrefab ) as GameObject;
        }
    }

    /// <summary>
    /// Fills button labels by child path under each group and skips any group that is null. The
    /// wave group has no friend-help label.
    /// </summary>
    void SetLabelString()
    {
        if ( Group_Continue != null )
        {
            UILabel Label_Title = GameUtil.FindChildRecursiveType<UILabel>( Group_Continue.transform, "Label_Title" );
            GameUtil.SetLabelText( Label_Title, StringManager.GetUIString( eUIString.UISTRING_REVIVE_SELECT_TITLE ) );

            UILabel Label_getgold = GameUtil.FindChildRecursiveType<UILabel>( Group_Continue.transform, "Group_Revive/Button/Label" );
            GameUtil.SetLabelText( Label_getgold, StringManager.GetUIString( eUIString.UISTRING_GUIDE_ITEMREVIVE ) );

            UILabel Label_getfriend = GameUtil.FindChildRecursiveType<UILabel>( Group_Continue.transform, "Group_Help/Button/Label" );
            GameUtil.SetLabelText( Label_getfriend, StringManager.GetUIString( eUIString.UISTRING_GUIDE_KAKAOREVIVE ) );

            UILabel Label_next = GameUtil.FindChildRecursiveType<UILabel>( Group_Continue.transform, "Group_OK/Button/Label" );
            GameUtil.SetLabelText( Label_next, StringManager.GetUIString( eUIString.UISTRING_GUIDE_STOPAREA ) );

            UILabel Label_VipRevive = GameUtil.FindChildRecursiveType<UILabel>( Group_Continue.transform, "Group_Revive/Group_VIP/Label" );
            GameUtil.SetLabelText( Label_VipRevive, StringManager.GetUIString( eUIString.UISTRING_GAMEOVER_GOLDCLASS ) );

            UILabel Label_ToStrong = GameUtil.FindChildRecursiveType<UILabel>( Group_Continue.transform, "Group_Strong/Button/Label" );
            GameUtil.SetLabelText( Label_ToStrong, StringManager.GetUIString( eUIString.UISTRING_TO_STRONG ) );
        }
        if ( Group_ContinueWave != null )
        {
            UILabel Label_Title = GameUtil.FindChildRecursiveType<UILabel>( Group_ContinueWave.transform, "Label_Title" );
            GameUtil.SetLabelText( Label_Title, StringManager.GetUIString( eUIString.UISTRING_REVIVE_SELECT_TITLE ) );

            UILabel Label_getgold = GameUtil.FindChildRecursiveType<UILabel>( Group_ContinueWave.transform, "Group_Revive/Button/Label" );
            GameUtil.SetLabelText( Label_getgold, StringManager.GetUIString( eUIString.UISTRING_GUIDE_ITEMREVIVE ) );            

            UILabel Label_next = GameUtil.FindChildRecursiveType<UILabel>( Group_ContinueWave.transform, "Group_OK/Button/Label" );
            GameUtil.SetLabelText( Label_next, StringManager.GetUIString( eUIString.UISTRING_GUIDE_STOPAREA ) );

            UILabel Label_VipRevive = GameUtil.FindChildRecursiveType<UILabel>( Group_ContinueWave.transform, "Group_Revive/Group_VIP/Label" );
            GameUtil.SetLabelText( Label_VipRevive, StringManager.GetUIString( eUIString.UISTRING_GAMEOVER_GOLDCLASS ) );

            UILabel Label_ToStrong = GameUtil.FindChildRecursiveType<UILabel>( Group_ContinueWave.transform, "Group_Strong/Button/Label" );
            GameUtil.SetLabelText( Label_ToStrong, StringManager.GetUIString( eUIString.UISTRING_TO_STRONG ) );
        }
        if (Group_NextGame != null)
        {
            UILabel Label_MoveStage = GameUtil.FindChildRecursiveType<UILabel>( Group_NextGame.transform, "Group_Next/Button/Label" );
            GameUtil.SetLabelText( Label_MoveStage, StringManager.GetUIString( eUIString.UISTRING_GUIDE_NEXTAREA ) );

            UILabel Label_StopStage = GameUtil.FindChildRecursiveType<UILabel>( Group_NextGame.transform, "Group_Stop/Button/Label" );
            GameUtil.SetLabelText( Label_StopStage, StringManager.GetUIString( eUIString.UISTRING_GUIDE_STOPAREA ) );            
        }
    }


}
