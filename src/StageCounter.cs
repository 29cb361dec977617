/*
 * Plays a start countdown on a UI object, then hands control back and removes itself. Awake hides
 * the start sprite and the four numbered child sprites and fills the start label. CounterStart
 * runs a coroutine: single and intro modes show the start sprite for one second, while other modes
 * step through the numbered sprites once a second with sounds and particles. It then calls the
 * callback and destroys the object. Update moves the private alpha and Y values according to the
 * flags that ResetAni and StartUpAni set.
 */
using UnityEngine;
using System.Collections;

public class StageCounter : MonoBehaviour {

	public Transform Stage_count_effect;
	public Transform PVP_count_effect;
	public Transform PVP_Fight_effect;

	float _fYpos = 0;
	float _fAlpha = 1;
	Vector3 _vPos = Vector3.zero;
	bool _bUpAni = false;
	bool _bDnAni = false;

    GameObject spriteStart;
    GameObject[] PVPcounter;

	public float StageDelayEffectSeconds = 0f;
	public float PVPDelayEffectSeconds = 0f;
	
	void Awake()
	{
        // The children Sprite_0 to Sprite_3 must exist, or reading .gameObject from the missing
        // FindChild result throws.
        PVPcounter = new GameObject[4];
        for(int i = 0; i<=3; i++){
            PVPcounter[i] = transform.FindChild("Sprite_" + i.ToString()).gameObject;
            PVPcounter[i].SetActive(false);
        }

        spriteStart = transform.FindChild("Sprite_start").gameObject;
        spriteStart.SetActive(false);
		
		SetLabelString();	
	}

	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {

		if(GameManager.g_eGameMode == eGAMEMODE.SINGLE)  {
			return;
		}

		// Rising phase: alpha falls 2 per second, so it reaches 0 after 0.5 s, and Y climbs 2 per
		// second up to a cap of 300.
		if(_bUpAni)  {
			_fAlpha -= (Time.deltaTime * 2.0f);
			if(_fAlpha <= 0)  {
				_fAlpha = 0;;
			}
			_fYpos += Time.deltaTime*2.0f;
			if(_fYpos >= 300)  {
				_fYpos = 300;
			}
		}
		
		// Falling phase: alpha rises 6 per second, so it reaches 1 after about 0.17 s, and Y drops
		// 1 per second down to 0.
		if(_bDnAni)  {
			_fAlpha += (Time.deltaTime * 6.0f);
			if(_fAlpha >= 1)  {
				_fAlpha = 1;
			}
			_fYpos -= Time.deltaTime*1.0f;
			if(_fYpos <= 0)  {
				_fYpos = 0;;
			}
		}
		
		_vPos.y = _fYpos;
	}
	
	void ResetAni()  {
		_bUpAni = false;
		_bDnAni = true;
		_vPos = Vector3.zero;
		_fAlpha = 0;
		// Y starts at 0.1, so the falling phase clamps it to 0 after 0.1 s.
		_fYpos = 0.1f;		
	}
	
	void StartUpAni()  {
		_bUpAni = true;
		_bDnAni = false;
		_fAlpha = 1;
		_fYpos = 0;		
	}

    public void CounterStart(OkButtonCallbackFun callback)
    {
        StartCoroutine(_CountStart(callback));
    }

    IEnumerator _CountStart(OkButtonCallbackFun callback)
    {
        if (GameManager.g_eGameMode == eGAMEMODE.SINGLE || GameManager.g_eGameMode == eGAMEMODE.Intro)
        {
            spriteStart.SetActive(true);

            // Stage Particle
            if (null != Stage_count_effect)
            {
				StartCoroutine(PlayEffect(StageDelayEffectSeconds, Stage_count_effect));
            }
            yield return new WaitForSeconds(1f);
        }
        else
        {
            spriteStart.SetActive(false);
            // Runs i = 3, 2, 1, 0, with each sprite shown for one second, about four seconds in
            // total; index 0 is the last sprite and gets the mission-start sound and fight effect.
            for (int i = PVPcounter.Length - 1; i >= 0; i--)
            { //3, 2, 1, fight
                PVPcounter[i].SetActive(true);

                // PVP Particle
                if (i > 0)  {
					if (null != PVP_count_effect)
					{ //countdown
						// The sound plays only when the matching effect Transform is assigned.
						SoundManager.kInst.PlayUISound(eUISound.UISOUND_INGAME_COUNTDOWN);
						StartCoroutine(PlayEffect(PVPDelayEffectSeconds, PVP_count_effect));
					}
				}
                else { // fight : end count
					if (null != PVP_Fight_effect)
					{ //mission start
						SoundManager.kInst.PlayUISound(eUISound.UISOUND_MISSION_START);
						StartCoroutine(PlayEffect(PVPDelayEffectSeconds, PVP_Fight_effect));
					}
                }

                yield return new WaitForSeconds(1f);

                PVPcounter[i].SetActive(false);
            }
        }
        // Waits one more frame before the callback runs.
        yield return null;

        if (callback != null)
        {
            callback();
        }
        // The object is destroyed after the callback, so each instance counts down once.
        Destroy(gameObject);
    }

	/// <summary>
	/// Waits only for a positive delay, then spawns the particle at this object's position,
	/// parented to it on the UI_0 layer.
	/// </summary>
	IEnumerator PlayEffect(float DelayEffectSeconds, Transform particle)
	{
		if (DelayEffectSeconds > 0)
		{
			yield return new WaitForSeconds(DelayEffectSeconds);
		}
		ObjectManager.instance.CreateParticle(particle, transform.position, transform.localRotation, transform, true, LayerMask.NameToLayer("UI_0"));
	}

	void SetLabelString()
	{
		//AdvantureStart

		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Sprite_start/Label_AdvantureStart");
		GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_ADVANTURE_START));
	}
}
