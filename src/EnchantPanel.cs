/*
 * Runs the NPC enchant screen. It shows a character's current stats beside its stats one enchant
 * level higher, counts the matching enchant stones the player owns, prices the attempt and sends
 * the enchant request to the server. ShowPanel is the entry point: it records the target key and
 * stone ID, then calls UpdateOwnEnchantItemList before UpdateDescription, because the button state
 * reads the counts that method stores. A click sends a packet, and the response handler updates
 * gold and the key's enchant level. The EnchantResult coroutine then plays the effect, deducts
 * stones from the local item list and redraws, while a tutorial path builds guide steps and sends
 * a separate request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class EnchantPanel: MonoBehaviour
{
	/// <summary>
	/// Instantiated under the event panel's parent each time an enchant succeeds, to show the
	/// before and after result.
	/// </summary>
	public UpgradeResultPanel upgradeResultPanelPrefab;
	/// <summary>
	/// Particle spawned on the event panel on the UI_1 layer while EnchantResult waits 2.5 seconds.
	/// </summary>
	public Transform EnchantEffect;
	/// <summary>
	/// Particle placed on Group_Target on the PickMark layer by ShowEnchantCompleteEffect.
	/// </summary>
	public Transform EnchantCompleteEffect;

	/// NPC 선택화면
	private GameObject maxEnchantLabel;
	private GameObject menuGroup;					// 강화하기 버튼, 강화가격, 필요강화석 표시
	private GameObject materialTop;					// 강화석 수량, 필요 강화석 숫자
	private Transform materialGroup;				// 강화석 표시 그룹
	private UISprite material_Icon_Sprite;			// 강화석 아이콘
	private Transform abilityDescriptionGroup;		// 강화시키려는 대상의 능력
	/// <summary>
	/// Value labels (suffix _1) of the current stats, indexed by AbilityIndex; the matching name
	/// labels (suffix _0) are filled once in SetLabelString.
	/// </summary>
	private UILabel[] abilityLabels;
	private GameObject after_Group;						// 강화 후 능력에 대한 정보
	private Transform after_abilityDescriptionGroup;	// 강화 후 대상의 능력치 표시
	private UILabel[] after_abilityLabels;
	/// <summary>
	/// Filled by NPCAdmin.SetAbilityLabelString together with after_abilityLabels; the AttackSpeed
	/// and Property entries are set to empty text in UpdateAbilityDescription.
	/// </summary>
	private UILabel[] m_arrLabelAbilityAddPoint;		// 강화 후의 보너스 수치
	private float m_fModelCameraDefaultPosZ;			// 모델카메라의 Z좌표 기본값

	private UISprite m_spritePropertyBG; // 속성에 따른 배경색 변화

	//파티클
	public ParticleSystem stoneEffect;

	/// <summary>
	/// Set in ShowPanel from the target's attribute; UpdateOwnEnchantItemList and
	/// UpdateAbilityDescription match items and table rows against it, so it must be set before
	/// they run.
	/// </summary>
	private int enchantItemTableID;					// 강화석 ID
	/// <summary>
	/// Both counts are written by UpdateOwnEnchantItemList and read by UpdateUpgradeDescription and
	/// OnClickUpgrade; they keep their old values until that method runs again.
	/// </summary>
	private int requireEnchantItemCount;			// 필요 강화석 수량
	private int ownEnchantItemCount;				// 보유 강화석 수량
	private GameObject Button_Upgrade;				// 강화하기 버튼, "강화가능"을 대신해 표시되는 위젯
	private UILabel Label_UpgradePrice;				// 강화하기 버튼 상단에 표시되는 가격
	private Transform enchantEventPanel;					// 강화에 사용되는 강화석 표시
	private UILabel Label_NeedCount;						// 필요 강화석 수량

	/// <summary>
	/// One child per property type, named Group_0, Group_1 and so on, each with a Label_Count that
	/// UpdateEnchantStone fills.
	/// </summary>
	private UIGrid EnchantStoneGrid;

	/// <summary>
	/// Guards SetTutorial so the steps are built only once; cleared again when the server answers
	/// the tutorial request with -60 or -70.
	/// </summary>
	private bool isSetTutorial = false;
	List<TutorialProgress> tutorialList;
	/// <summary>
	/// Assigned in the inspector; its length sets the number of tutorial steps, and indexes 2, 3, 4
	/// and 8 get special settings in SetTutorial.
	/// </summary>
	public List<GameObject> tutorialPointButton;
	/// <summary>
	/// Key of the character being enchanted; its enchant value is incremented in place on a
	/// successful response, so every later redraw reads the new level.
	/// </summary>
	private CharKey m_kCurrCharKey;
	private UILabel Label_CurrEnchantCount;

	/// <summary>
	/// The numeric order maps to label names: value + 1 formatted as two digits gives the suffix,
	/// so MaxHP finds Label_01_* and Property finds Label_08_*. Count sizes the label arrays and
	/// must stay last.
	/// </summary>
	private enum AbilityIndex : int
	{
		MaxHP = 0,
		MaxMP,
		AttackSpeed,
		AttackPhysical,
		DefensePhysical,
		AttackMagical,
		DefenseMagical,
		Property,
		Count
	}

	private UILabel label_Lv;											// 레벨
	private UILabel label_MaxLv;				// 맥스레벨
	private UILabel label_Enchant;				// 강화
	private UILabel label_NpcName;
	private UISprite sprite_Class;
	private UISprite sprite_ClassBG;
	private UILabel label_Class;
	private UISlider Slider_NextExp;
	private UILabel label_NextExpPer;

	private UILabel after_label_Lv;											// 레벨
	private UILabel after_label_MaxLv;				// 맥스레벨
	private UILabel after_label_NpcName;
	private UISprite after_sprite_Class;
	private UISprite after_sprite_ClassBG;
	private UILabel after_label_Class;
	private UISlider after_Slider_NextExp;
	private UILabel after_Label_NextExpPer;
	private Transform Group_NotEnouth;
	private Transform Button_GotoShop_Etc;

	// Use this for initialization
	void Awake()
	{
		/// NPC 선택화면 관련 변수
		maxEnchantLabel = transform.FindChild("Label_MaxEnchant").gameObject;
		// Each lookup below dereferences its result directly, so a renamed or absent child makes
		// Awake throw; only the material icon and count lookups sit behind a null check.
		menuGroup = transform.FindChild("Group_Menu").gameObject;
		materialTop = transform.FindChild("Group_Material").gameObject;
		materialGroup = transform.FindChild("Group_Material").FindChild("Group_MaterialMain");
		if(materialGroup != null)
		{
			material_Icon_Sprite = materialGroup.Find("Sprite_Icon").GetComponent<UISprite>();
			Label_NeedCount = GameUtil.FindChildRecursiveType<UILabel>(materialTop.transform, "Label_NeedCount"); 
			Label_CurrEnchantCount = GameUtil.FindChildRecursiveType<UILabel>(materialTop.transform, "Label_CurrEnchantCount");
		}
		// 기본정보
		label_Lv = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Target/Group_Info/Label_Lv");
		label_MaxLv = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Target/Group_Info/Label_MaxLv");
		label_Enchant = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Target/Group_Info/Label_Enchant");
		label_NpcName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Target/Group_Info/Label_NpcName");
		sprite_Class = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Target/Group_Info/Sprite_ClassIcon");
		sprite_ClassBG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Target/Group_Info/Sprite_BackGround");
		label_Class = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Target/Group_Info/Label_Class");
		Slider_NextExp = GameUtil.FindChildRecursiveType<UISlider>(transform, "Group_Target/ProgressNextExp");
		label_NextExpPer = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Target/ProgressNextExp_Label");

		// 능력치 표시수치
		abilityDescriptionGroup = transform.FindChild("Group_Target").FindChild("Grid_Ability");
		// Example: for AttackPhysical (3) the loop looks up Label_04_1 under Grid_Ability.
		abilityLabels = new UILabel[(int)AbilityIndex.Count];
		for(AbilityIndex value = AbilityIndex.MaxHP; value < AbilityIndex.Count; ++value)
		{
			abilityLabels[(int)value] = abilityDescriptionGroup.Find("Label_" + ((int)value + 1).ToString("00") + "_1").GetComponent<UILabel>();
		}

		/// 강화 추가보너스 관련
		after_Group = transform.FindChild("Group_After").gameObject;
		// 기본정보
		after_label_Lv = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_After/Group_Info/Label_Lv");
		after_label_MaxLv = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_After/Group_Info/Label_MaxLv");
		after_label_NpcName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_After/Group_Info/Label_NpcName");
		after_sprite_Class = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_After/Group_Info/Sprite_ClassIcon");
		after_sprite_ClassBG = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_After/Group_Info/Sprite_BackGround");
		after_label_Class = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_After/Group_Info/Label_Class");
		after_Slider_NextExp = GameUtil.FindChildRecursiveType<UISlider>(transform, "Group_After/ProgressNextExp");
		after_Label_NextExpPer = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_After/ProgressNextExp_Label");

		after_abilityDescriptionGroup = transform.FindChild("Group_After").FindChild("Grid_Ability");
		// The bonus labels sit in their own grid and use the _0 suffix, while the after-enchant
		// values use _1 in Group_After/Grid_Ability.
		Transform after_abilityAddPointGroup = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_After/Grid_AbilityAddPoint");
		after_abilityLabels = new UILabel[(int)AbilityIndex.Count];
		m_arrLabelAbilityAddPoint = new UILabel[(int)AbilityIndex.Count];
		for(AbilityIndex value = AbilityIndex.MaxHP; value < AbilityIndex.Count; ++value)
		{
			after_abilityLabels[(int)value] = after_abilityDescriptionGroup.Find("Label_" + ((int)value + 1).ToString("00") + "_1").GetComponent<UILabel>();
			m_arrLabelAbilityAddPoint[(int)value] = after_abilityAddPointGroup.Find("Label_" + ((int)value + 1).ToString("00") + "_0").GetComponent<UILabel>();
		}

		/// 강화하기 버튼 관련
		Button_Upgrade = transform.FindChild("Group_Menu").FindChild("Button_Upgrade").gameObject;
		// The not-enough group and the shop button start hidden; UpdateUpgradeDescription sets
		// their visibility once a target is shown.
		Group_NotEnouth = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Menu/Group_NotEnouth");
		Group_NotEnouth.gameObject.SetActive(false);
		Label_UpgradePrice = GameUtil.FindChildRecursiveType<UILabel>(Button_Upgrade.transform, "Label_price");
		// The event panel is visible only while EnchantResult runs, and ResultOff hides it again.
		enchantEventPanel = transform.FindChild("EnchantEventObject");
		enchantEventPanel.gameObject.SetActive(false);

		EnchantStoneGrid = transform.FindChild("Group_EnchantStone").GetComponent<UIGrid>();

		Button_GotoShop_Etc = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Menu/Button_GotoShop_Etc");
		Button_GotoShop_Etc.gameObject.SetActive(false);

		// Must run last, because it reads abilityDescriptionGroup, after_abilityDescriptionGroup
		// and Group_NotEnouth found above.
		SetLabelString();
	}

	void OnEnable()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	#region NPC 강화 관련
	/// <summary>
	/// The camera reset and category setup run even for a null key, which returns early and leaves
	/// the previous key in place. For a real key, the stone ID is derived from its attribute before
	/// the stones are counted, and UpdateDescription then uses the counts just stored. The tutorial
	/// part runs only when NPCAdmin reports a tab click.
	/// </summary>
	public void ShowPanel(CharKey targetKey)
	{
		NPCAdmin.instance.modelObjectClickFunc = null;
		ResetItems();
		NPCAdmin.instance.SetCategory();

		if(targetKey == null)
		{
			return;
		}

		m_kCurrCharKey = targetKey;
		enchantItemTableID = GameUtil.GetEnchantItemTableID(m_kCurrCharKey.attribute);
		// At max enchant the after view, material and menu groups are hidden and no price is
		// computed; UpdateAbilityDescription repeats the same toggle.
		if(IsMaxEnchant(m_kCurrCharKey)) 
		{
			after_Group.SetActive(false);
			materialTop.SetActive(false);
			menuGroup.SetActive(false);
			maxEnchantLabel.SetActive(true);
		}
		else
		{
			after_Group.SetActive(true);
			materialTop.SetActive(true);
			menuGroup.SetActive(true);
			maxEnchantLabel.SetActive(false);
			SetPrice();
		}

		UpdateOwnEnchantItemList();
		UpdateDescription();
		if(NPCAdmin.instance.onTabClick)
		{
			// The tutorial runs when TutorialStart returns false for the NPC enchant tutorial.
			NPCAdmin.instance.isTutorial = !LocalDataUtil.TutorialStart(TutorialType.NpcEnchant);

			if(NPCAdmin.instance.isTutorial)
			{
				// The guide object is created once and kept on NPCAdmin; it is parented under the
				// AnchorBottomRight object, and the tutorial layer is applied starting at that
				// anchor.
				if(NPCAdmin.instance.tutorial_guide == null)
				{
					tutorialList = new List<TutorialProgress>();
					GameObject obj = (GameObject)Instantiate(NPCAdmin.instance.guide_prefab);
					obj.transform.parent = GameObject.Find("AnchorBottomRight").transform;
					GlobalUtils.SetLayer(obj.transform.parent.gameObject, LayerMask.NameToLayer("UI_Tutorial"));
					obj.transform.localScale = Vector3.one;
					NPCAdmin.instance.tutorial_guide = obj.GetComponent<GameResultGuide>();
				}
				SetTutorial();
			}
		}
	}

	/// <summary>
	/// Builds one step per tutorialPointButton and hands the list to the guide, starting at step 0.
	/// All steps share the same startDefineIndex; the index checks below change the button and
	/// dimming flags.
	/// </summary>
	void SetTutorial()
	{
		if(isSetTutorial)
			return;


		isSetTutorial = true;
		tutorialList = new List<TutorialProgress>();
		for(int i = 0; i < tutorialPointButton.Count; i++)
		{
			TutorialProgress progress = new TutorialProgress();
			progress.TutorialIndex = i;
			progress.startDefineIndex = 796;

			progress.button_Background = tutorialPointButton[i];

			// Step 2 registers TutorialUpgradeButtonOnFunc as its nextStepFunc, and reroutes the
			// button's message to OnClickUpgradeInTutorial, so a click there sends the tutorial
			// request instead of the normal enchant packet.
			if(i == 2)
			{
				progress.nextStepFunc = TutorialUpgradeButtonOnFunc;
				progress.isButton = true;
				progress.isDimmed = true;


				progress.button_Background.GetComponent<UIButtonMessage>().functionName = "OnClickUpgradeInTutorial";
			}
			if(i == 3)
			{
				progress.isButton = false;
				progress.isDimmed = false;
			}
			if(i == 4)
			{
				progress.isButton = true;
				progress.isDimmed = true;
			}

			// Step 8 ignores its inspector object and uses the title bar's back button instead.
			if(i == 8)
			{
				progress.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
				progress.isButton = true;
				progress.isDimmed = true;
			}


			tutorialList.Add(progress);
		}
		NPCAdmin.isPartyStatusTutorialCloseNextGotoDungeon = true;
		NPCAdmin.instance.isTutorial = true;
		NPCAdmin.instance.tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.NpcEnchant);
	}


	/// <summary>
	/// Shows the upgrade button and hides the not-enough group and shop button whatever the stone
	/// count, so the tutorial step can always be clicked.
	/// </summary>
	void TutorialUpgradeButtonOnFunc()
	{
		Button_Upgrade.SetActive(true);
		Group_NotEnouth.gameObject.SetActive(false);
		Button_GotoShop_Etc.gameObject.SetActive(false);
	}


	/// <summary>
	/// The guide advances only while at step 2 or earlier, so a retry after a failed send does not
	/// push it further.
	/// </summary>
	void OnClickUpgradeInTutorial()
	{
		if(NPCAdmin.instance.tutorial_guide != null)
		{
			if(NPCAdmin.instance.tutorial_guide.tutorial_Index <= 2)
				NPCAdmin.instance.tutorial_guide.NextTutorial();
		}

		// Without network mode no request is sent.
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			DataLoadingIcon.ShowLoadingIcon(true, -100);
			string packetName = "Packet_FreeTutorial";
			JSONObject jsonData = new JSONObject();
			jsonData.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonData.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			jsonData.Add("SESSION", RecvGlobalValue.g_iSessionID);
			jsonData.Add("target", GetTargetKey().genericID);
			jsonData.Add("FLAG", 2);
			string jsonString = jsonData.ToString();
			WebPacketModule.kInst.SendPacket(packetName, jsonString, Recv_Packet_NpcEnchantInTutorial, Recv_Packet_NpcEnchantInTutorial_Fail, true, true);
		}
	}

	/// <summary>
	/// Hides the loading icon and hands OnClickUpgradeInTutorial to the framework's retry.
	/// </summary>
	void Recv_Packet_NpcEnchantInTutorial_Fail(string packet)
	{
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		GameFramework.Instance.RetryCall(OnClickUpgradeInTutorial);
	}

	/// <summary>
	/// Handles the tutorial response. Success mirrors the normal path but logs zero gold and zero
	/// stones, and leaves the stored gold unchanged.
	/// </summary>
	void Recv_Packet_NpcEnchantInTutorial(string packet)
	{
		Debug.Log(packet);
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		JSONObject jsonData = JSONObject.Parse(packet);
		if(jsonData != null)
		{
			int result = (int)jsonData.GetNumber("result");

			if(result == 1)
			{
				UpgradeResultPanel.resultCategory = NPCAdminCategory.Enchant;
				ServiceManager.kInst.MarbleLog_NpcEnchant(m_kCurrCharKey, 0, 0, 0);
				// Raises the level on the shared key before EnchantResult, which clones it and
				// subtracts one to rebuild the before state.
				m_kCurrCharKey.enchant++;
				ActionManager.kInst.Play(eGameEventAction.Action_Troop_Enchant);

				StartCoroutine(EnchantResult(result));
			}
			else if(result == -60)
			{
				// The -60 and -70 errors are handled only while the shop scene is current;
				// otherwise the response does nothing beyond hiding the loading icon.
				if(GameFramework.Instance.GetCurrSceneName() == "SceneShop")
				{
					string errorString = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_REWARD_WRONG_REQUEST);
					errorString = GameUtil.GetLineFeed(errorString);
					DynamicUIManager.ShowMessageBox(errorString, eMessageBox.MSG_TYPE_OK);
					NPCAdmin.isPartyStatusTutorialCloseNextGotoDungeon = false;
					NPCAdmin.instance.isTutorial = false;
					isSetTutorial = false;
					ResultOff();
				}
			}
			else if(result == -70)
			{
				if(GameFramework.Instance.GetCurrSceneName() == "SceneShop")
				{
					string errorString = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_SLOTOPEN_ERROR_M70);
					errorString = GameUtil.GetLineFeed(errorString);
					DynamicUIManager.ShowMessageBox(errorString, eMessageBox.MSG_TYPE_OK);
					NPCAdmin.isPartyStatusTutorialCloseNextGotoDungeon = false;
					NPCAdmin.instance.isTutorial = false;
					isSetTutorial = false;

					RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType(10);   // 이미진행했던 튜토리얼이므로 초기화
					// Unlike the -60 path, this one also hides the guide before closing the
					// result.
					NPCAdmin.instance.tutorial_guide.HideTutorial();
					ResultOff();
				}
			}
			else if(result == -100)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
		}
	}

	/// <summary>
	/// Only resets NPCAdmin's model camera; ShowPanel calls it first.
	/// </summary>
	public void ResetItems()
	{
		NPCAdmin.instance.ResetCamera();
	}

	/// <summary>
	/// Redraws the stat views, then the button state; the second call relies on the counts stored
	/// by UpdateOwnEnchantItemList.
	/// </summary>
	void UpdateDescription()
	{
		UpdateAbilityDescription();
		UpdateUpgradeDescription();
	}


	// ---------- Get , Set
	int GetPrice()
	{
		// Price is the enchant factor times the grade factor from the global table. The enchant
		// key is 155 plus the enchant level and the grade key is 160 plus the grade minus one,
		// both taken from NPCAdmin.reservedTargetKey. For example, enchant 2 and grade 3 read keys
		// 157 and 162, and factors 1000 and 1.5 give 1500. If either lookup fails the price is
		// 9999.
		int price = 0;
		int id = 155;
		int id2 = 160;
		GlobalData enchantPrice;
		if(GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)(id + NPCAdmin.reservedTargetKey.enchant), out enchantPrice))
		{
			GlobalData gradePoint;
			if(GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)(id2 + NPCAdmin.reservedTargetKey.grade - 1), out gradePoint))
				price = (int)(enchantPrice.Value * gradePoint.Value);
			else
				price = 9999;
		}
		else
		{
			price = 9999;
		}
		return price;
	}

	void SetPrice()
	{
		// When gold is below the price, the number is wrapped in NGUI colour markup: a price of
		// 1500 with 1000 gold shows as [FF0000]1,500[-]. The digit grouping from N0 depends on the
		// current culture.
		string price = string.Empty;
		int curPrice = GetPrice();
		if(RecvGlobalValue.g_kRecvUserData.iGold < curPrice)
		{
			price = "[FF0000]" + curPrice.ToString("N0") + "[-]";
		}
		else
		{
			price = curPrice.ToString("N0");
		}

		Label_UpgradePrice.text = price;
	}

	/// <summary>
	/// Fills the current-stat column and the experience bars, and, below max enchant, the
	/// after-enchant column and the needed stone count. The group is hidden first, so any early
	/// return (no key, no NPC row, no unique data) leaves it hidden.
	/// </summary>
	void UpdateAbilityDescription()
	{
		abilityDescriptionGroup.gameObject.SetActive(false);

		if(GetTargetKey() == null)
		{
			return;
		}

		CharKey charKey = GetTargetKey();
		NPCData npcData;
		if(!GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcData))
		{
			return;
		}

		NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
		if(npcUniqueData == null)
			return;

		// Rebuilds the 3D model from the NPC's first prefab before the labels are written.
		NPCAdmin.instance.Reset3DRender(npcData.GetPrefabs(0), npcData.iTableID);
		NPCAdmin.instance.Set3DSprites(charKey);

		TroopData troopData = NPCAdmin.GetTroopData(charKey);

		label_Lv.text = "Lv " + charKey.iLevel.ToString("N0");
		label_MaxLv.text = "(MAX " + charKey.maxLevel.ToString("N0") + ")";
		label_Enchant.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + "+" + charKey.enchant.ToString("N0");
		label_NpcName.text = NameStringTable.GetNameString(npcData.iNameCode);

		// 클래스 표시
		GameUtil.SetLabelText(label_Class, GameUtil.GetNpcClassString(npcUniqueData.eTroopClassType));
		sprite_ClassBG.gameObject.SetActive(true);
		sprite_Class.gameObject.SetActive(true);
		sprite_Class.spriteName = GameUtil.GetTroopClassSpriteLarge(npcUniqueData.eTroopClassType);


		// Float stats are cast to int before formatting, so 123.9 shows as 123.
		abilityLabels[(int)AbilityIndex.MaxHP].text = troopData.hp.ToString("N0");
		abilityLabels[(int)AbilityIndex.MaxMP].text = troopData.mp.ToString("N0");
		abilityLabels[(int)AbilityIndex.AttackSpeed].text = npcUniqueData.strAttackSpeed;
		abilityLabels[(int)AbilityIndex.AttackPhysical].text = ((int)troopData.fAttackPointPhysical).ToString("N0");
		abilityLabels[(int)AbilityIndex.DefensePhysical].text = ((int)troopData.fDefencePointPhysical).ToString("N0");
		abilityLabels[(int)AbilityIndex.AttackMagical].text = ((int)troopData.fAttackPointMagical).ToString("N0");
		abilityLabels[(int)AbilityIndex.DefenseMagical].text = ((int)troopData.fDefencePointMagical).ToString("N0");
		abilityLabels[(int)AbilityIndex.Property].text = TypeUtil.PropertyToColorString(troopData.propertyType);

		// Both bars show the same ratio, since the after view keeps the same level and experience.
		// Convert.ToInt32 rounds half to even: 0.375 shows 38% and 0.125 shows 12%.
		float charNextExpRatio = GameUtil.CalculateNPCExpRatio(charKey.iLevel, charKey.maxLevel, charKey.grade, charKey.EXP);
		Slider_NextExp.value = charNextExpRatio;
		label_NextExpPer.text = System.Convert.ToInt32(charNextExpRatio*100).ToString() + "%";
		
		after_Slider_NextExp.value = charNextExpRatio;
		after_Label_NextExpPer.text = System.Convert.ToInt32(charNextExpRatio*100).ToString() + "%";
		
		abilityDescriptionGroup.gameObject.SetActive(true);

		// The max branch also writes the max message and clears the next-level label, then returns
		// before any after-enchant data is read.
		if(IsMaxEnchant(charKey))
		{
			after_Group.SetActive(false);
			materialTop.SetActive(false);
			menuGroup.SetActive(false);
			maxEnchantLabel.SetActive(true);
			maxEnchantLabel.GetComponent<UILabel>().text = StringManager.GetGameMessage(eGameMessage.MESSAGE_NPCENCHANT_IS_MAX_ENCHANT);
			Label_CurrEnchantCount.text = string.Empty;
			return;
		}
		else
		{
			after_Group.SetActive(true);
			materialTop.SetActive(true);
			menuGroup.SetActive(true);
			maxEnchantLabel.SetActive(false);

			// The headline shows the level the attempt would reach, for example +3 for a key at
			// enchant 2.
			int enchantValue = charKey.enchant + 1;
			Label_CurrEnchantCount.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT) + " + " + enchantValue.ToString("N0");

			// Stats at enchant + 1, with the same level and level-expand count, fill the
			// right-hand column.
			NPCData nextNPCData = NPCUtil.GetNpcDataOnAbilityAdd(charKey.TableID, charKey.iLevel, charKey.enchant + 1, charKey.iLevelExpandCount);

			after_label_Lv.text = "Lv " + charKey.iLevel.ToString("N0");
			after_label_MaxLv.text = "(MAX " + charKey.maxLevel.ToString("N0") + ")";
			after_label_NpcName.text = NameStringTable.GetNameString(npcData.iNameCode);

			// 클래스 표시
			GameUtil.SetLabelText(after_label_Class, GameUtil.GetNpcClassString(npcUniqueData.eTroopClassType));
			after_sprite_ClassBG.gameObject.SetActive(true);
			after_sprite_Class.gameObject.SetActive(true);
			after_sprite_Class.spriteName = GameUtil.GetTroopClassSpriteLarge(npcUniqueData.eTroopClassType);

			after_abilityLabels[(int)AbilityIndex.AttackSpeed].text = npcUniqueData.strAttackSpeed;
			// The after view takes the property from the key's attribute, while the current view
			// takes it from the troop data.
			after_abilityLabels[(int)AbilityIndex.Property].text = TypeUtil.PropertyToColorString(charKey.attribute);
			m_arrLabelAbilityAddPoint[(int)AbilityIndex.AttackSpeed].text = "";
			m_arrLabelAbilityAddPoint[(int)AbilityIndex.Property].text = "";

			// Each call gets the current value and the next-enchant value for one stat; the last
			// argument is 0 for every stat.
			NPCAdmin.instance.SetAbilityLabelString(after_abilityLabels[(int)AbilityIndex.MaxHP], m_arrLabelAbilityAddPoint[(int)AbilityIndex.MaxHP], troopData.hp, nextNPCData.fMaxHP, 0.0f);
			NPCAdmin.instance.SetAbilityLabelString(after_abilityLabels[(int)AbilityIndex.MaxMP], m_arrLabelAbilityAddPoint[(int)AbilityIndex.MaxMP], troopData.mp, nextNPCData.fMaxMP, 0.0f);
			NPCAdmin.instance.SetAbilityLabelString(after_abilityLabels[(int)AbilityIndex.AttackPhysical], m_arrLabelAbilityAddPoint[(int)AbilityIndex.AttackPhysical],  troopData.fAttackPointPhysical, nextNPCData.fAttackPointPhysical, 0.0f);
			NPCAdmin.instance.SetAbilityLabelString(after_abilityLabels[(int)AbilityIndex.DefensePhysical], m_arrLabelAbilityAddPoint[(int)AbilityIndex.DefensePhysical], troopData.fDefencePointPhysical, nextNPCData.fDefencePointPhysical, 0.0f);
			NPCAdmin.instance.SetAbilityLabelString(after_abilityLabels[(int)AbilityIndex.AttackMagical], m_arrLabelAbilityAddPoint[(int)AbilityIndex.AttackMagical], troopData.fAttackPointMagical, nextNPCData.fAttackPointMagical, 0.0f);
			NPCAdmin.instance.SetAbilityLabelString(after_abilityLabels[(int)AbilityIndex.DefenseMagical], m_arrLabelAbilityAddPoint[(int)AbilityIndex.DefenseMagical], troopData.fDefencePointMagical, nextNPCData.fDefencePointMagical, 0.0f);

			NPCEnchantData NpcEnchantData;
			// The enchant table is keyed by grade; if the row is absent the method returns and
			// Label_NeedCount keeps its earlier text.
			if(GameFramework.Instance._NPCEnchantTabel.GetData((int)charKey.grade, out NpcEnchantData) == false)
				return;
			string needCount = StringManager.GetGameMessage(eGameMessage.MESSAGE_NPCENCHANTCOUNTMSG);
			AccessoryData accessoryData;
			if(GameFramework.Instance._AccessoryTable.GetData((uint)enchantItemTableID, out accessoryData))
			{
				// stonecount is indexed by the current enchant level, which is 0 to 4 here because
				// keys at 5 or above took the max branch.
				Label_NeedCount.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_ITEM_COUNT), NpcEnchantData.stonecount[charKey.enchant]);
			}
			else
			{
				Label_NeedCount.text = string.Empty;
			}
			Label_NeedCount.gameObject.SetActive(true);
		}


	}

	/// <summary>
	/// Stone particles emit whenever at least one stone is owned. The upgrade button shows when
	/// owned is at least required: with 3 owned and 3 required it shows, while 2 owned hides it and
	/// shows the not-enough group with the shop button.
	/// </summary>
	void UpdateUpgradeDescription()
	{
		if(ownEnchantItemCount > 0)
			stoneEffect.enableEmission = true;
		else
			stoneEffect.enableEmission = false;
		
		if(ownEnchantItemCount >= requireEnchantItemCount)
		{
			Button_Upgrade.gameObject.SetActive(true);
			Group_NotEnouth.gameObject.SetActive(false);
			Button_GotoShop_Etc.gameObject.SetActive(false);
		}
		else
		{
			Button_Upgrade.gameObject.SetActive(false);
			Group_NotEnouth.gameObject.SetActive(true);
			Button_GotoShop_Etc.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Writes the owned count of each property's stone into the grid child Group_i, casting i to
	/// PropertyType to get the stone ID. Children with no entry in the map keep their previous
	/// text, and the children must be named Group_0 up to one less than the child count, or the
	/// lookup throws.
	/// </summary>
	void UpdateEnchantStone()
	{
		Dictionary<int, int> EnchantStoneCountMap = GameUtil.GetEnchantStoneCountMap();
		for(int i = 0 ; i < EnchantStoneGrid.transform.childCount ; i++)
		{
			UILabel count = EnchantStoneGrid.transform.FindChild("Group_" + i).FindChild("Label_Count").GetComponent<UILabel>();
			if(EnchantStoneCountMap.ContainsKey(GameUtil.GetEnchantItemTableID((PropertyType)i)))
				count.text = EnchantStoneCountMap[GameUtil.GetEnchantItemTableID((PropertyType)i)].ToString();
		}
	}


	/// <summary>
	/// Sums every stack of the current stone ID in supplyPartsList, so stacks of 3 and 4 give 7. It
	/// then sets the material icon, asks GameUtil for the required count and refreshes the
	/// per-property grid. It also clears the global refresh flag, and EnchantResult passes it to
	/// NpcReLoad so it reruns after each attempt.
	/// </summary>
	void UpdateOwnEnchantItemList()
	{
		RecvGlobalValue.g_bNeedRefreshInfo = false;
		int count = 0;
		foreach(ItemKey key in GameFramework.Instance.supplyPartsList)
		{
			if(key.TableID == enchantItemTableID)
				count += key.count;
		}
		ownEnchantItemCount = count;


		AccessoryData accessoryData;
		if(GameFramework.Instance._AccessoryTable.GetData((uint)enchantItemTableID, out accessoryData))
		{
			material_Icon_Sprite.spriteName = accessoryData.IconImage;
		}
		else
		{
			material_Icon_Sprite.spriteName = string.Empty;
		}


		requireEnchantItemCount = GameUtil.CalculateRequireEnchantItemCount(GetTargetKey());

		UpdateEnchantStone();
	}



	/// <summary>
	/// Returns 0 for a null key, a maxed key or any absent table entry; otherwise it returns the
	/// product of the two factors, truncated to int.
	/// </summary>
	int CalculateEnchantRatio(CharKey charKey)
	{
		if(charKey == null)
		{
			return 0;
		}

		if(IsMaxEnchant(charKey))
		{
			return 0;
		}

		float enchantBase = 0f;
		GlobalData enchantBaseData;
		// Same lookup pattern as GetPrice, but with bases NpcEnchant_SuccessRatio_Enchant1 (by enchant) and _Grade1 (by grade − 1).
		// Any missing entry yields 0.
		if(!GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)((int)GlobalContentsDefine.GLOBAL_NpcEnchant_SuccessRatio_Enchant1 + charKey.enchant), out enchantBaseData))
		{
			return 0;
		}
		else
		{
			enchantBase = enchantBaseData.Value;
		}

		float gradePoint = 0f;
		GlobalData gradePointData;
		if(!GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)((int)GlobalContentsDefine.GLOBAL_NpcEnchant_SuccessRatio_Grade1 + (int)charKey.grade - 1), out gradePointData))
		{
			return 0;
		}
		{
			gradePoint = gradePointData.Value;
		}

		return (int)(enchantBase * gradePoint);
	}

	/// <summary>
	/// Enchant 5 is the ceiling: levels 0 to 4 can still be enchanted, and 5 or more count as max.
	/// A null key counts as not maxed, so callers that must refuse null check for it separately.
	/// </summary>
	bool IsMaxEnchant(CharKey charKey)
	{
		if(charKey == null)
		{
			return false;
		}

		if(charKey.enchant >= 5)
		{
			return true;
		}

		return false;
	}
	#endregion

	#region 버튼관련
	void OnClickClose()
	{
	}

	/// <summary>
	/// Hands the current key to the party status panel before opening it.
	/// </summary>
	void CloseNextOpen()
	{
		PartyStatusPanel.visiblePartyKey = GetTargetKey();
		SceneMain.OpenPanel(PanelType.PartyStatus);
	}

	void OnClickBack()
	{
	}

	void UpgradeNextOpen()
	{
		SceneMain.OpenPanel(PanelType.NpcUpgrade);
	}

	/// <summary>
	/// Checks run in this order: a pending packet, an empty target, max enchant, too few stones,
	/// too little gold. The gold case offers the shop instead of sending. Once sent, g_bPacketLoad
	/// and the disabled button block repeat clicks until a response path resets them.
	/// </summary>
	void OnClickUpgrade()
	{
		if(RecvGlobalValue.g_bPacketLoad)
			return;
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if(GetTargetKey() == null)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_STRENGTHEN_TARGET_EMPTY, eMessageBox.MSG_TYPE_OK);
			return;
		}

		if(IsMaxEnchant(GetTargetKey()))
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NPCENCHANT_IS_MAX_ENCHANT, eMessageBox.MSG_TYPE_OK);
			return;
		}

		if(ownEnchantItemCount < requireEnchantItemCount)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NPCENCHANT_NOT_ENOUGH_ITEM, eMessageBox.MSG_TYPE_OK);
			return;
		}

		if(GetPrice() > RecvGlobalValue.g_kRecvUserData.iGold)
		{
			DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
			return;
		}

		RecvGlobalValue.g_bPacketLoad = true;
		DataLoadingIcon.ShowLoadingIcon(true, -100);
		GameUtil.NGUI_Button_Enable(Button_Upgrade, false);

		string packetName = "Packet_NpcEnchant";
		JSONObject jsonData = new JSONObject();
		jsonData.Add("USERKEY", RecvGlobalValue.g_iUserID);
		jsonData.Add("USERDB", RecvGlobalValue.g_iUserDBID);
		jsonData.Add("SESSION", RecvGlobalValue.g_iSessionID);
		jsonData.Add("target", GetTargetKey().genericID);
		string jsonString = jsonData.ToString();
		WebPacketModule.kInst.SendPacket(packetName, jsonString, Recv_Packet_NpcEnchant, Recv_Packet_NpcEnchant_Fail, true, true);
	}

	/// <summary>
	/// Reserves this panel for the return trip and opens the shop at the Etc category.
	/// </summary>
	void OnClickGotoShopEtc()
	{
		SceneMain.reservedPanel = PanelType.NpcEnchant;
		SceneShop.reservedCategory = ShopCategoryType.Etc;
		GameFramework.Instance.GotoScene("SceneShop");
	}

	/// <summary>
	/// Resets the send state so the retry, which reruns OnClickUpgrade with all its checks, is not
	/// stopped by g_bPacketLoad.
	/// </summary>
	void Recv_Packet_NpcEnchant_Fail(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		GameUtil.NGUI_Button_Enable(Button_Upgrade, true);
		GameFramework.Instance.RetryCall(OnClickUpgrade);
	}
	

	/// <summary>
	/// On result 1, gold is read from the response and the key's level is raised before the effect
	/// starts. Result 2 runs no branch code and falls through to the gold update and EnchantResult,
	/// which ends in ResultOff because only 1 counts as success there. Results 100 and -2 re-enable
	/// the button and show a message, while -1 and -100 go to the framework's exception handling
	/// and leave g_bPacketLoad set.
	/// </summary>
	void Recv_Packet_NpcEnchant(string packet)
	{
		Debug.Log(packet);
		JSONObject jsonData = JSONObject.Parse(packet);
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		if(jsonData != null)
		{
			int result = (int)jsonData.GetNumber("result");

			if(result == 1)
			{
				int usegold =  (int)jsonData.GetNumber("usegold");
				UpgradeResultPanel.resultCategory = NPCAdminCategory.Enchant;
				ServiceManager.kInst.MarbleLog_NpcEnchant(m_kCurrCharKey, (int)usegold, enchantItemTableID, requireEnchantItemCount);
				RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonData.GetNumber("gold");
				m_kCurrCharKey.enchant++;
				ActionManager.kInst.Play(eGameEventAction.Action_Troop_Enchant);

				DynamicUIManager.ShowSmartPopup_NpcEnchantReady();
			}
			else if(result == 2)
			{
			}
			else if(result == 100)
			{
				RecvGlobalValue.g_bPacketLoad = false;
				GameUtil.NGUI_Button_Enable(Button_Upgrade, true);
				DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickGoldBuyConfirmYes);
				return;
			}
			else if(result == -1)
			{
				GameFramework.Instance.ExceptionCall();
				return;
			}
			else if(result == -100)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
				return;
			}
			else if(result == -2)
			{
				RecvGlobalValue.g_bPacketLoad = false;
				GameUtil.NGUI_Button_Enable(Button_Upgrade, true);
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NPCENCHANT_NOT_ENOUGH_ITEM, eMessageBox.MSG_TYPE_OK);
				return;
			}
			else
			{
				RecvGlobalValue.g_bPacketLoad = false;
				GameUtil.NGUI_Button_Enable(Button_Upgrade, true);
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
				return;
			}
			// Reached only by results 1 and 2; the top menu is redrawn with the new gold before
			// the effect plays.
			RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonData.GetNumber("gold");
			TopMenuPanel.UpdateUI();

			StartCoroutine(EnchantResult(result));
		}
		else
		{
			RecvGlobalValue.g_bPacketLoad = false;
			GameUtil.NGUI_Button_Enable(Button_Upgrade, true);
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
			return;
		}
	}
	#endregion


	
	/// <summary>
	/// Plays the sound and effect and waits 2.5 seconds. It then removes the spent stones from the
	/// local item list when no guide exists and reloads NPC data, with UpdateOwnEnchantItemList as
	/// the callback. Finally it shows the result panel on success or calls ResultOff otherwise,
	/// then redraws.
	/// </summary>
	IEnumerator EnchantResult(int result)
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_GACHA_EFFECT_COUNT_1);
		enchantEventPanel.gameObject.SetActive(true);
		
		// The button is re-enabled here, but g_bPacketLoad stays set on the success path until
		// ResultOff or ShowEnchantCompleteEffect clears it.
		GameUtil.NGUI_Button_Enable(Button_Upgrade, true);


		ObjectManager.instance.CreateParticle(EnchantEffect, enchantEventPanel.position, enchantEventPanel.rotation, enchantEventPanel, true, LayerMask.NameToLayer("UI_1"));
		
		yield return new WaitForSeconds(2.5f);

		// Stones are deducted from the local item list only when NPCAdmin holds no tutorial guide.
		if (NPCAdmin.instance.tutorial_guide == null)
		{
			int EnchantNeedCount = requireEnchantItemCount;
			List<RecvItemData> listUsedEnchantItem = new List<RecvItemData>();
			List<long> DeleteListKey = new List<long>();
			
			foreach (KeyValuePair<long, RecvItemData> item in RecvGlobalValue.g_listRecvItems) {
				if (item.Value.iResID == GameUtil.GetEnchantItemTableID(GetTargetKey().attribute)) {
					listUsedEnchantItem.Add(item.Value);
				}
			}
			
			// Stacks are sorted by count descending, with ties by iSeq descending, then walked
			// from the end so the smallest stacks are used first. Example: with stacks of 5, 3 and
			// 2 and 4 stones needed, the 2 stack is emptied and removed (2 still needed), then the
			// 3 stack drops to 1 and the loop stops; the 5 stack is untouched.
			if (listUsedEnchantItem.Count > 1) {
				listUsedEnchantItem.Sort(SortUseEnchantStone);
			}
			
			for (int i = listUsedEnchantItem.Count - 1; i >= 0; i--) 
			{
				// A stack exactly equal to the remaining need takes the second branch, so it is
				// zeroed and queued for removal.
				if (listUsedEnchantItem[i].iCount > EnchantNeedCount) 
				{
					listUsedEnchantItem[i].iCount -= EnchantNeedCount;
					EnchantNeedCount = 0;
				}
				else if (listUsedEnchantItem[i].iCount > 0) 
				{
					EnchantNeedCount -= listUsedEnchantItem[i].iCount;
					listUsedEnchantItem[i].iCount = 0;
					DeleteListKey.Add(listUsedEnchantItem[i].iSeq);
				}
				else
					continue;
				
				if (EnchantNeedCount <= 0)
					break;
			}
			
			// Emptied stacks are removed from g_listRecvItems by their iSeq.
			for (int i = 0; i < DeleteListKey.Count; i++)
				RecvGlobalValue.g_listRecvItems.Remove(DeleteListKey[i]);	
		}

		
		NPCAdmin.instance.NpcReLoad(UpdateOwnEnchantItemList);
		if (NPCAdmin.instance.tutorial_guide != null)
		{
			NPCAdmin.instance.tutorial_guide.NextTutorial();
		}
		if(result == 1)
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_ENCHANT_SUCCESS);
			// The key already carries the new level, so a clone with enchant minus one is passed
			// to ShowResult as the before state.
			CharKey oldCharKey = GetTargetKey().Clone();
			oldCharKey.enchant--;

			GameObject resultPanel = (GameObject)Instantiate(upgradeResultPanelPrefab.gameObject);
			resultPanel.transform.parent = enchantEventPanel.parent;
			resultPanel.transform.localScale = Vector3.one;
			resultPanel.GetComponent<UpgradeResultPanel>().ShowResult(GetTargetKey(), oldCharKey, 0, false, transform);


			if (NPCAdmin.instance.tutorial_guide != null)
			{
				// In the tutorial, step 5 is bound to the result panel's Close button if no object
				// was set for it.
				if(NPCAdmin.instance.tutorial_guide.tutorialList[5].button_Background == null)
				{
					Transform ResultPanelCloseButton = GameUtil.FindChildRecursive(resultPanel.transform, "Button_Close");
					if(ResultPanelCloseButton != null)
					{
						NPCAdmin.instance.tutorial_guide.tutorialList[5].button_Background = ResultPanelCloseButton.gameObject;
					}
				}
			}
			GameUtil.g_iNpcEnchantFailedCount = 0;
		}
		else
		{
			ResultOff();
		}

		UpdateDescription();
	}

	/// <summary>
	/// Comparison for List.Sort: larger iCount first, and for equal counts larger iSeq first, so
	/// (3, seq 7) sorts before (3, seq 4).
	/// </summary>
	int SortUseEnchantStone(RecvItemData a, RecvItemData b)
	{
		if (a.iCount > b.iCount) return -1;
		else if (a.iCount < b.iCount) return 1;
		else
		{
			if (a.iSeq < b.iSeq) return 1;
			else if (a.iSeq > b.iSeq) return -1;
			else return 0;
		}
	}

	/// <summary>
	/// Ends an attempt that showed no result panel. It advances the tutorial guide if there is one
	/// and refreshes the price unless maxed, since the menu is hidden at max. It then clears
	/// g_bPacketLoad, redraws and hides the event panel.
	/// </summary>
	void ResultOff()
	{
		if (NPCAdmin.instance.tutorial_guide != null)
		{
			NPCAdmin.instance.tutorial_guide.NextTutorial();
		}
		
		if (IsMaxEnchant(GetTargetKey()) == false)
			SetPrice();
		RecvGlobalValue.g_bPacketLoad = false;
		UpdateDescription();
		enchantEventPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clears the pending packet flag and spawns the complete effect on Group_Target on the
	/// PickMark layer.
	/// </summary>
	void ShowEnchantCompleteEffect()
	{
		RecvGlobalValue.g_bPacketLoad = false;
		Transform target = transform.FindChild("Group_Target");
		ObjectManager.instance.CreateParticle(EnchantCompleteEffect, target.position, target.rotation, target, true, LayerMask.NameToLayer("PickMark"));
	}

	/// <summary>
	/// Returns the key set by ShowPanel, or null before any key has been shown.
	/// </summary>
	private CharKey GetTargetKey()
	{
		if(m_kCurrCharKey == null)
			return null;



		return m_kCurrCharKey;
	}


	/// <summary>
	/// Both branches go to the shop scene. Without a dungeon map panel, this panel is reserved for
	/// the return and the shop opens at Gold. With one, the dungeon map flags reserve this panel,
	/// NPCAdmin.nextPanel is set to the party status info panel and no shop category is set.
	/// </summary>
	private void OnClickGoldBuyConfirmYes()
	{
		if(DungeonMapPanel.instance == null)
		{
			SceneMain.reservedPanel = PanelType.NpcEnchant;
			SceneShop.reservedCategory = ShopCategoryType.Gold;
			GameFramework.Instance.GotoScene("SceneShop");
		}
		else
		{
			DungeonMapPanel.isArea = true;
			DungeonMapPanel.isReady = true;
			DungeonMapPanel.reservedPanel = PanelType.NpcEnchant;
			NPCAdmin.nextPanel = PanelType.PartyStatus_Info;
			GameFramework.Instance.GotoScene("SceneShop");
		}
	}

	/// <summary>
	/// Fills the name labels (suffix _0) of both stat columns with localised names, so Label_01_0
	/// gets the HP tooltip text, then sets the button, stone and not-enough captions. The label
	/// arrays are local because these texts are written only once, from Awake.
	/// </summary>
	private void SetLabelString()
	{
		maxEnchantLabel.GetComponent<UILabel>().text = StringManager.GetGameMessage(eGameMessage.MESSAGE_NPCENCHANT_IS_MAX_ENCHANT);
		UILabel[] abilityPointLabels = new UILabel[(int)AbilityIndex.Count];
		for(AbilityIndex value = AbilityIndex.MaxHP; value < AbilityIndex.Count; ++value)
		{
			abilityPointLabels[(int)value] = abilityDescriptionGroup.Find("Label_" + ((int)value + 1).ToString("00") + "_0").GetComponent<UILabel>();
		}
		abilityPointLabels[(int)AbilityIndex.MaxHP].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
		abilityPointLabels[(int)AbilityIndex.MaxMP].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
		abilityPointLabels[(int)AbilityIndex.AttackSpeed].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED);
		abilityPointLabels[(int)AbilityIndex.AttackPhysical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
		abilityPointLabels[(int)AbilityIndex.DefensePhysical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
		abilityPointLabels[(int)AbilityIndex.AttackMagical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
		abilityPointLabels[(int)AbilityIndex.DefenseMagical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
		abilityPointLabels[(int)AbilityIndex.Property].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);

		UILabel[] after_abilityPointLabels = new UILabel[(int)AbilityIndex.Count];
		for(AbilityIndex value = AbilityIndex.MaxHP; value < AbilityIndex.Count; ++value)
		{
			after_abilityPointLabels[(int)value] = after_abilityDescriptionGroup.Find("Label_" + ((int)value + 1).ToString("00") + "_0").GetComponent<UILabel>();
		}
		after_abilityPointLabels[(int)AbilityIndex.MaxHP].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
		after_abilityPointLabels[(int)AbilityIndex.MaxMP].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
		after_abilityPointLabels[(int)AbilityIndex.AttackSpeed].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED);
		after_abilityPointLabels[(int)AbilityIndex.AttackPhysical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
		after_abilityPointLabels[(int)AbilityIndex.DefensePhysical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
		after_abilityPointLabels[(int)AbilityIndex.AttackMagical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
		after_abilityPointLabels[(int)AbilityIndex.DefenseMagical].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
		after_abilityPointLabels[(int)AbilityIndex.Property].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);

		transform.Find("Group_Menu/Button_Upgrade/Label").GetComponent<UILabel>().text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT);

		UILabel Label_EnchantStone = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_EnchantStone");
		GameUtil.SetLabelText(Label_EnchantStone, StringManager.GetUIString(eUIString.UISTRING_ENCHANT_STONE));

		UILabel Label_NotEnough = GameUtil.FindChildRecursiveType<UILabel>(Group_NotEnouth, "Label_NotEnough");
		GameUtil.SetLabelText(Label_NotEnough, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_ENCHANT_NOTENOUTH));

		UILabel Label_NotEnoughButton = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Menu/Button_GotoShop_Etc/Label_price");
		GameUtil.SetLabelText(Label_NotEnoughButton, StringManager.GetUIString(eUIString.UISTRING_ENCHANT_BUY));
	}
}
