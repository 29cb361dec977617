/*
 * Runs the in-battle tutorials for stage, PVP and guild-dummy battles. Start picks at most one
 * flow from the game mode and the saved tutorial state. Each flow instantiates the m_guide prefab
 * under the bottom-right anchor and hands its GameResultGuide a list of TutorialProgress steps
 * plus an end callback. Step callbacks pause or resume the game, toggle helper objects, and start
 * coroutines that wait for a timer, skill readiness, a skill cast or stage progress, then pause
 * again and call NextTutorial. Many branches read the guide's tutorial_Index, so the step indices
 * built in StartTutorial must stay in line with those checks.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GamePanelTutorial : MonoBehaviour
{
	public Transform Tutorial_Button_Effect;
	public GameObject m_guide;
	public List<GameObject> tutorialPointButton;
	public bool tutorialStart = false;
	public bool tutorialStartCamera = false;
	public GameResultGuide tutorial_guide;
	public GameObject go_lbl;
	public GameObject cameraRotateSprite;
	public GameObject cameraZoomSprite;
	private const int msgBackgroundBorder = 40;
	public GameObject TutoStep02_1;
	public GameObject TutoStep02_2;
	/// <summary>
	/// Index of the guild-war red box now shown. At -1 none is shown, so the first RedBoxNext shows
	/// box 0.
	/// </summary>
	private int tutorialstap = -1;

	private GameObject userSkillIcon;
	private GameObject npcSkillIcon;
	private GameObject npcSkillEffect;
	private bool npcSkillTuto = false;
	private TutorialType nowTuto;

	public List<GameObject> tutorialPointButtonGWar;
	public GameObject tutoGWar;
	public GameObject[] tutoGWarRedBox;
	private bool GWarTutoing = false;

	private GameObject forceIngameTutorial_PortraitEffect = null;
	private int forceIngameTutorial_PortraitEffectLayer = 0;

	public List<GameObject> tutorialPointButtonGuild;
	public GameObject GuildTutoBox;

	void Start()
	{
		GWarTutoing = false;
		tutorialStart = false;
		tutorialStartCamera =false;
		npcSkillTuto = false;

		tutoGWar.SetActive(false);
		tutorialstap = -1;

		// A false result from LocalDataUtil.TutorialStart for the type is the trigger. Because
		// this is an if/else chain, stage takes precedence and at most one tutorial starts on this
		// panel.
		if (LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01) == false && GameManager.g_eGameMode == eGAMEMODE.STAGE)
		{
			StartTutorial();
		}
		else if (LocalDataUtil.TutorialStart(TutorialType.PVPResult) == false && GameManager.g_eGameMode == eGAMEMODE.PVP)
		{
			StartPVPTutorial();
		}
		else if (GameFramework.Instance.isGuildDummy == true && GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
		{
			StartGuildTutorial();
		}
	}

	void RecBoxFalse()
	{
		tutoGWarRedBox[tutorialstap].SetActive(false);
	}

	/// <summary>
	/// Hides the current box when the index is valid, then advances and shows the next box if one
	/// exists. For example, with 3 boxes successive calls go -1→0, 0→1, 1→2, then 2→3, which hides
	/// the last box and shows nothing.
	/// </summary>
	void RedBoxNext()
	{
		if (tutorialstap >= 0 && tutoGWarRedBox.Length > tutorialstap)
		{
			tutoGWarRedBox[tutorialstap].SetActive(false);
		}
		
		tutorialstap++;
		if (tutoGWarRedBox.Length <= tutorialstap)
		{
			return;
		}
		tutoGWarRedBox[tutorialstap].SetActive(true);
	}

	/// <summary>
	/// Re-parents the guide to the origin of the bottom-left anchor, then moves the red-box
	/// highlight on by one.
	/// </summary>
	void parentPositionLeft()
	{
		tutorial_guide.transform.parent = GameObject.Find("AnchorBottomLeft").transform;
		tutorial_guide.transform.localPosition = Vector3.zero;

		RedBoxNext();
	}

	void parentPositionRight()
	{
		tutorial_guide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		tutorial_guide.transform.localPosition = Vector3.zero;

		RedBoxNext();
	}

	/// <summary>
	/// Does nothing unless GWarTutoing is true. When it acts, it advances the red box and the guide
	/// together so both stay on the same step.
	/// </summary>
	public void BtnTutorialGWar()
	{
		if (GWarTutoing == true)
		{
			RedBoxNext();
			tutorial_guide.NextTutorial();
		}
	}

	void StartPVPTutorial()
	{
		List<TutorialProgress> _mytutorialList = new List<TutorialProgress>();

		GameObject guide = (GameObject)Object.Instantiate(m_guide);
		guide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		// Assigning parent keeps the world scale, so the local scale is reset to one under the
		// anchor.
		guide.transform.localScale = Vector3.one;
		tutorial_guide = guide.GetComponent<GameResultGuide>();

		// Builds a single step that points at the first tutorial button, with dimming off.
		for (int i = 0 ; i < 1 ; i++)
		{
			TutorialProgress temp = new TutorialProgress();
			temp.TutorialIndex = i;
			temp.button_Background = tutorialPointButton[i];
			temp.startDefineIndex = 813;
			temp.isButton = true;
			temp.isDimmed = false;
			
			_mytutorialList.Add(temp);
		}

		tutorialStart = true;

		// PvpTutorialEndFunc only clears tutorialStart when the guide finishes.
		tutorial_guide.SetTutorialProgress(_mytutorialList, 0, TutorialType.ForceInGame_01, new NextFuncHandler(PvpTutorialEndFunc));		
	}

	void PvpTutorialEndFunc()
	{
		tutorialStart = false;
	}

	void StartTutorial()
	{
		List<TutorialProgress> _mytutorialList = new List<TutorialProgress>();
		
		// Created at a far-off world position. Assigning parent keeps that world position, so the
		// guide starts out of view.
		GameObject guide = (GameObject)Object.Instantiate(m_guide, new Vector3(-999999,-999999,0), Quaternion.identity);
		guide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		guide.transform.localScale = Vector3.one;
		tutorial_guide = guide.GetComponent<GameResultGuide>();

		// Makes one step per entry in tutorialPointButton, with isButton, isDimmed and
		// isGuideActive on by default. The index branches below override those flags and attach
		// nextStepFunc callbacks. Branches for indices at or past Count never run, and indices
		// without a branch (0, 14–16, 19, 22 and above 23) keep the defaults.
		for (int i = 0 ; i < tutorialPointButton.Count ; i++)
		{
			TutorialProgress temp = new TutorialProgress();
			temp.TutorialIndex = i;

			temp.button_Background = tutorialPointButton[i];
			temp.startDefineIndex = 432;

			if (i == 1)
			{
				// Steps 1 and 3 share PanelInfoTutorialOn, and steps 2 and 4 share
				// PanelInfoTutorialOff. Those methods use tutorial_Index to pick which panel to
				// show or hide.
				temp.nextStepFunc = new NextFuncHandler(PanelInfoTutorialOn); 
				temp.isButton = true;
				temp.isDimmed = false;
			}

			if (i == 2)
			{
				temp.nextStepFunc = new NextFuncHandler(PanelInfoTutorialOff);
				temp.isDimmed = true;
			}

			if (i == 3)
			{
				temp.nextStepFunc = new NextFuncHandler(PanelInfoTutorialOn);
				temp.isButton = false;
				temp.isDimmed = false;
				temp.isGuideActive = false;
			}

			if (i == 4)
			{
				temp.nextStepFunc = new NextFuncHandler(PanelInfoTutorialOff);
			}

			if (i == 5)
			{				
				temp.isButton = false;
				temp.isDimmed = false;				
				temp.nextStepFunc = new NextFuncHandler(TutorialNextStepAutoPlayFunc);
			}

			if (i == 6)
			{
				temp.isButton = false;
				temp.isDimmed = false;			
				temp.nextStepFunc = new NextFuncHandler(CameraZoomTutorial);
			}

			if (i == 7)
			{				
				temp.isButton = false;
				temp.isDimmed = false;
				temp.nextStepFunc = new NextFuncHandler(CameraTutorialObjectOff);
			}

			if (i == 8)
			{
				temp.nextStepFunc = new NextFuncHandler(GameManager.instance.PauseGame);
			}

			if (i == 9)
			{
				// Replaces this step's button with the first hero skill button under the parent's
				// skill bar. It also keeps that button in userSkillIcon, which WaitForSkillReady
				// polls. This happens while the list is built, before any step runs.
				userSkillIcon = GameUtil.FindChildRecursiveType<Transform>(this.transform.parent, "Skill_bar/Grid_HeroSkill/Button_Skill1").gameObject;
				temp.button_Background = userSkillIcon;
				temp.isDimmed = true;

			}

			if (i == 10)
			{
				temp.isButton = false;
				temp.isDimmed = false;
				temp.nextStepFunc = new NextFuncHandler(GameManager.instance.PauseGame);
			}

			if (i == 11)
			{
				temp.isGuideActive = true;
				temp.isShowNotice = true;
				temp.strNoticeTextureName = "GuideTargeting1";
			}

			if (i == 12)
			{
				temp.isGuideActive = true;
				temp.isShowNotice = true;
				temp.strNoticeTextureName = "GuideTargeting2";
			}

			if (i == 13)
			{
				temp.isShowNotice = false;
			}

			if (i == 17)
			{
				temp.isGuideActive = true;
				temp.isShowNotice = true;
				temp.strNoticeTextureName = "GuideMove1";
			}
			if (i == 18)
			{
				temp.isGuideActive = true;
				temp.isShowNotice = true;
				temp.strNoticeTextureName = "GuideMove2";
			}

			if (i == 20)
			{
				temp.isGuideActive = false;
				temp.isButton = false;
				temp.isDimmed = false;
				temp.isShowNotice = false;
				temp.nextStepFunc = new NextFuncHandler(ResumeGameFun);
			}

			if (i == 21)
			{
				temp.nextStepFunc = new NextFuncHandler(GameManager.instance.PauseGame);
			}

			if (i == 23)
			{
				temp.isButton = false;
				temp.isDimmed = false;
			}
			
			// Set inside the loop, so tutorialStart stays false when tutorialPointButton is empty.
			tutorialStart = true;
			_mytutorialList.Add(temp);
		}
		
		// The steps are handed over only after the battle has started; see WaitForGameSetting.
		StartCoroutine(WaitForGameSetting(_mytutorialList));
	}

	/// <summary>
	/// Polls every 0.1 seconds until GameManager.g_bGameStart is true. It then pauses and starts
	/// the guide at step 0, with EndTutorial as the finish callback.
	/// </summary>
	IEnumerator WaitForGameSetting(List<TutorialProgress> _tutorialList)
	{
		while (GameManager.g_bGameStart == false)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		GameManager.instance.PauseGame();
		tutorial_guide.SetTutorialProgress(_tutorialList, 0, TutorialType.ForceInGame_01, new NextFuncHandler(EndTutorial));
	}

	/// <summary>
	/// Pauses, shows the rotate hint, and after 3 seconds DelayTimeTuto pauses and advances the
	/// guide.
	/// </summary>
	void CameraRotationTutorial()
	{
		GameManager.instance.PauseGame();
		cameraRotateSprite.SetActive(true);
		StartCoroutine(DelayTimeTuto(3f));
	}

	void CameraZoomTutorial()
	{
		GameManager.instance.PauseGame();		
		cameraRotateSprite.SetActive(false);
		// Swaps the rotate hint for the zoom hint before the same 3-second advance.
		cameraZoomSprite.SetActive(true);
		StartCoroutine(DelayTimeTuto(3f));
	}

	/// <summary>
	/// Hides both camera hints. ResumeGameFun then resumes play and picks the wait for the current
	/// step.
	/// </summary>
	void CameraTutorialObjectOff()
	{
		cameraRotateSprite.SetActive(false);		
		cameraZoomSprite.SetActive(false);
		ResumeGameFun();
	}
	
	//3자동전투 스킵버튼 설명
	void PanelInfoTutorialOn()
	{
		// At index 1 only TutoStep02_1 turns on, and at index 3 only TutoStep02_2 turns on.
		if (tutorial_guide.tutorial_Index == 1)
			TutoStep02_1.SetActive(true);

		if (tutorial_guide.tutorial_Index == 3)
			TutoStep02_2.SetActive(true);
	}

	void PanelInfoTutorialOff()
	{
		// Uses >= so each panel is also hidden at any later index. At index 2 only TutoStep02_1
		// hides; at 4 both do.
		if (tutorial_guide.tutorial_Index >= 2)
			TutoStep02_1.SetActive(false);

		if (tutorial_guide.tutorial_Index >= 4)
			TutoStep02_2.SetActive(false);
	}

	void TutorialNextStepAutoPlayFunc()
	{
		ResumeGameFun();
	}

	void TutorialNextStepDelayFunc()
	{
		StartCoroutine(DelayTimeTuto(2f));
	}

	/// <summary>
	/// The common end of a step wait: after the delay it pauses the game again and moves the guide
	/// to its next step.
	/// </summary>
	IEnumerator DelayTimeTuto(float delay)
	{
		yield return new WaitForSeconds(delay);
		GameManager.instance.PauseGame();
		tutorial_guide.NextTutorial();
	}

	/// <summary>
	/// Finish callback for the stage tutorial. It clears the flag and lets play continue.
	/// </summary>
	public void EndTutorial()
	{
		tutorialStart = false;
		GameManager.instance.ResumeGame();
	}

	/// <summary>
	/// Resumes play, then chooses the wait from the guide's tutorial_Index. Index 7 waits for the
	/// skill button, 10 for the player's skill cast, 17 for stage progress, and any other index
	/// waits a fixed 2 seconds.
	/// </summary>
	public void ResumeGameFun()
	{
		GameManager.instance.ResumeGame();
		if (this.gameObject == null)
		{
			return;
		}

		if (tutorial_guide == null)
		{
			StartCoroutine(DelayTimeTuto(2f));
			return;
		}

		if (tutorial_guide.tutorial_Index == 7)
		{
			StartCoroutine(WaitForSkillReady());
		}
		else if (tutorial_guide.tutorial_Index == 10)
		{
			StartCoroutine(TutorialNextWaitInPlayerSkillCasting());
		}
		else if (tutorial_guide.tutorial_Index == 17)
		{
			StartCoroutine(TutorialNextWaitInBattle());
		}
		else
		{
			StartCoroutine(DelayTimeTuto(2f));
		}
	}

	/// <summary>
	/// After one second, polls every frame until the skill button reports readyToUseSkill. If
	/// userSkillIcon was never assigned, the coroutine ends without pausing or advancing.
	/// </summary>
	IEnumerator WaitForSkillReady()
	{
		yield return new WaitForSeconds(1f);
		if (userSkillIcon != null)
		{
			SkillButton skillStatus = userSkillIcon.GetComponent<SkillButton>();
			while (!skillStatus.readyToUseSkill)
			{
				yield return null;
			}
			GameManager.instance.PauseGame();
			tutorial_guide.NextTutorial();			
		}
	}

	IEnumerator TutorialNextWaitInPlayerSkillCasting()
	{
		// Works in two phases. It first allows up to 3 seconds for the controlled entity to enter
		// the Skill state, then waits while it remains in Skill. If casting never starts, the
		// second loop exits at once and the guide advances after about 3 seconds.
		float NextTime = 0f;
		// 3초 이내에 캐스팅에 들어가지 않으면 다음으로 넘어간다
		while (GameManager.instance.GetControlTarget().GetState != Entity.State.Skill)
		{
			NextTime += Time.deltaTime;
			if (NextTime > 3f)
			{
				break;
			}
			yield return null;
		}

		//이펙트 출력 대기
		while (GameManager.instance.GetControlTarget().GetState == Entity.State.Skill)
		{
			yield return null;
		}
		GameManager.instance.PauseGame();
		tutorial_guide.NextTutorial();
	}

	IEnumerator TutorialNextWaitInBattle()
	{
		float fMaxWaitSecond = 4f;
		// Uses integer division, so the wait ends when currentStageCount/2 changes or after 4
		// seconds. Starting from a count of 4, moving to 5 still gives 2 and the wait continues;
		// moving to 6 gives 3 and ends it.
		int iDungeonProcValue = GameManager.instance.m_gamePanel.currentStageCount / 2;

		while (GameManager.instance.m_gamePanel.currentStageCount / 2 == iDungeonProcValue)
		{
			fMaxWaitSecond -= Time.deltaTime;
			if (fMaxWaitSecond <= 0f)
			{
				break;
			}
			yield return null;
		}
		GameManager.instance.PauseGame();
		tutorial_guide.NextTutorial();
	}

	/// <summary>
	/// Sets up the same way as StartTutorial but reads tutorialPointButtonGuild. Step 1 shows
	/// GuildTutoBox with the guide hidden, and step 2 hides the box again.
	/// </summary>
	void StartGuildTutorial()
	{
		List<TutorialProgress> _mytutorialList = new List<TutorialProgress>();

		GameObject guide = (GameObject)Object.Instantiate(m_guide, new Vector3(-999999, -999999, 0), Quaternion.identity);
		guide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		guide.transform.localScale = Vector3.one;
		tutorial_guide = guide.GetComponent<GameResultGuide>();

		for (int i = 0; i < tutorialPointButtonGuild.Count; i++)
		{
			TutorialProgress temp = new TutorialProgress();
			temp.TutorialIndex = i;

			temp.button_Background = tutorialPointButtonGuild[i];
			temp.startDefineIndex = 1091;

			if (i == 0)
			{
				temp.isDimmed = false;
			}

			if (i == 1)
			{
				temp.nextStepFunc = new NextFuncHandler(GuildTutoBoxOn);
				temp.isDimmed = false;
				temp.isGuideActive = false;
			}

			if (i == 2)
			{
				temp.nextStepFunc = new NextFuncHandler(GuildTutoBoxOff);
				temp.isDimmed = false;
			}

			tutorialStart = true;
			_mytutorialList.Add(temp);
		}

		StartCoroutine(WaitForGuildGameSetting(_mytutorialList));
	}

	/// <summary>
	/// Same start gate as WaitForGameSetting, but it finishes into EndGuildTutorial.
	/// </summary>
	IEnumerator WaitForGuildGameSetting(List<TutorialProgress> _tutorialList)
	{
		while (GameManager.g_bGameStart == false)
		{
			yield return new WaitForSeconds(0.1f);
		}

		GameManager.instance.PauseGame();
		tutorial_guide.SetTutorialProgress(_tutorialList, 0, TutorialType.ForceInGame_01, new NextFuncHandler(EndGuildTutorial));
	}

	/// <summary>
	/// Reserves either the guild panel or the challenge-mode panel according to
	/// isGuildRoomBackGuildWindow, then loads the main scene. Clearing isGuildDummy makes a later
	/// Start skip the guild branch unless the flag is set again.
	/// </summary>
	public void EndGuildTutorial()
	{
		tutorialStart = false;

		if (GameFramework.Instance.isGuildRoomBackGuildWindow)
		{
			SceneMain.reservedPanel = PanelType.Guild;
		}
		else
		{
			SceneMain.reservedPanel = PanelType.ChallengeMode;
		}
		GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
		GameFramework.Instance.isGuildDummy = false;
	}


	void GuildTutoBoxOn()
	{
		// Unity's object bool check skips the call when GuildTutoBox is unassigned or destroyed.
		if (GuildTutoBox)
		{
			GuildTutoBox.SetActive(true);
		}
	}

	void GuildTutoBoxOff()
	{
		if (GuildTutoBox)
		{
			GuildTutoBox.SetActive(false);
		}
	}

}
