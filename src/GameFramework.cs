using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Persistent core of the client. It is created in the logo scene, kept across scene loads and
/// reached through Instance: the game tables, the panel stack, the patch workers and the device
/// queries live here. The player's own state is in GameFramework.Player.cs, scene flow and stage
/// progress in GameFramework.Scene.cs.
/// </summary>
public partial class GameFramework : MonoBehaviour
{
	public static GameFramework Instance = null;

	// Set by the editor tools (cut scene and sequence tools) before any Start runs.
	public static bool IsToolMode = false;

	public delegate void delegate_Replay();

	#region Tables
	public NameStringTable			_NameStringTable;
	public DescriptionTable			_DescriptionTable;
	public GlobalTable				_GlobalTable;
	public EffectTable				_EffectTable;
	public SkillTable				_SkillTable;
	public HeroTable				_HeroTable;
	public NPCTable					_NPCTable;
	public NPCUniqueTable			_NpcUniqueTable;
	public NpcAbilityTable			_NpcAbilityTable;
	public NPCEnchantTable			_NPCEnchantTabel;
	public NPCPositionTable			_NPCPositionTable;
	public WeaponTable				_WeaponTable;
	public ArmorTable				_ArmorTable;
	public AccessoryTable			_AccessoryTable;
	public SetTable					_SetTable;
	public TargetEXPTable			_TargetEXPTable;
	public StageTable				_StageTable;
	public RewardTable				_RewardTable;
	public StageRewardTable			_StageRewardTable;
	public StageMissionRewardTable	_StageMissionRewardTable;
	public StartRewardTable			_StartRewardDataTable;
	public CashShopTable			_CashShopTable;
	public GachaListConverter		_GachaListConverter;
	public CollectionTable			_CollectionTable;
	public MissionTable				_MissionTable;
	public CutSceneTable			_CutSceneTable;
	public RankTable				_RankTable;
	public VIPTable					_VIPTable;
	public PVPRewardTable			_PVPRewardTable;
	public WaveTable				_WaveTable;
	public WaveRewardTable			_WaveRewardTable;
	public WaveRecordRewardTable	_WaveRecordRewardTable;
	public GuildBattleRewardRatingTable _GuildBattleRewardRating;
	public ChallengeModeTable		_ChallengeModeTable;
	public TreasureBoxTable			_TreasureBoxTable;
	public AttendTable				_AttendTable;
	public GrowGuideTable			_GrowGuideTable;
	public LoadingDisplayTable		_LoadingDisplayTable;
	public DurationVfxTable			_DurationVfxTable;
	#endregion

	// Matches no table; GetTableType answers it for an ID found nowhere.
	const TableType TABLE_TYPE_NONE = (TableType)(-1);

	int m_iTableCount = 0;
	int m_iLoadedTableCount = 0;
	Dictionary<long, TableType> m_dicTableType = new Dictionary<long, TableType>();

	public List<GameObject> prevPanelList = new List<GameObject>();
	// Panel the lobby was asked to reopen when it loads (SceneMain.OpenPanel).
	public PanelType checkReturnPanelType = PanelType.None;

	public NativeUtil nativeUtil = new NativeUtil();

	// Patch workers: downloads and decompression run as coroutines on the PatchManager object, so
	// recreating it stops them all.
	public GameObject PatchManager = null;
	public Decompressor patchDecompressor = null;
	public Decompressor PatchDecompressor { get { return patchDecompressor; } }

	// Debug texts: the versions of the unpacked bundles, the last exception, the CDN settings.
	public string BundleString = string.Empty;
	public string DString = string.Empty;
	public string DebugCDNServerViewString = string.Empty;
	public string DebugCDNServerViewString0 = string.Empty;

	public bool IsGuildDungeon = false;
	public bool isGuildDummy = false;
	public bool isGuildFriendVisit = false;
	public bool isGuildRoomBackGuildWindow = false;
	public bool isContinueUntilAllDie = false;
	public bool OneShowSmartPopuAttend = true;
	// Auto skill and speed-up of the player before a guild battle, put back when it ends.
	public bool BeforNweGPVPUseAutoSkill = false;
	public bool BeforNweGPVPUseUseSpeedUp = false;
	// Cash shop items chosen as boosts for the next dungeon.
	public List<int> consumeItemList = new List<int>();

	void Awake()
	{
		// The logo scene can be loaded again (client exit); the framework already kept wins.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<GuildBattleTcp>();

		ResetEquipParts();
		GameUtil.LanguageSearch();
		CreatePatchManager();
		BundleManager.PatchPathInit();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Runs when the loading scene has the tables: the panel stack and the per-session flags start
	/// empty, and the stage list is built from the stage table.
	/// </summary>
	public void Init()
	{
		prevPanelListClear();
		checkReturnPanelType = PanelType.None;
		IsGuildDungeon = false;
		isGuildDummy = false;
		isGuildFriendVisit = false;
		isGuildRoomBackGuildWindow = false;

		CreateStageInfoList();
	}

	#region Table
	/// <summary>
	/// Loads every game table from Table/ (or the "Table" bundle), one per frame; GetTableLoadingPer
	/// reports the progress. Names and descriptions come first, since the other tables copy their
	/// texts while parsing, and effects before skills, which link them. The combat tuning
	/// (EntityStatusHelper) is taken from the global table as soon as it is in. A language whose
	/// names are not shipped reads the default language's texts, as StringManager does.
	/// </summary>
	public IEnumerator LoadTable(string strLanguage)
	{
		if (StringManager.LoadText("Table/Name_" + strLanguage, false) == null)
			strLanguage = StringManager.DEFAULT_LANGUAGE;

		List<Action> listLoad = new List<Action>
		{
			() => _NameStringTable = new NameStringTable("Name_" + strLanguage),
			() => { _DescriptionTable = new DescriptionTable("Description_" + strLanguage); _DescriptionTable.Load("ScenarioDescription_" + strLanguage); },
			() => { _GlobalTable = new GlobalTable(); _GlobalTable.Load("Global"); EntityStatusHelper.Init(); },
			() => { _EffectTable = new EffectTable(); _EffectTable.Load("Effect"); },
			() => { _SkillTable = new SkillTable(); _SkillTable.Load("Skill"); },
			() => { _HeroTable = new HeroTable(); _HeroTable.Load("Hero"); },
			() => { _NPCTable = new NPCTable(); _NPCTable.Load("NPC"); },
			() => _NpcUniqueTable = new NPCUniqueTable("NPCUnique"),
			() => _NpcAbilityTable = new NpcAbilityTable("NpcAbility"),
			() => _NPCEnchantTabel = new NPCEnchantTable("NPCEnchant"),
			() => { _NPCPositionTable = new NPCPositionTable(); _NPCPositionTable.Load("NPCPosition"); },
			() => { _WeaponTable = new WeaponTable(); _WeaponTable.Load("Weapon"); },
			() => { _ArmorTable = new ArmorTable(); _ArmorTable.Load("Armor"); },
			() => { _AccessoryTable = new AccessoryTable(); _AccessoryTable.Load("Accessory"); },
			() => { _SetTable = new SetTable(); _SetTable.Load("Set"); },
			() => _TargetEXPTable = new TargetEXPTable("TargetEXP"),
			() => _StageTable = new StageTable("Stage"),
			() => _RewardTable = new RewardTable("Reward"),
			() => _StageRewardTable = new StageRewardTable("StageReward"),
			() => _StageMissionRewardTable = new StageMissionRewardTable("StageMissionReward"),
			() => _StartRewardDataTable = new StartRewardTable("StartReward"),
			() => { _CashShopTable = new CashShopTable(); _CashShopTable.Load("CashShop"); },
			() => { _GachaListConverter = new GachaListConverter(); _GachaListConverter.Load("GachaList"); },
			() => { _CollectionTable = new CollectionTable(); _CollectionTable.Load("Collection"); },
			() => _MissionTable = new MissionTable("Mission"),
			() => _CutSceneTable = new CutSceneTable("Scenario"),
			() => { _RankTable = new RankTable(); _RankTable.Load("Rank"); },
			() => _VIPTable = new VIPTable("VIP"),
			() => _PVPRewardTable = new PVPRewardTable("PVPReward"),
			() => _WaveTable = new WaveTable("Wave"),
			() => _WaveRewardTable = new WaveRewardTable("WaveReward"),
			() => _WaveRecordRewardTable = new WaveRecordRewardTable("WaveRecordReward"),
			() => _GuildBattleRewardRating = new GuildBattleRewardRatingTable("GuildBattleRewardRating"),
			() => _ChallengeModeTable = new ChallengeModeTable("ChallengeMode"),
			() => _TreasureBoxTable = new TreasureBoxTable("TreasureBox"),
			() => _AttendTable = new AttendTable("Attend"),
			() => _GrowGuideTable = new GrowGuideTable("GrowGuide"),
			() => _LoadingDisplayTable = new LoadingDisplayTable("LoadingDisplay"),
			() => { _DurationVfxTable = new DurationVfxTable(); _DurationVfxTable.Load("DurationVfx"); },
		};

		m_iTableCount = listLoad.Count;
		m_iLoadedTableCount = 0;
		m_dicTableType.Clear();

		foreach (Action load in listLoad)
		{
			load();
			++m_iLoadedTableCount;
			yield return null;
		}
	}

	/// <summary>
	/// 0 before any load, then the loaded share of the tables; 1 when all are in.
	/// </summary>
	public float GetTableLoadingPer()
	{
		if (m_iTableCount == 0)
			return 0f;

		return (float)m_iLoadedTableCount / (float)m_iTableCount;
	}

	/// <summary>
	/// Loads all tables again at once, for a language chosen after the first load.
	/// </summary>
	public void ReloadTable(string strLanguage)
	{
		IEnumerator loading = LoadTable(strLanguage);
		while (loading.MoveNext()) { }
	}

	/// <summary>
	/// The table an ID belongs to, found by looking it up (the answer is kept per ID). Skill rows
	/// of NPC and monster skills count as _NPCSkill.
	/// </summary>
	public TableType GetTableType(long tableID)
	{
		TableType eType;
		if (m_dicTableType.TryGetValue(tableID, out eType))
			return eType;

		uint id = (uint)tableID;
		NPCData npcData;
		GameDataHero heroData;
		WeaponData weaponData;
		ArmorData armorData;
		AccessoryData accessoryData;
		Skill skill;

		if (_NPCTable != null && _NPCTable.GetDataFromTableID((int)tableID, out npcData))
			eType = TableType._NPC;
		else if (_HeroTable != null && _HeroTable.GetData(id, out heroData))
			eType = TableType._Hero;
		else if (_WeaponTable != null && _WeaponTable.GetData(id, out weaponData))
			eType = TableType._Weapon;
		else if (_ArmorTable != null && _ArmorTable.GetData(id, out armorData))
			eType = TableType._Armor;
		else if (_AccessoryTable != null && _AccessoryTable.GetData(id, out accessoryData))
			eType = TableType._Accesory;
		else if (_SkillTable != null && _SkillTable.GetData(id, out skill))
			eType = GameUtil.IsNpcMobSkill((int)tableID) ? TableType._NPCSkill : TableType._Skill;
		else
			eType = TABLE_TYPE_NONE;

		m_dicTableType[tableID] = eType;
		return eType;
	}

	/// <summary>
	/// The equipment slot of a weapon, armor or accessory: its table SlotNo. Anything that is not
	/// wearable gives PartsType.Max.
	/// </summary>
	public PartsType GetPartsType(long tableID)
	{
		uint id = (uint)tableID;
		int iSlot = -1;

		switch (GetTableType(tableID))
		{
			case TableType._Weapon:
				{
					WeaponData data;
					if (_WeaponTable.GetData(id, out data)) iSlot = data.SlotNo;
				}
				break;
			case TableType._Armor:
				{
					ArmorData data;
					if (_ArmorTable.GetData(id, out data)) iSlot = data.SlotNo;
				}
				break;
			case TableType._Accesory:
				{
					AccessoryData data;
					if (_AccessoryTable.GetData(id, out data)) iSlot = data.SlotNo;
				}
				break;
		}

		if (iSlot < 0 || iSlot >= (int)PartsType.Max)
			return PartsType.Max;

		return (PartsType)iSlot;
	}

	/// <summary>
	/// Extra role of an NPC (tower, chest, evolution material ...); Normal when it is not in the
	/// table.
	/// </summary>
	public NPCExtraType GetNPCExtraType(int tableID)
	{
		NPCData npcData;
		if (_NPCTable != null && _NPCTable.GetDataFromTableID(tableID, out npcData))
			return npcData.eNpcExtraType;

		return NPCExtraType.Normal;
	}

	/// <summary>
	/// Class of a hero or of a class-bound item, read from the million digit of its table ID:
	/// 903000015 (hero) and 203000700 (armor) are class 3. Digit 0 (any class) and unknown digits
	/// give None.
	/// </summary>
	public static ClassType GetClassType(long tableID)
	{
		int iClass = (int)((tableID / 1000000) % 10);
		if (iClass < (int)ClassType.Melee || iClass > (int)ClassType.Magic)
			return ClassType.None;

		return (ClassType)iClass;
	}

	/// <summary>
	/// Fighting style of a troop class: defenders, attackers and hitters fight close, rangers
	/// shoot, wizards and healers cast.
	/// </summary>
	public static ClassType GetClassType(TroopClassType eTroopClassType)
	{
		switch (eTroopClassType)
		{
			case TroopClassType.Defender:
			case TroopClassType.Attacker:
			case TroopClassType.Hitter:
				return ClassType.Melee;
			case TroopClassType.Ranger:
				return ClassType.Range;
			case TroopClassType.Wizard:
			case TroopClassType.Healer:
				return ClassType.Magic;
		}
		return ClassType.None;
	}
	#endregion

	#region Panel
	const string CLOSE_CALLBACK = "CloseCallBack";

	// The panel whose own close is running: a close it makes of itself only takes it off the list.
	GameObject m_objClosingPanel = null;

	/// <summary>
	/// Pushes an opened panel; Panel_close and the back button close the top one first.
	/// </summary>
	public void Panel_add(GameObject panel)
	{
		prevPanelList.Add(panel);
		s.dbg(s.LogType.AddPanel, "Panel_add : " + panel.name + " (" + prevPanelList.Count + ")");
	}

	/// <summary>
	/// Closes the top panel by the close it names for this call (GetCloseMethod). A "CloseCallBack…"
	/// close runs after the panel is taken off the list, and does the closing. The close of a part of
	/// the panel ("…CloseCallBack") and a close that goes on to what comes next ("CloseNext…",
	/// "…NextOpen", "…NextDestroy") run while the panel is still on top, as these take it off
	/// themselves (NPCAdmin, UpgradeResultPanel); a panel still listed afterwards comes off if it is
	/// hidden, and after a "…Next…" close it always comes off and is destroyed, unless that close
	/// destroys it itself ("…NextDestroy"). A panel that names no close is destroyed.
	/// "OnlyListDelete" and "remove" only take the panel off the list, as does any close of a panel
	/// that is hidden already or whose own close is running. ePanelType names the panel being closed;
	/// when it is the panel the lobby reopened on return, that return is done.
	/// </summary>
	public void Panel_close(string strCallBack = "", PanelType ePanelType = PanelType.None)
	{
		if (ePanelType != PanelType.None && ePanelType == checkReturnPanelType)
			checkReturnPanelType = PanelType.None;

		ClosePanel(strCallBack, false);
	}

	// The device's back key closes the top panel as a close naming nothing does, by the "…ESC" form
	// of that close where the panel has one (PartyInfoCloseCallBackESC).
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
			ClosePanel(string.Empty, true);
	}

	void ClosePanel(string strCallBack, bool bBackKey)
	{
		if (prevPanelList.Count == 0)
			return;

		GameObject panel = prevPanelList[prevPanelList.Count - 1];
		if (panel == null || strCallBack == "OnlyListDelete" || strCallBack == "remove" || panel.activeSelf == false || panel == m_objClosingPanel)
		{
			prevPanelList.RemoveAt(prevPanelList.Count - 1);
			return;
		}

		string strMethod = GetCloseMethod(panel, strCallBack);
		if (bBackKey && strMethod != null && HasMethod(panel, strMethod + "ESC"))
			strMethod += "ESC";

		s.dbg(s.LogType.AddPanel, "Panel_close : " + panel.name + " " + strMethod + " (" + prevPanelList.Count + ")");

		if (strMethod == null || strMethod.StartsWith(CLOSE_CALLBACK))
		{
			prevPanelList.RemoveAt(prevPanelList.Count - 1);
			if (strMethod == null)
				Destroy(panel);
			else
				panel.SendMessage(strMethod);
			return;
		}

		GameObject objOuterClosing = m_objClosingPanel;
		m_objClosingPanel = panel;
		panel.SendMessage(strMethod);
		m_objClosingPanel = objOuterClosing;

		if (panel == null)
			return;

		bool bNext = strMethod.Contains("Next");
		if (bNext || panel.activeSelf == false)
			prevPanelList.Remove(panel);
		if (bNext && strMethod.EndsWith("Destroy") == false)
			Destroy(panel);
	}

	/// <summary>
	/// The close a panel names, the first it has of: "CloseCallBack_" + strCallBack; the close of the
	/// part strCallBack names ("channelListClose": ChannelListCloseCallBack); after a game, unless the
	/// close only hides ("Hide", "Guide_Hide"), the close for how it ended: "CloseCallBack_Fail" when
	/// it was lost, "CloseCallBack_" + its mode (Dungeon, Wave ...); "CloseCallBack"; the close of the
	/// part one of its scripts is named after (PartyInfoPanel: PartyInfoCloseCallBack); its
	/// "CloseNext…", "…NextOpen" or "…NextDestroy". Null when it names none.
	/// </summary>
	static string GetCloseMethod(GameObject panel, string strCallBack)
	{
		List<string> listName = new List<string>();
		if (string.IsNullOrEmpty(strCallBack) == false)
		{
			listName.Add(CLOSE_CALLBACK + "_" + strCallBack);
			listName.Add(char.ToUpper(strCallBack[0]) + strCallBack.Substring(1) + "CallBack");
		}

		GameManager game = GameManager.instance;
		if (game != null && strCallBack.EndsWith("Hide") == false)
		{
			if (game.m_bIsDungeonClear == false)
				listName.Add(CLOSE_CALLBACK + "_Fail");
			foreach (string strMode in Enum.GetNames(typeof(eGAMEMODE)))
			{
				if (GameManager.g_eGameMode.Equals(Enum.Parse(typeof(eGAMEMODE), strMode)))
					listName.Add(CLOSE_CALLBACK + "_" + strMode);
			}
		}
		listName.Add(CLOSE_CALLBACK);

		string strFound = listName.Find(strName => HasMethod(panel, strName));
		if (strFound != null)
			return strFound;

		foreach (MonoBehaviour behaviour in panel.GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				string strName = method.Name;
				if (method.GetParameters().Length > 0)
					continue;

				if (strName.EndsWith(CLOSE_CALLBACK) && strName != CLOSE_CALLBACK && behaviour.GetType().Name.Contains(strName.Substring(0, strName.Length - CLOSE_CALLBACK.Length)))
					return strName;
				if (strName.StartsWith("CloseNext") || strName.EndsWith("NextOpen") || strName.EndsWith("NextDestroy"))
					return strName;
			}
		}
		return null;
	}

	public void prevPanelListClear()
	{
		prevPanelList.Clear();
	}

	static bool HasMethod(GameObject obj, string strMethod)
	{
		foreach (MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>())
		{
			if (behaviour != null && behaviour.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return true;
		}
		return false;
	}
	#endregion

	#region Patch
	/// <summary>
	/// (Re)creates the PatchManager object that runs the downloads and the decompression; an old
	/// one is destroyed together with whatever it was still running.
	/// </summary>
	public void CreatePatchManager()
	{
		if (PatchManager != null)
			Destroy(PatchManager);

		PatchManager = new GameObject("PatchManager");
		PatchManager.transform.parent = transform;
		patchDecompressor = PatchManager.AddComponent<Decompressor>();
	}
	#endregion

	#region Message
	/// <summary>
	/// SDK and patch trace: written to the debug log, and to the console as well when bShow.
	/// </summary>
	public void SDK_Warring(string strMessage, bool bShow = false)
	{
		s.dbg(s.LogType.SDK, strMessage);
		if (bShow)
			MGDebug.LogWarning(eLogType.SDK, strMessage);
	}

	public static void TraceMemoryUseLogStatic(string strTag)
	{
		s.dbg(s.LogType.Resource, strTag + " : " + (GC.GetTotalMemory(false) / 1024) + " KB");
	}

	/// <summary>
	/// A packet failed in a way the screen cannot recover from (session error, or MESSAGE_NEW_CONNECT
	/// when the account logged in elsewhere): the message is shown and OK returns to the first scene.
	/// </summary>
	public void ExceptionCall(eGameMessage eMessage = eGameMessage.MESSAGE_UNKNOWN_ERROR)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		DynamicUIManager.ShowMessageBox(eMessage, eMessageBox.MSG_TYPE_OK, GotoFirstScene);
	}

	/// <summary>
	/// A request could not reach the server: the connection-failed message is shown and OK sends it
	/// again through retryFunc.
	/// </summary>
	public void RetryCall(OkButtonCallbackFun retryFunc)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE3, retryFunc);
	}
	#endregion

	/// <summary>
	/// Switches the UI language and puts the language's fonts on the labels already shown.
	/// </summary>
	public void SetFontData(Language eLanguage)
	{
		GlobalVersionDefine.g_eSelectLanguage = eLanguage;

		foreach (GlobalFontForNGUI font in FindObjectsOfType<GlobalFontForNGUI>())
			font.SetFont();
	}

	/// <summary>
	/// A coupon was used in the publisher's coupon view: the game server is told, and its reward
	/// goes to the mail.
	/// </summary>
	public void CallbackCoupon()
	{
		CommonWebPacketProcess.kInst.SendPacket_FenretoCoupon();
	}

	/// <summary>
	/// Asks for the guild battle state again; its reply updates the guild battle data.
	/// </summary>
	public void SendGuildBattleCheck()
	{
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck();
	}
}
