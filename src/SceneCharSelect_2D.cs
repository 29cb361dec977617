/*
 * Runs the class screen for three classes (Knight, Ranger, Cleric), where the player either picks
 * an existing hero or creates a new one through a server request. Awake finds the buttons, status
 * panels, tweens and effects for each class by child name, fills labels from the hero table and
 * the received character list, and wires the click handlers. Each class click goes through
 * ForceSelectClass into UpdateCharacterUI, which swaps the highlight, depth and effects and
 * chooses create or select mode from the shared RecvGlobalValue data. OnClickChoise then either
 * checks the gold cost and asks for confirmation before Send_Packet_CharCreate, or moves on
 * directly. The create reply updates gold, jewels and the character list, and GotoNextScene then
 * picks the next scene from the reserved panel state and the tutorial.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Only one instance is kept through the static instance field, and a later copy destroys its own
/// game object in Awake.
/// </summary>
public class SceneCharSelect_2D : MonoBehaviour
{
	// Singleton
	public static SceneCharSelect_2D instance;
	public static string sceneName = "SceneCharSelect_2D";
	
	/// <summary>
	/// These hold the previous selection's loop effect, weapon effect and scale tween, so the next
	/// selection can switch them off or play them in reverse. They are null until the first
	/// selection.
	/// </summary>
	private GameObject m_kOldLoopFX;
	private GameObject m_kOldFrontLoopFX;
	private TweenScale m_kOldClassScaleTween;
	private UIButton m_button_Choise;
	private UILabel m_button_Choise_Label;
	private GameObject m_kChoiseAfter;
	private TweenAlpha m_kChoiseAlphaTween;
	private GameObject m_kInfomationRoot;
	private UILabel m_kClassInfoLabel;
	/// <summary>
	/// True when the selected class has no hero yet, so the choice button creates one.
	/// UpdateCharacterUI sets it, and OnClickChoise, the packet send, the reply and GotoNextScene
	/// all read it.
	/// </summary>
	private bool m_isCreateMode;
	private bool m_bSendPacket;
	/// <summary>
	/// Set when the player moves to a class other than the one in RecvGlobalValue.g_iSelectClass,
	/// or after creating a second or later hero. GotoNextScene uses it to refresh hero data on the
	/// dungeon route.
	/// </summary>
	private bool m_bHeroChange;
	private Transform m_kButton_Choise;
	public GameObject m_guide;
	public List<GameObject> tutorialPointButton;
	GameResultGuide tutorial_guide;

	/// <summary>
	/// The arrays for each class are indexed 0 Knight, 1 Ranger, 2 Cleric, and the server class IDs
	/// are this index plus one.
	/// </summary>
	private UIButton[] m_button_Class = new UIButton[3];
	private TweenScale[] m_kClassScaleTween = new TweenScale[3];
	private UISprite[] m_sprite_Class = new UISprite[3];
	private Transform[] m_kSelectLoopFX = new Transform[3];
	private Transform[] m_kSelectFrontLoopFX = new Transform[3];
	private ParticleSystem[] m_kSelectOneceFX = new ParticleSystem[3];
	private GameObject[] m_kClassCreateStatus = new GameObject[3];
	private GameObject[] m_kClassStatus = new GameObject[3];
	private string[] m_strEmblemName = new string[] {"Knight emblem", "Ranger emblem", "Cleric emblem"};
	/// <summary>
	/// Stays -1 until the first click. The choice button sits under ChoiseAfter, which stays hidden
	/// until a class is picked, so later code indexes the arrays with a valid value.
	/// </summary>
	private int m_iSelectedCharIndex = -1;
	/// <summary>
	/// The selected class sprite draws at depth 5 and the others at 3, except that an unselected
	/// Knight is raised to 4.
	/// </summary>
	private int m_iChoiseDepth = 5;
	private int m_iUnChoiseDepth = 3;

	// Use this for initialization
	void Awake() {
		// A second copy destroys its own object and leaves the first instance registered.
		if (instance != null) {
			Destroy(this.gameObject);
			return;
		}
		instance = this;

		Transform trans1 = this.transform.FindChild("Button_Class");
		// If any of these four children is missing, Awake stops here, and none of the buttons,
		// tweens or labels below get wired.
		if (trans1 == null) return;
		Transform trans2 = this.transform.FindChild("ChoiseAfter");
		if (trans2 == null) return;
		Transform trans3 = trans2.FindChild("Labels");
		if (trans3 == null) return;
		Transform trans4 = this.transform.FindChild("Infomation");
		if (trans4 == null) return;

		m_PopupLabel = this.transform.FindChild("PopupLabel");
		if (m_PopupLabel != null) {
			UIButton tweenScale = m_PopupLabel.GetComponent<UIButton>();
			if (tweenScale != null) {
				// The popup is hooked to OnClickKnight, but ForceSelectClass only hides a visible
				// popup and returns, so tapping it closes it without selecting a class.
				EventDelegate.Add(tweenScale.onClick, OnClickKnight);
			}
		}

		Transform trans_Knight = trans1.FindChild("Knight");
		Transform trans_Ranger = trans1.FindChild("Ranger");
		Transform trans_Cleric = trans1.FindChild("Cleric");

		m_button_Class[0] = trans_Knight.GetComponent<UIButton>();
		m_button_Class[1] = trans_Ranger.GetComponent<UIButton>();
		m_button_Class[2] = trans_Cleric.GetComponent<UIButton>();

		m_sprite_Class[0] = trans_Knight.GetComponent<UISprite>();
		m_sprite_Class[1] = trans_Ranger.GetComponent<UISprite>();
		m_sprite_Class[2] = trans_Cleric.GetComponent<UISprite>();

		// Loop and weapon effects start hidden and are shown only for the selected class. FX_Once
		// is optional, so its entry can stay null.
		m_kSelectLoopFX[0] = trans_Knight.FindChild("FX_Loop");
		m_kSelectLoopFX[0].gameObject.SetActive(false);
		m_kSelectFrontLoopFX[0] = trans_Knight.FindChild("FX_Weapon");
		m_kSelectFrontLoopFX[0].gameObject.SetActive(false);

		Transform particle = trans_Knight.FindChild("FX_Once");
		if (particle != null) {
			m_kSelectOneceFX[0] = particle.GetComponent<ParticleSystem>();
		}

		m_kSelectLoopFX[1] = trans_Ranger.FindChild("FX_Loop");
		m_kSelectLoopFX[1].gameObject.SetActive(false);
		m_kSelectFrontLoopFX[1] = trans_Ranger.FindChild("FX_Weapon");
		m_kSelectFrontLoopFX[1].gameObject.SetActive(false);

		particle = trans_Ranger.FindChild("FX_Once");
		if (particle != null) {
			m_kSelectOneceFX[1] = particle.GetComponent<ParticleSystem>();
		}

		m_kSelectLoopFX[2] = trans_Cleric.FindChild("FX_Loop");
		m_kSelectLoopFX[2].gameObject.SetActive(false);	
		m_kSelectFrontLoopFX[2] = trans_Cleric.FindChild("FX_Weapon");
		m_kSelectFrontLoopFX[2].gameObject.SetActive(false);
		
		particle = trans_Cleric.FindChild("FX_Once");
		if (particle != null) {
			m_kSelectOneceFX[2] = particle.GetComponent<ParticleSystem>();
		}

		m_kClassCreateStatus[0] = trans_Knight.FindChild("StatusCreate").gameObject;
		m_kClassCreateStatus[1] = trans_Ranger.FindChild("StatusCreate").gameObject;
		m_kClassCreateStatus[2] = trans_Cleric.FindChild("StatusCreate").gameObject;

		m_kClassStatus[0] = trans_Knight.FindChild("Status").gameObject;
		m_kClassStatus[1] = trans_Ranger.FindChild("Status").gameObject;
		m_kClassStatus[2] = trans_Cleric.FindChild("Status").gameObject;

		for (int i = 0; i < 3; i++) {
			UILabel createchar = m_kClassCreateStatus[i].transform.FindChild("Label_Class").GetComponent<UILabel>();
			UILabel NotCreateChar = m_kClassStatus[i].transform.FindChild("Label_Class").GetComponent<UILabel>();
			// Class name strings are found by adding the class index to the Knight entry, so the
			// three entries must follow in Knight, Ranger, Cleric order.
			int nStrTableClassIndex = (int)eUIString.UISTRING_CHARACTER_SELECT_KNIGHT + i;
			string StatusString = StringManager.GetUIString(eUIString.UISTRING_CHARSELECT_STATUS_ENABLE_PLAY);
			UILabel StatusLabel = m_kClassCreateStatus[i].transform.FindChild("Label_Status").GetComponent<UILabel>();
			StatusLabel.text = StatusString;
			
			// Hero table IDs step by 1000000 per class, giving 901000001, 902000001 and 903000001
			// for i = 0, 1 and 2. If the lookup fails, the localized class name is used instead.
			uint u1id = (uint)(901000000 + i * 1000000 + 1);		//ex 901000001
			GameDataHero kHeroInfo;
			if (GameFramework.Instance._HeroTable.GetData(u1id, out kHeroInfo) == true) {
				NotCreateChar.text = kHeroInfo.Name;
			} else {
				NotCreateChar.text = StringManager.GetUIString((eUIString)nStrTableClassIndex);
			}

			// A received character whose iClassID equals i + 1 switches this class from the Status
			// panel to StatusCreate and takes its name from the hero table by iPlayerID. Only the
			// first match is used.
			foreach (RecvCharData charData in RecvGlobalValue.g_listRecvChar) {
				if (charData.iClassID == i + 1) {
					m_kClassCreateStatus[i].SetActive(true);
					m_kClassStatus[i].SetActive(false);
					if (GameFramework.Instance._HeroTable.GetData((uint)charData.iPlayerID, out kHeroInfo) == true) {
						createchar.text = kHeroInfo.Name;
					} else {
						createchar.text = StringManager.GetUIString((eUIString)nStrTableClassIndex);
					}
					break;
				}
			}
		}

		// Each class tween gets a half-second duration and stays disabled until UpdateCharacterUI
		// enables it for the chosen class.
		float durationTime = 0.5f;

		m_kClassScaleTween[0] = trans_Knight.GetComponent<TweenScale>();
		m_kClassScaleTween[0].enabled = false;
		m_kClassScaleTween[0].duration = durationTime;
		m_kClassScaleTween[1] = trans_Ranger.GetComponent<TweenScale>();
		m_kClassScaleTween[1].enabled = false;
		m_kClassScaleTween[1].duration = durationTime;
		m_kClassScaleTween[2] = trans_Cleric.GetComponent<TweenScale>();
		m_kClassScaleTween[2].enabled = false;
		m_kClassScaleTween[2].duration = durationTime;

		EventDelegate.Add(m_button_Class[0].onClick, OnClickKnight);
		EventDelegate.Add(m_button_Class[1].onClick, OnClickRanger);
		EventDelegate.Add(m_button_Class[2].onClick, OnClickCleric);

		m_kChoiseAfter = trans2.gameObject;
		m_kChoiseAlphaTween = trans2.GetComponent<TweenAlpha>();
		// Stays hidden until a class is chosen, which keeps the choice button out of reach before
		// m_iSelectedCharIndex is set.
		m_kChoiseAfter.SetActive(false);

		m_kClassInfoLabel = trans3.FindChild("ClassInfo").GetComponent<UILabel>();
		
		m_kInfomationRoot = trans4.gameObject;

		// Button
		m_kButton_Choise = trans2.FindChild("Button_Choise");
		Transform trans_ButtonLabel	= m_kButton_Choise.FindChild("Label");
		m_button_Choise = m_kButton_Choise.GetComponent<UIButton>();
		m_button_Choise_Label = trans_ButtonLabel.GetComponent<UILabel>();
		EventDelegate.Add(m_button_Choise.onClick, OnClickChoise);

		// Button_Back
		m_ButtonBack = GameObject.Find("Button_Back");
		Transform trans_BackLabel = m_ButtonBack.transform.FindChild("Label");
		if(trans_BackLabel != null)
		{
			trans_BackLabel.GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_GUIDE_STOPAREA);
		}

		// With no characters yet, the back button is hidden and the popup prompt stays visible.
		// Otherwise the popup is hidden so the first tap selects a class right away.
		if (RecvGlobalValue.g_iRecvCharCount <= 0) {
			m_ButtonBack.SetActive(false);
		}
		else
		{
			if (m_PopupLabel != null) {
				m_PopupLabel.gameObject.SetActive(false);
			}
		}

		// Runs last in Awake, so its texts replace any set above for the same labels.
		SetLabelString();
	}

	// Use this for initialization
	void Start() {
		// Clears the game start flag and hides the top menu, loads tutorial settings if they are
		// not loaded yet, and then tries to start the forced character select tutorial.
		GameManager.g_bGameStart = false;
		TopMenuPanel.Show(false);

		if (LocalDataUtil.isLoadingTutorialData == false) {
			LocalDataUtil.SettingLoad();
		}
		if (LocalDataUtil.TutorialStart(TutorialType.ForceCharSelect) == false) {
			//캐릭터 선택 튜토리얼이 시작 안될때...
		}
	}

	// Update is called once per frame
	void Update() {
	}

	void OnDestroy() {
		// Clearing the static reference lets the next load of this scene register a new instance.
		instance = null;
	}

	public void OnClickKnight() {
		ForceSelectClass(0);
	}

	public void OnClickRanger() {
		ForceSelectClass(1);
	}

	public void OnClickCleric() {
		ForceSelectClass(2);
	}

	public void OnClickChoise()
	{
		// In network mode, creating a second or third hero costs gold. use_gold starts at 10000
		// and is replaced by the global table value for the second or third character. The cost is
		// checked against current gold and confirmed in a yes/no box before Send_Packet_CharCreate
		// runs. A first hero, or picking an existing one, calls Send_Packet_CharCreate directly.
		if (GlobalVersionDefine.g_bIsNetwork) {
			if (m_isCreateMode && RecvGlobalValue.g_iRecvCharCount > 0) {
				string getMessage = string.Empty;
				string message = string.Empty;
				int use_gold = 10000;

				GlobalData cGlobal = null;
				if (RecvGlobalValue.g_iRecvCharCount == 1) {
					GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Second_CreateClass_Gold, out cGlobal);
				} else if (RecvGlobalValue.g_iRecvCharCount == 2) {
					GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Third_CreateClass_Gold, out cGlobal);
				}

				if (cGlobal != null) {
					use_gold = (int)cGlobal.Value;

					if (RecvGlobalValue.g_kRecvUserData.iGold < use_gold) {
						getMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MESSAGE19);
						// Both amounts use the N0 format with group separators, so 10000 shows as
						// 10,000 in cultures that use a comma.
						message = string.Format(getMessage, use_gold.ToString("N0"), RecvGlobalValue.g_kRecvUserData.iGold.ToString("N0"));
						DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(message), eMessageBox.MSG_TYPE_OK, null);
						return;
					}
				} else {
					// No price was found for the current count, for example with three heroes
					// already, so the click is ignored.
					if (RecvGlobalValue.g_iRecvCharCount > 0) {
						return;
					}
				}

				int nStrTableClassIndex = (int)eUIString.UISTRING_CHARACTER_SELECT_KNIGHT;
				// m_iSelectedCharIndex is added to the Knight string entry, using the same class
				// order as in Awake.
				string selectclass = StringManager.GetUIString((eUIString)(nStrTableClassIndex + m_iSelectedCharIndex));

				getMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_CHARSELECT_CREATE_CHECK);
				message = string.Format(getMessage, selectclass, use_gold.ToString("N0"));
				DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(message), eMessageBox.MSG_TYPE_YES_NO, Send_Packet_CharCreate);
			} else {
				Send_Packet_CharCreate();
			}
		}

		// In network select mode, Send_Packet_CharCreate has already stored the class and the hero
		// change flag without sending anything, so GotoNextScene here reads them. Create mode
		// waits for the reply instead.
		if (!GlobalVersionDefine.g_bIsNetwork || !m_isCreateMode) {
			RecvGlobalValue.g_iLevelupCount = 0;
			GotoNextScene();
		}

		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
	}

	void Send_Packet_CharCreate() {
		// The choice button is disabled while the request runs and is turned back on after a
		// failure or any reply that is not a success.
		GameUtil.NGUI_Button_Enable(m_kButton_Choise, false, false);
		// g_iSelectClass is 1-based, and switching from the current class to a different one
		// counts as a hero change.
		if (RecvGlobalValue.g_iRecvCharCount > 0 && RecvGlobalValue.g_iSelectClass != (m_iSelectedCharIndex + 1)) {
			m_bHeroChange = true;
		}
		RecvGlobalValue.g_iSelectClass = m_iSelectedCharIndex + 1;

		// m_bSendPacket blocks a second create request while one is still in flight. It is cleared
		// when the reply or the fail callback arrives.
		if (m_bSendPacket == false) {
			// Only create mode sends a request. In select mode this method only records the class
			// and plays the select action.
			if (m_isCreateMode) {
				DataLoadingIcon.ShowLoadingIcon(true, -100);
				m_bSendPacket = true;
				string packetName = "Packet_CharCreate";
				Boomlagoon.JSON.JSONObject jobject = new Boomlagoon.JSON.JSONObject();
				jobject.Add("USERKEY", RecvGlobalValue.g_iUserID);
				jobject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
				jobject.Add("SESSION", RecvGlobalValue.g_iSessionID);
				// CHOISE carries the 1-based class ID.
				jobject.Add("CHOISE", (m_iSelectedCharIndex + 1));
				jobject.Add("VERSION", LocalVersion.g_fVersion);
				string strJson = jobject.ToString();
				WebPacketModule.kInst.SendPacket(packetName, strJson, Recv_Packet_CharCreate, Recv_Packet_CharCreate_Fail, true);
			}
		}
		ActionManager.kInst.Play(eGameEventAction.Action_CharSelect, m_iSelectedCharIndex, 0, 0, 0);
	}

	void ForceSelectClass(int iIndex) {
        if (m_PopupLabel != null && m_PopupLabel.gameObject.activeSelf) {
			m_PopupLabel.gameObject.SetActive(false);
			return;
		}

		// Only the upper end is clamped, since the three click handlers pass 0, 1 or 2.
		if (iIndex > 2) {
			iIndex = 2;
		}

		// Clicking the class that is already selected returns early, so its effects and sound are
		// not replayed.
		if (m_iSelectedCharIndex == iIndex) {
			return;
		}
		
		m_iSelectedCharIndex = iIndex;
		
		UpdateCharacterUI();

		SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_OUT, false);
	}
	
	void UpdateCharacterUI()
	{
		// Hides the information prompt and fades ChoiseAfter in from its starting alpha.
		m_kInfomationRoot.SetActive(false);
		
		int i = 0;
		
		m_kChoiseAfter.SetActive(true);
		m_kChoiseAlphaTween.ResetToBeginning();
		m_kChoiseAlphaTween.PlayForward();
		
		// The previous class shrinks back by playing its tween in reverse while the new one scales
		// up.
		if (m_kOldClassScaleTween != null) {
			m_kOldClassScaleTween.PlayReverse();
		}
		
		m_kClassScaleTween[m_iSelectedCharIndex].enabled = true;
		m_kClassScaleTween[m_iSelectedCharIndex].PlayForward();
		
		m_kOldClassScaleTween = m_kClassScaleTween[m_iSelectedCharIndex];
		m_kClassInfoLabel.text = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_CHARACTER_STORY_KNIGHT + m_iSelectedCharIndex));
		
		m_sprite_Class[m_iSelectedCharIndex].depth = m_iChoiseDepth;
		
		// For example, with Ranger (1) selected, Ranger gets depth 5, Knight 4 and Cleric 3.
		for (i = 0; i < 3; i++) {
			if (i != m_iSelectedCharIndex) {
				if (i == 0) {
					m_sprite_Class[i].depth = m_iUnChoiseDepth + 1;
				}
				else {
					m_sprite_Class[i].depth = m_iUnChoiseDepth;
				}
			}
		}

		// Create mode is chosen when no characters exist or when the selected class ID is not in
		// the received list. Otherwise the button selects the existing hero.
		if (RecvGlobalValue.g_iRecvCharCount == 0) {
			m_isCreateMode = true;
			m_button_Choise_Label.text = StringManager.GetUIString(eUIString.UISTRING_CHARACTER_CREATE_STATUS);
		} else {
			if (RecvGlobalValue.GetExistClassInCharList(m_iSelectedCharIndex + 1)) {
				m_isCreateMode = false;
				m_button_Choise_Label.text = StringManager.GetUIString(eUIString.UISTRING_CHARACTER_SELECT_STATUS);
			} else {
				m_isCreateMode = true;
				m_button_Choise_Label.text = StringManager.GetUIString(eUIString.UISTRING_CHARACTER_CREATE_STATUS);
			}
		}

		// The previous class's loop and weapon effects are turned off before the new ones are
		// shown, and the new ones are kept for the next switch.
		if (m_kOldLoopFX != null) {
			m_kOldLoopFX.SetActive(false);
		}
		m_kSelectLoopFX[m_iSelectedCharIndex].gameObject.SetActive(true);
		m_kOldLoopFX = m_kSelectLoopFX[m_iSelectedCharIndex].gameObject;

		if (m_kOldFrontLoopFX != null) {
			m_kOldFrontLoopFX.SetActive(false);
		}
		m_kSelectFrontLoopFX[m_iSelectedCharIndex].gameObject.SetActive(true);
		m_kOldFrontLoopFX = m_kSelectFrontLoopFX[m_iSelectedCharIndex].gameObject;

		// The one-shot effect plays only if its child was found in Awake.
		if (m_kSelectOneceFX[m_iSelectedCharIndex] != null) {
			m_kSelectOneceFX[m_iSelectedCharIndex].Play(true);
		}
	}

	#region Recv_Packet_CharCreate_Func
	void Recv_Packet_CharCreate_Fail(string packet) {
		// The in-flight flag is cleared before Send_Packet_CharCreate is handed to RetryCall, so
		// the flag does not block the retry.
		m_bSendPacket = false;
		GameUtil.NGUI_Button_Enable(m_kButton_Choise, true, false);
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		GameFramework.Instance.RetryCall(Send_Packet_CharCreate);
	}

	void Recv_Packet_CharCreate(string packet) {
        DataLoadingIcon.ShowLoadingIcon(false, -100);
        m_bSendPacket = false;
        Debug.Log(packet);

        // An empty packet, a packet that fails to parse, and any result code without its own
        // branch all end the same way: the choice button is turned back on and the hero change
        // flag is cleared.
        if (packet.Length > 0) {
			Boomlagoon.JSON.JSONObject jsonObj = Boomlagoon.JSON.JSONObject.Parse(packet);
            if (jsonObj != null)
            {
				int iResult = (int)jsonObj.GetNumber("result");
				if (iResult == 1)
				{
					Boomlagoon.JSON.JSONArray jsArray = jsonObj.GetArray("selclass");
					// use_gold is the gold before minus the gold the server reports, so 50000
					// before and 40000 after gives 10000 for the purchase log. It stays 0 if no
					// gold key is sent.
					int use_gold = 0;
					if (jsonObj.ContainsKey("gold"))
					{
						int value = (int)jsonObj.GetNumber("gold");
						use_gold = RecvGlobalValue.g_kRecvUserData.iGold - value;
						RecvGlobalValue.g_kRecvUserData.iGold = value;
					}
					if(jsonObj.ContainsKey("juwel"))
					{
						int value = (int)jsonObj.GetNumber("juwel");
						RecvGlobalValue.g_kRecvUserData.iJuwel = value;
					}
					if (jsArray != null)
					{
						// The length of the selclass array becomes the new character count, and
						// the stored list is rebuilt only when that count is above zero.
						RecvGlobalValue.g_iRecvCharCount = jsArray.Length;
						if (RecvGlobalValue.g_iRecvCharCount > 0)
						{
							RecvGlobalValue.SetRecvCharData(jsArray);
						}
					}
					// A second or later created hero gets a completion message naming its class,
					// the purchase is logged, and the scene moves on when OK is pressed. Otherwise
					// the scene moves on at once.
					if (m_isCreateMode && RecvGlobalValue.g_iRecvCharCount > 1)
					{
						m_bHeroChange = true;
						int nStrTableClassIndex = (int)eUIString.UISTRING_CHARACTER_SELECT_KNIGHT;
						string getMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_CHARSELECT_CREATE_COMPLETE);
						// g_iSelectClass was stored 1-based in Send_Packet_CharCreate, hence the
						// minus one.
						string message = string.Format(getMessage, StringManager.GetUIString((eUIString)(nStrTableClassIndex + RecvGlobalValue.g_iSelectClass - 1)));

						ServiceManager.kInst.MarbleLog_CharacterBuy(RecvGlobalValue.g_iRecvCharCount, use_gold, RecvGlobalValue.g_kRecvUserData.iGold);

						DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(message), eMessageBox.MSG_TYPE_OK, GotoNextScene);
					}
					else
					{
						GotoNextScene();
					}
				}
				else if (iResult == -1)
				{
					// Results -1 and -100 pass control to the framework's exception handling, and
					// -100 adds a new-connection message.
					GameFramework.Instance.ExceptionCall();
				}
				else if (iResult == -100)
				{
					GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
				}
                else if (iResult == 200)
                {
                    string chrString = StringManager.GetGameMessage(eGameMessage.MESSAGE_MESSAGE18);
                    // Literal backslash-n pairs in the message become real line breaks and any
                    // other backslashes are removed. Pressing OK then goes to the main scene
                    // through FullInvenOk.
                    chrString = chrString.ToString().Replace("\\n", "\n");
                    chrString = chrString.ToString().Replace("\\", string.Empty);
                    DynamicUIManager.ShowMessageBox(chrString.ToString(), eMessageBox.MSG_TYPE_OK, FullInvenOk);

                    GameUtil.NGUI_Button_Enable(m_kButton_Choise, true, false);
                    m_bHeroChange = false;
                }
                else
                {
                    GameUtil.NGUI_Button_Enable(m_kButton_Choise, true, false);
                    m_bHeroChange = false;
                }
			}
            else
            {
                GameUtil.NGUI_Button_Enable(m_kButton_Choise, true, false);
                m_bHeroChange = false;
            }
		} else {
            GameUtil.NGUI_Button_Enable(m_kButton_Choise, true, false);
            m_bHeroChange = false;
		}
	}
	#endregion

	/// <summary>
	/// Leaves the screen only if at least one character exists.
	/// </summary>
	public void CloseCallBack() {
		if (RecvGlobalValue.g_iRecvCharCount > 0) {
			GotoNextScene();
		}
	}

	/// <summary>
	/// The next scene depends on static reserved panel state. It is the main scene when SceneMain
	/// reserved the hero status panel, the dungeon list when DungeonMapPanel did, and otherwise the
	/// tutorial path below.
	/// </summary>
	void GotoNextScene() {
		RecvGlobalValue.g_iLevelupCount = 0;
		if (SceneMain.reservedPanel == PanelType.HeroStatus) {
			GameFramework.Instance.GotoScene(SceneMain.sceneName);
		}
		else if (DungeonMapPanel.reservedPanel == PanelType.HeroStatus) {
			// On the dungeon route, a changed hero is refreshed. A newly created hero only sets a
			// flag for a later refresh, while an existing one is updated from the received data
			// right away.
			if (m_bHeroChange) {
				if (m_isCreateMode) {
					RecvGlobalValue.g_bNeedRefreshInfo = true;
				}
				else {
					RecvGlobalValue.UnitUpdateFromRecvData();
				}
			}
			GameFramework.Instance.GotoScene("SceneDungeonList");
		}
		else {
			// If the intro tutorial does not start, a packet load is flagged and character info is
			// requested with GotoIntroDungeon as its callback. Otherwise the main scene loads.
			if (LocalDataUtil.TutorialStart(TutorialType.Intro) == false) {
				//메인으로..!!
				RecvGlobalValue.g_bPacketLoad = true;
				DataLoadingIcon.ShowLoadingIcon(true, -100);
				CommonWebPacketProcess.kInst.Send_Packet_CharInfo(GameFramework.Instance.GotoIntroDungeon);
			}
			else {
				GameFramework.Instance.GotoScene(SceneMain.sceneName);
			}
		}
	}

	void StartTutorial() {
		List<TutorialProgress> m_TutorialProgress = new List<TutorialProgress>();
		// Setting the parent keeps the world scale, so the local scale is reset to one after
		// attaching to AnchorBottomRight.
		GameObject guide_object = (GameObject)Instantiate(m_guide);
		guide_object.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		guide_object.transform.localScale = Vector3.one;
		tutorial_guide = guide_object.GetComponent<GameResultGuide>();

		// Creates one progress step per tutorial button, in list order, each starting from the
		// same define index. The guide begins at step 0.
		for (int i = 0; i < tutorialPointButton.Count; i++) {
			TutorialProgress progress = new TutorialProgress();
			progress.TutorialIndex = i;
			progress.button_Background = tutorialPointButton[i];
			progress.startDefineIndex = 392;	//캐릭터를 선택해보세요?
			m_TutorialProgress.Add(progress);
		}
		tutorial_guide.SetTutorialProgress(m_TutorialProgress, 0, TutorialType.ForceCharSelect, null);
	}

	void FullInvenOk() {
		GameFramework.Instance.GotoScene(SceneMain.sceneName);
	}

	/// <summary>
	/// The back button object and popup prompt are found in Awake. The popup may be missing, which
	/// is why ForceSelectClass checks it for null.
	/// </summary>
	GameObject m_ButtonBack;
	Transform m_PopupLabel;
	void SetLabelString() {

		// Button_Back is searched under the parent rather than under this object, unlike the other
		// labels here.
		UILabel exit_main = GameUtil.FindChildRecursiveType<UILabel>(this.transform.parent, "Button_Back/Label");
		GameUtil.SetLabelText(exit_main, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_OUT));

		UILabel infolabel = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Infomation/InfomationLabel");
		GameUtil.SetLabelText(infolabel, StringManager.GetUIString(eUIString.UISTRING_CHARSELECT_SELECT_CLASS));

		UILabel bombLabel = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "PopupLabel");
		GameUtil.SetLabelText(bombLabel, StringManager.GetUIString(eUIString.UISTRING_CHARSELECT_SELECT_HERO));

		UILabel bombInfoLabel = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "PopupLabel/PopupLabel");
		GameUtil.SetLabelText(bombInfoLabel, StringManager.GetUIString(eUIString.UISTRING_CHARSELECT_SELECT_INFO));
	}
}
