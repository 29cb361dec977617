/*
 * Shows the win, draw or lose banner at the end of a battle. ShowResultAlamAndWait activates the
 * object, stores the result and starts ProcessEffect. That coroutine picks the text, label
 * gradient, sound and particle, waits, then clears isWaiting and destroys the particle. Callers
 * can keep calling ShowResultAlamAndWait and wait while it returns true.
 */
using UnityEngine;
using System.Collections;

public class GameResultAlam : MonoBehaviour
{
	public enum Mode
	{
		None = 0,
		Stage,
		PVP,
		GPVP,
	}

	public Transform ResultEffectSuccess;
	public Transform ResultEffectFail;
	
	private UILabel Label_alam = null;
	private Transform Group_EffectParent = null;

	private bool isWaiting = false;
	/// <summary>
	/// Result for GPVP: above zero is a win, below zero a draw and zero a loss. Its initial -1
	/// selects the draw branch.
	/// </summary>
	private int bGuildClear = -1;

	private bool bClear = false;

	/// <summary>
	/// Layer name for the result particles, turned into a layer index with LayerMask.NameToLayer.
	/// </summary>
	private string fxPutLayer = "UI_0";


	void OnEnable()
	{
		// Looked up on every enable, so the label and effect parent exist before ProcessEffect
		// runs.
		Group_EffectParent = this.transform.FindChild("Group_EffectParent");
		Label_alam = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Alam");
	}

	/// <summary>
	/// Works as a poll. The first call activates the banner and returns true, and further calls
	/// return true while the effect runs. The first call after it finishes deactivates the object
	/// and returns false.
	/// </summary>
	public bool ShowResultAlamAndWait(Mode mode, bool bClear )
	{
		if (this.gameObject.activeSelf)
		{
			if (!isWaiting)
			{
				this.gameObject.SetActive(false);
			}
		}
		else
		{
			isWaiting = true;
			this.gameObject.SetActive(true);
			this.bClear = bClear;
			// Camera movement is paused while the banner is shown.
			RecvGlobalValue.PauseCameraMove();
			StartCoroutine(ProcessEffect(mode));
		}

		return isWaiting;
	}

	void Update()
	{
	}

	IEnumerator ProcessEffect(Mode mode)
	{
		string strName_Win = string.Empty;
		string strName_Draw = string.Empty;
		string strName_Lose = string.Empty;

		// GPVP reuses the win text for draws. The default case (Stage and None) uses the fail text
		// rather than the lost text.
		switch (mode)
		{
		case Mode.PVP:
			strName_Win = StringManager.GetUIString( eUIString.UISTRING_DUNGEON_WIN );
			strName_Lose = StringManager.GetUIString( eUIString.UISTRING_DUNGEON_LOST );			
			break;
		case Mode.GPVP:
			strName_Win = StringManager.GetUIString( eUIString.UISTRING_DUNGEON_WIN );
			strName_Draw = StringManager.GetUIString( eUIString.UISTRING_DUNGEON_WIN );
			strName_Lose = StringManager.GetUIString( eUIString.UISTRING_DUNGEON_LOST );
			break;
		default:
			strName_Win = StringManager.GetUIString( eUIString.UISTRING_DUNGEON_WIN );
			strName_Lose = StringManager.GetUIString( eUIString.UISTRING_DUNGEON_FAIL );
			break;
		}
		
		Transform resultEffect = null;
		// GPVP is decided by bGuildClear and every other mode by bClear. A GPVP draw plays the
		// success sound with win colours but spawns the fail particle.
		if ( mode == Mode.GPVP )
		{
			if (bGuildClear > 0)
			{
				SoundManager.kInst.PlayUISound( eUISound.UISOUND_STAGE_SUCCESS ,false);

				Label_alam.text = strName_Win;
				Label_alam.gradientTop = new Color(255/255f, 237/255f, 44/255f, 255/255f);
				Label_alam.gradientBottom = new Color(255/255f, 148/255f, 4/255f, 255/255f);

				resultEffect = ObjectManager.instance.CreateParticle(ResultEffectSuccess, this.transform.position, this.transform.rotation, Group_EffectParent, true, LayerMask.NameToLayer(fxPutLayer));
			}
			else if (bGuildClear < 0)
			{	
				SoundManager.kInst.PlayUISound( eUISound.UISOUND_STAGE_SUCCESS ,false);

				Label_alam.text = strName_Draw;
				Label_alam.gradientTop = new Color(255/255f, 237/255f, 44/255f, 255/255f);
				Label_alam.gradientBottom = new Color(255/255f, 148/255f, 4/255f, 255/255f);

				resultEffect = ObjectManager.instance.CreateParticle(ResultEffectFail, this.transform.position, this.transform.rotation, Group_EffectParent, true, LayerMask.NameToLayer(fxPutLayer));
			}
			else
			{	
				SoundManager.kInst.PlayUISound( eUISound.UISOUND_STAGE_FAILED ,false);

				Label_alam.text = strName_Lose;
				Label_alam.gradientTop = new Color(252/255f, 83/255f, 42/255f, 255/255f);
				Label_alam.gradientBottom = new Color(215/255f, 0/255f, 24/255f, 255/255f);

				resultEffect = ObjectManager.instance.CreateParticle(ResultEffectFail, this.transform.position, this.transform.rotation, Group_EffectParent, true, LayerMask.NameToLayer(fxPutLayer));
			}
		}
		else
		{
			if (bClear)
			{
				SoundManager.kInst.PlayUISound( eUISound.UISOUND_STAGE_SUCCESS, false);

				Label_alam.text = strName_Win;
				Label_alam.gradientTop = new Color(255/255f, 237/255f, 44/255f, 255/255f);
				Label_alam.gradientBottom = new Color(255/255f, 148/255f, 4/255f, 255/255f);

				resultEffect = ObjectManager.instance.CreateParticle(ResultEffectSuccess, this.transform.position, this.transform.rotation, Group_EffectParent, true, LayerMask.NameToLayer(fxPutLayer));
			}
			else
			{
				SoundManager.kInst.PlayUISound( eUISound.UISOUND_STAGE_FAILED, false);

				Label_alam.text = strName_Lose;
				Label_alam.gradientTop = new Color(254/255f, 87/255f, 42/255f, 255/255f);
				Label_alam.gradientBottom = new Color(215/255f, 2/255f, 4/255f, 255/255f);

				resultEffect = ObjectManager.instance.CreateParticle(ResultEffectFail, this.transform.position, this.transform.rotation, Group_EffectParent, true, LayerMask.NameToLayer(fxPutLayer));
			}
		}

		// Checks the global game mode, not the mode argument. A cleared STAGE waits one frame; a
		// failed stage and every other mode wait 2 seconds.
		if (GameManager.g_eGameMode == eGAMEMODE.STAGE )
		{
			if (bClear)
			{
				yield return null;
			}
			else
			{
				yield return new WaitForSeconds(2.0f);
			}
		}
		else
		{
			yield return new WaitForSeconds(2.0f);
		}
		
		// Once isWaiting is false, the next ShowResultAlamAndWait call hides the banner.
		isWaiting = false;

		// 이펙트 날려주기
		if (resultEffect != null)
		{
			Destroy(resultEffect.gameObject);
			resultEffect = null;
		}
	}
}
