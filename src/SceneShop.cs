/*
 * Runs the shop scene. On load it asks the server for free-gacha timers, special-coin events and
 * cash events, then builds the category tabs and item lists from the cash shop table. A buy click
 * is checked locally for inventory room, expansion caps, currency and free cooldown. It then goes
 * to an order packet or, for real-money rows, to in-app registration or a gift dialog. The order
 * response coroutine applies the new currencies, shows gacha results and applies each item's
 * effect. m_shopTableID is a pending-order lock shared by OnClickBuy, the confirm and cancel
 * callbacks and that coroutine. Two tutorial flows, the lottery tutorial and the NPC inventory
 * expansion tutorial, are built as TutorialProgress lists handed to a spawned guide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class SceneShop : MonoBehaviour {
	/// <summary>
	/// Cash shop table ids for the gacha rows. The result coroutine compares against them to choose
	/// the result effect, and swaps the single and ten-times luxury ids for their "_2" rows when it
	/// reads the retry price.
	/// </summary>
	const uint CASH_SHOP_ID_GACHA_GOLD = 1;
	const uint CASH_SHOP_ID_GACHA_FRIEND_POINT = 2;
	const uint CASH_SHOP_ID_GACHA_LUXURY_NPC = 3;
	const uint CASH_SHOP_ID_GACHA_LUXURY_NPC_2 = 113;
	const uint CASH_SHOP_ID_GACHA_LUXURY_NPC_10_TIMES = 65;
	const uint CASH_SHOP_ID_GACHA_LUXURY_NPC_10_TIMES_2 = 114;
	/// <summary>
	/// Set in Awake only while empty and cleared in OnClickBackReal, so while a shop scene is live
	/// the first one to wake stays registered.
	/// </summary>
	public static SceneShop instance = null;
	public static string sceneName = "SceneShop";
	// 할인 관련 변수
	public static int DiscountValue = 0;

	/// <summary>
	/// The category last built by UpdateItemUI. SetDiscountTimer, the order response and the
	/// free-time error path rebuild this same tab.
	/// </summary>
	ShopCategoryType currTab;	// 현재 탭
	public	ShopItem			shopItemPrefab;
	public	ShopItem			shopItemGachaPrefab;
	public	ShopSpecialItem		shopItemSpceialPrefab;
	public	ShopETCItem			shopETCItemPrefab;
	public	ShopCategory		shopCategoryPrefab;
	public	LotteryResultPanel	lotteryResultPanel;
	public	LotteryResultListPanel lotteryResultListPanel;
	public	GameObject			friendShipPrefab;
	public	GameObject			buyMessageBoxPrefab;
	public	GameObject			waitInappObject;
	public	Transform			VipMenuPrefab;
	public	Transform			PPLPrefab;

	// 온라인 상점에서 구매한 상점 테이블 ID
	[HideInInspector]
	public int m_shopTableID = 0;
	/// <summary>
	/// The row being bought. OnClickBuy loads it, ShowBuyMessagePanel and Send_Packet_CashShopOrder
	/// read it, and the response coroutine reloads it from the captured id. Buy_Cancel and a
	/// finished order null it. m_shopTableID above is non-zero from the moment a non-cash purchase
	/// passes its checks until cancel, a confirm callback or the response clears it, and while it
	/// is non-zero OnClickBuy ignores clicks.
	/// </summary>
	private CashShopData m_shopData;

	Transform normalItemList;
	Transform specailItemList;
	Transform ETCItemList;
	GameObject Group_Discount;
	UILabel discountLabel;
	UIPanel	Group_Loading;

	/// <summary>
	/// Static request flag. When set, the next Etc tab build preselects the hero inventory
	/// expansion item and then clears the flag, so it acts only once.
	/// </summary>
	public static bool bHeroInventory = false;

	/// <summary>
	/// Like bHeroInventory, but for the troop inventory item. That item's object is also kept in
	/// ShopItem_NpcInventory_Object for the inventory tutorial.
	/// </summary>
	public static bool bPartyInventory = false;

	/// <summary>
	/// When set, ShopSetting runs the NPC inventory tutorial on the Etc tab instead of the lottery
	/// tutorial. The lottery tutorial on tab click is also suppressed while it is set.
	/// </summary>
	public static bool bIsInventoryTutorial = false;

	UILabel friendShipPoint_Count;
	UILabel specialCoinPoint_Count;
	UILabel m_labelWarning;

	public GameObject PurchaseWarningPanel;

	//Tutorial
	public GameObject m_guide;
	public GameResultGuide tutorial_guide;
	/// <summary>
	/// Steps for the guide, rebuilt with a fresh list each time a guide is spawned.
	/// </summary>
	private List<TutorialProgress> tutorialList;
	public List<GameObject> tutorialPointButton;
	public List<GameObject> tutorialNPCInventoryPointButton1;
	public List<GameObject> tutorialNPCInventoryPointButton2;
	/// <summary>
	/// The gacha item found by CheckLotteryTutorial. SetTutorial needs it to locate that item's
	/// Button_Buy, so it must be set before SetTutorial runs.
	/// </summary>
	private Transform m_transTutorialItem;

	bool isTutorial;
	/// <summary>
	/// Set only when the Etc tab build consumes bPartyInventory. The NPC inventory tutorials point
	/// one step at it, or skip that step when it is null.
	/// </summary>
	GameObject ShopItem_NpcInventory_Object;

	// 친구목록 불러오고 있는지
	bool isFriendLoad = false;

	// ETC 화면아이템
	UILabel lbl_package_text;

	// 인벤토리 확장 최대 제한수
	int m_iNpcExpandMaxCount;
	// 캐시로 인벤토리 확장시, 추가되는 확장 수
	int m_iNpcExpandCount_Once;

	UIGrid m_ItemGrid;

	/// <summary>
	/// Decides the FREE field of the order packet, which is the enum's integer: Normal sends 0 and
	/// Free sends 1. The result panel also reads it to mark a single pull as free.
	/// </summary>
	GachaType gachaType;
	UILabel Label_Not_SpecialItem;
	Transform Button_PPL;

	/// <summary>
	/// Keyed by cash table id, filled from the cash_event array. This dictionary is never cleared
	/// here, so a later response overwrites entries by id but keeps ids it no longer lists.
	/// </summary>
	public Dictionary<int, RecvEventData> m_dicEvent = new Dictionary<int, RecvEventData>();
	/// <summary>
	/// Keyed by cash table id. g_tEndData holds the last free use, and the free pull becomes
	/// available once g_tEndData plus the row's cooltime minutes is not later than now. Cleared at
	/// the start of each event response, and seeded locally for free-item rows the server did not
	/// list.
	/// </summary>
	public Dictionary<int, RecvFreeCash> m_dicFreeCash = new Dictionary<int, RecvFreeCash>();

	/// <summary>
	/// The tab ShopSetting opens. Other scenes can set it before loading the shop, and ShopSetting
	/// resets it to Lottery once used.
	/// </summary>
	public static ShopCategoryType reservedCategory = ShopCategoryType.Lottery;

	enum GachaType
	{
		Normal = 0,
		Free = 1
	};

	//e SceneShop
	//@{
	void Awake()
	{
		// GameObject.Find only returns active objects, so every group named below must exist and
		// be active in the scene when Awake runs. The groups are hidden only after they have been
		// found.
		if( instance == null ){
			instance = this;
		}
		Group_Loading = GameObject.Find("Group_Loading").GetComponent<UIPanel>();
		normalItemList = GameObject.Find("Group_Normal").transform;
		ETCItemList = GameObject.Find("Group_ETC").transform;
		specailItemList = GameObject.Find("Group_Special").transform;
		Group_Discount = GameObject.Find("Group_DiscountInfo");
		discountLabel = GameObject.Find("Label_DiscountTimer").GetComponent<UILabel>();
		// Hidden until SetDiscountTimer confirms an active discount item.
		Group_Discount.SetActive(false);
		waitInappObject.SetActive( false );

		lotteryResultPanel.gameObject.SetActive(false);
		lotteryResultListPanel.gameObject.SetActive(false);

		lbl_package_text = GameObject.Find("lbl_text").GetComponent<UILabel>();
		m_labelWarning = GameObject.Find("Label_PurchaseWarning").GetComponent<UILabel>();
		Label_Not_SpecialItem = GameObject.Find("Label_Not_SpecialItem").GetComponent<UILabel>();

		if (SoundManager.kInst != null) {
			// MainBGM
			SoundManager.kInst.PlayBGM (BGMType.Main, "MainBGM", false, true, true);
			SoundManager.kInst.StopENV ();
		}

		// Clears the shop's new-item badge on the main menu as soon as the shop is opened.
		SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Shop] = false;
		// Runs last because it writes into labels that the Find calls above resolve.
		SetLabelString();
	}
	//@}

	//e Start
	//@{
	void Start() {
		// Emits an SDK warning string through the framework. It has no effect on the shop flow
		// below.
		GameFramework.Instance.SDK_Warring("SDK Delete ServiceManager.kInst.RemainItem() ", true);

		TopMenuPanel.Show( true );
		PanelTitle.ShowPanelTitle(PanelType.Shop, false,new BackFunc(OnClickBack));

		// When another screen has flagged stale character data, the flag is cleared and character
		// info is fetched first. The event packet is then sent from that callback, so shop setup
		// always runs on fresh data.
		if(RecvGlobalValue.g_bNeedRefreshInfo)
		{
			RecvGlobalValue.g_bNeedRefreshInfo = false;
			
			// 캐릭터 정보 갱신
			CommonWebPacketProcess.kInst.Send_Packet_CharInfo(Send_Packet_EventSelect);
		}
		else
		{
			Send_Packet_EventSelect();
		}
		RecvGlobalValue.g_bIsSceneOut = false;

		// The cap on NPC inventory expansion that can be bought. It is the global max minus one
		// per-step amount for each NPC inventory tutorial whose TutorialStart returns false. For
		// example, a max of 40, a step of 4 and both tutorials returning false give 40 - 8 = 32.
		m_iNpcExpandMaxCount = 0;

		GlobalData DBData;
		// GlobalTable에 있는 인벤토리 최대 확장 수
		GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Npc_Max, out DBData);
		// The GetData result is not checked, so the GLOBAL_Npc_Max row must exist for DBData to be
		// usable.
		m_iNpcExpandMaxCount = (int)DBData.Value;
		// 캐시로 인벤토리 확장시, 추가되는 확장 수
		m_iNpcExpandCount_Once = 4;



		// The step falls back to 4 when the global row is absent. Recv_Packet_FreeTutorial reads
		// the same key with the same fallback when it grants tutorial slots.
		if( GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_SlotOpen_Free_NpcInventory_Count, out DBData) == true )
		{
			m_iNpcExpandCount_Once = (int)DBData.Value;
		}

		int tutorialNpcInvenTwo = 0;
		if(LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1) == false)
		{
			tutorialNpcInvenTwo += m_iNpcExpandCount_Once;
		}

		if(LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2) == false)
		{
			tutorialNpcInvenTwo += m_iNpcExpandCount_Once;
		}

		m_iNpcExpandMaxCount = m_iNpcExpandMaxCount - tutorialNpcInvenTwo;

		// Prepares the in-app purchase manager. CashItemProcess later calls sendIAPRegist on the
		// same instance.
		NMIAPManager.instance.createIAP(true);
	}
	//@}

	//e Update
	//@{
	void Update() {
		// Shows or hides the in-app waiting overlay each frame to match the IAP manager's waiting
		// flag, calling SetActive only when the two differ.
		var isActive = waitInappObject.activeSelf;
		var waitResponse = NMIAPManager.WaitingRegistReponseFromGameServer;
		if(isActive != waitResponse) { waitInappObject.SetActive(waitResponse); }
	}
	//@}

	//@{
	void Send_Packet_EventSelect()
	{
		// Offline builds skip the request and set up the shop straight away with no event or
		// free-cash data. Online, the load flag and spinner raised here are cleared by both the
		// success and the failure handler.
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			RecvGlobalValue.g_bPacketLoad = true;
			DataLoadingIcon.ShowLoadingIcon(true);

			JSONObject jsonPacket = null;
			
			jsonPacket = new JSONObject();
			jsonPacket.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonPacket.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			jsonPacket.Add("FLAG", 0);
			
			string strPacket = jsonPacket.ToString();
			WebPacketModule.kInst.SendPacket("Packet_EventSelect", strPacket, Recv_Packet_EventSelect, Recv_Packet_EventSelect_Fail, true);
		}
		else
		{
			ShopSetting();
		}
	}
	
	void Recv_Packet_EventSelect(string packet)
	{
		// Clearing first means a free timer the server no longer reports does not survive,
		// although UpdateItemUI may seed it again as immediately available.
		m_dicFreeCash.Clear();
		// 로그
		Debug.Log(packet);
		
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false);
		
		JSONObject jsonObject = JSONObject.Parse(packet);
		if(jsonObject != null)
		{
			// Moves the stored login time by the server-minus-local gap minus one second. For
			// example, a server time of 12:00:10 against a local time of 12:00:00 gives 9, so
			// g_tUserLoginTime moves 9 seconds later.
			if( jsonObject.ContainsKey("current_time") )
			{
				// 서버의 현재시간에 1초를 뺀다.
				System.DateTime serverTime = System.DateTime.Parse(jsonObject.GetString("current_time"));
				System.DateTime nowTime = GlobalUtils.GetNowTime(false);
				
				// 차이를 계산한다.
				double errorSeconds = (serverTime - nowTime).TotalSeconds - 1;

				RecvGlobalValue.g_tUserLoginTime = RecvGlobalValue.g_tUserLoginTime.AddSeconds(errorSeconds);
			}
			// 무료 캐시 정보
			if( jsonObject.ContainsKey("free_cash_info") )
			{
				JSONArray freeCeshArray = jsonObject.GetArray("free_cash_info");
				if(freeCeshArray != null && freeCeshArray.Length>0)
				{
					for(int i=0; i<freeCeshArray.Length; i++)
					{
						JSONObject jsonFreeCash = freeCeshArray[i].Obj;
						
						if(jsonFreeCash == null)
						{
							continue;
						}
						if( !jsonFreeCash.ContainsKey("cash_shop_id") )
						{
							continue;
						}
						
						int cash_shop_id = (int)jsonFreeCash.GetNumber("cash_shop_id");
						CashShopData cashShopData;
						
						// Free-cash entries whose id is not in the local cash shop table are
						// dropped.
						if( GameFramework.Instance._CashShopTable.GetData((uint)cash_shop_id, out cashShopData) == true )
						{
							RecvFreeCash recvFreecash = new RecvFreeCash();
							recvFreecash.g_iCashTableID = cash_shop_id;
							recvFreecash.g_tEndData = System.DateTime.Parse(jsonFreeCash.GetString("cash_shop_free_date"));

							if( jsonFreeCash.ContainsKey("event_count") == true )
							{
								recvFreecash.event_count = (int)jsonFreeCash.GetNumber("event_count");
							}

							// 플랫뢰 상품일경우 패스
							if( cash_shop_id == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID) )
								continue;

							// When the same id appears twice, the later entry replaces the earlier
							// one.
							if( m_dicFreeCash.ContainsKey(cash_shop_id) == false )
							{
								m_dicFreeCash.Add(cash_shop_id, recvFreecash);
							}
							else
							{
								m_dicFreeCash[cash_shop_id] = recvFreecash;
							}
						}
					}
				}
				
				// The special-coin map is only cleared and refilled inside the free_cash_info
				// branch, so a response without that key leaves the previous map in place.
				RecvGlobalValue.g_mapShopSpecialCoinData.Clear();
				if( jsonObject.ContainsKey("eventresult") )
				{
					int iResult = (int)jsonObject.GetNumber("eventresult");
					if(iResult == 1)
					{
						JSONArray eventArray = jsonObject.GetArray("eventlist");
						for(int i=0; i<eventArray.Length; i++)
						{
							JSONObject jsonEvent = eventArray[i].Obj;
							
							if(jsonEvent == null)
							{
								continue;
							}
							if( !jsonEvent.ContainsKey("event_index") )
							{
								continue;
							}
							
							int iEventIndex = (int)jsonEvent.GetNumber("event_index");
							int iNpcTID = (int)jsonEvent.GetNumber("event_npc");
							int iSCoin = (int)jsonEvent.GetNumber("event_sc");
							
							// Only events with a positive index and a positive NPC id are kept.
							// The key is event_index, and SetSpecialItem looks it up by cash table
							// id. A repeated event_index would make Dictionary.Add throw.
							if( iEventIndex > 0 && iNpcTID > 0 )
							{
								ShopSpecialCoinItem kNpcItem = new ShopSpecialCoinItem();
								kNpcItem.npcID = iNpcTID;
								kNpcItem.specailCoin = iSCoin;
								RecvGlobalValue.g_mapShopSpecialCoinData.Add((uint)iEventIndex, kNpcItem);
							}
						}
					}
				}
			}
			// Each event needs cash_shop_index, amount, event_start_date and event_end_date, and
			// is kept only when its id exists in the local table.
			if( jsonObject.ContainsKey("cash_event") )
			{
				JSONArray eventArray = jsonObject.GetArray("cash_event");
				for(int i=0; i<eventArray.Length; i++)
				{
					JSONObject jsonEvent = eventArray[i].Obj;
					
					if(jsonEvent == null)
					{
						continue;
					}
					if( !jsonEvent.ContainsKey("cash_shop_index") )
					{
						continue;
					}
					
					int evnetCashID = (int)jsonEvent.GetNumber("cash_shop_index");
					CashShopData cashShopData;
					
					if( GameFramework.Instance._CashShopTable.GetData((uint)evnetCashID, out cashShopData) == true )
					{
						RecvEventData recvEvent = new RecvEventData();
						recvEvent.g_iCashTableID = evnetCashID;
						recvEvent.g_iEventCount = (int)jsonEvent.GetNumber("amount");
						recvEvent.g_tStartDate = System.DateTime.Parse(jsonEvent.GetString("event_start_date"));
						recvEvent.g_tEndDate = System.DateTime.Parse(jsonEvent.GetString("event_end_date"));
						
						if( m_dicEvent.ContainsKey(evnetCashID) == false )
						{
							m_dicEvent.Add( evnetCashID, recvEvent );
						}
						else
						{
							m_dicEvent[evnetCashID] = recvEvent;
						}
					}
				}
			}
		}
		
		// Runs even when the packet failed to parse, so the shop still opens with whatever data
		// was gathered.
		ShopSetting();
	}
	
	/// <summary>
	/// Clears the load state first, then hands the same send method to the framework's retry
	/// handling.
	/// </summary>
	void Recv_Packet_EventSelect_Fail(string packet)
	{
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false);
		GameFramework.Instance.RetryCall(Send_Packet_EventSelect);
	}
	//@}

	//e LotteryTab_Tutorial
	//@{
	private bool CheckLotteryTutorial() {
		// Returns true only for a gacha item whose free entry has a table row with juwel > 0 and
		// whose cooldown is over: end plus cooltime minutes compares at or below now. For example,
		// an end of 10:00 with cooltime 60 qualifies from 11:00. The first match is stored and
		// scrolled into view. When the grid exists but nothing matches, the shop tutorial is
		// reported finished to the server. A missing grid returns false without that report.
		if (LocalDataUtil.TutorialStart (TutorialType.Shop)) {
			return false;
		}
		Transform grid = GameUtil.FindChildRecursiveType<Transform>(normalItemList, "Grid_Item");
		if (grid != null) {
			ShopItem[] shopItem = grid.GetComponentsInChildren<ShopItem>();
			foreach (ShopItem item in shopItem){
				if(item.m_kFreeCash != null){
					CashShopData tmpData;

					if( GameFramework.Instance._CashShopTable.GetData((uint)item.m_kFreeCash.g_iCashTableID, out tmpData) == true )
					{
						if(tmpData.juwel>0) //retry
						{
							// CompareTo < 1 accepts both earlier and equal, so the item counts as
							// available at the exact moment its cooldown ends.
							if(item.m_kFreeCash.g_tEndData.AddMinutes(tmpData.cooltime).CompareTo(GlobalUtils.GetNowTime(false)) < 1) //pass
							{
								m_transTutorialItem = item.transform;
								LotteryListScrollMove(m_transTutorialItem);
								return true;
							}
						} 
					}
				}
			}
		} else {
			return false;
		}
		// SFM SKIP tutorial
		CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(5);
		return false;
	}

	//@}


	//@{
	private void LotteryListScrollMove(Transform target){
		// Scrolls left by whole cells until the target's left edge fits inside the clip width. For
		// example, index 5, cellWidth 200 and clip width 800 give 1000 > 800, so moveWidth is 1
		// and the view moves -200. Any missing component returns before the scroll view is
		// disabled.
		Transform grid = GameUtil.FindChildRecursiveType<Transform>(normalItemList, "Grid_Item");
		UIPanel panel = grid.GetComponent<UIPanel>();
		if(panel == null)
		{
			return;
		}
		UIScrollView scrollView = grid.GetComponent<UIScrollView>();
		if (scrollView == null) {
			return;
		}
		UIGrid gachaGrid = grid.GetComponent<UIGrid>();
		if (gachaGrid == null) {
			return;
		}
		int idx = gachaGrid.GetIndex(target);
		float cellWidth = gachaGrid.cellWidth;
		if (idx*cellWidth > panel.baseClipRegion.z) {
			int moveWidth = (int) (((idx * cellWidth) - panel.baseClipRegion.z) / cellWidth);
			Vector3 scrollMove = new Vector3(-(cellWidth*moveWidth),0,0);
			scrollView.MoveRelative(scrollMove);
		}
		// Dragging is locked so the highlighted item stays under the guide. TutorialNextFunc
		// enables it again.
		scrollView.enabled = false;
	}
	//@}

	private void ShopSetting(){
		// StartCoroutine runs SetDiscountTimer synchronously up to its first yield. When no
		// discount is active, its tail, including UpdateTabUI(currTab), therefore runs before the
		// UpdateTabUI call on the next line. The items must be built before CheckLotteryTutorial
		// below, because it scans the built grid.
		StartCoroutine(SetDiscountTimer());
		UpdateTabUI(reservedCategory);

		// The "old" item and NPC dictionaries are filled only once, while they are still null,
		// with the entries present at that moment. Later shop visits do not overwrite them.
		if( RecvGlobalValue.g_listOldRecvItems == null)
		{
			RecvGlobalValue.g_listOldRecvItems = new Dictionary< long, RecvItemData >();
			
			foreach(KeyValuePair< long, RecvItemData > item in RecvGlobalValue.g_listRecvItems)
			{
				RecvGlobalValue.g_listOldRecvItems.Add(item.Key, item.Value);
			}
		}
		if( RecvGlobalValue.g_listOldRecvNpcs == null )
		{
			RecvGlobalValue.g_listOldRecvNpcs = new Dictionary< long, RecvNpcData >();
			
			foreach(KeyValuePair< long, RecvNpcData > item in RecvGlobalValue.g_listRecvNpcs)
			{
				RecvGlobalValue.g_listOldRecvNpcs.Add(item.Key, item.Value);
			}
		}

		SetCostLabel();
		// Lottery decides by scanning for a free-ready gacha item. Etc follows the static
		// inventory tutorial flag. Other tabs keep the previous isTutorial value.
		if (reservedCategory == ShopCategoryType.Lottery) {
			isTutorial = CheckLotteryTutorial();	// 튜토리얼 확인
		} else if (reservedCategory == ShopCategoryType.Etc) {
			isTutorial = bIsInventoryTutorial;
		}
		// Only one guide is spawned. The inventory tutorial flag selects the Etc flow, and
		// otherwise the lottery flow runs when the tab is Lottery.
		if(!bIsInventoryTutorial) {
			if(reservedCategory == ShopCategoryType.Lottery && isTutorial) {
				tutorialList = new List<TutorialProgress>();
				GameObject tutto = (GameObject)Instantiate(m_guide);
				tutto.transform.parent = GameObject.Find("AnchorBottomRight").transform;
				tutto.transform.localScale = Vector3.one;
				tutorial_guide = tutto.GetComponent<GameResultGuide>();
				SetTutorial();
			}
		} else {
			if(reservedCategory == ShopCategoryType.Etc && isTutorial) {
				tutorialList = new List<TutorialProgress>();
				GameObject tutto = (GameObject)Instantiate(m_guide);
				tutto.transform.parent = GameObject.Find("AnchorBottomRight").transform;
				tutto.transform.localScale = Vector3.one;
				tutorial_guide = tutto.GetComponent<GameResultGuide>();
				// Part 1 runs first. Part 2 runs only once part 1's TutorialStart returns true and
				// part 2's still returns false.
				if (!LocalDataUtil.TutorialStart (TutorialType.GetNPCInventory_1)) 
				{
					SetNpcInventoryTutorial1 ();
				}
				else if (!LocalDataUtil.TutorialStart (TutorialType.GetNPCInventory_2)) 
				{
					SetNpcInventoryTutorial2 ();
				}
			}
		}
		// Resets so the next shop visit opens on Lottery unless another scene sets a category
		// again.
		reservedCategory = ShopCategoryType.Lottery;	// default
	}

	// NPC 인벤토리 확장 튜토리얼 따로 분리
	void SetNpcInventoryTutorial1(){
		// Builds one step per configured button. The guide starts at step 12, or at 14 when step
		// 13 has no preselected NPC inventory item to point at. Step 15's button is rewired to
		// call Send_Packet_FreeTutorial on this object. Step 16 lets input through undimmed, step
		// 18 restores button mode, and step 20 targets the title bar's back button.
		// Recv_Packet_FreeTutorial later points step 18 at the success dialog's OK button.
		int tutorialIndex = 12;
		for(int i=0; i<tutorialNPCInventoryPointButton1.Count; i++) {
			TutorialProgress tutti = new TutorialProgress();
			tutti.TutorialIndex = i;
			tutti.button_Background = tutorialNPCInventoryPointButton1[i];
			tutti.startDefineIndex = 654;
			if(i==13) { //ETC item_x
				if(ShopItem_NpcInventory_Object != null) {
					tutti.button_Background = ShopItem_NpcInventory_Object;	//디폴트 아이템
				} else {
					tutorialIndex = 14;
				}
			}
			if(i==15) { //item select
				if(tutti.button_Background != null) {
					tutti.button_Background.GetComponent<UIButtonMessage>().target = gameObject;
					tutti.button_Background.GetComponent<UIButtonMessage>().functionName = "Send_Packet_FreeTutorial";
				}
			}
			if(i == 16) {
				tutti.isButton = false;
				tutti.isDimmed = false;
			}
			if(i == 18) {
				tutti.isButton = true;
				tutti.isDimmed = true;
			}

			if(i == 20) { //panel close
				tutti.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
			}

			tutorialList.Add(tutti);
		}

		tutorial_guide.SetTutorialProgress(tutorialList, tutorialIndex, TutorialType.GetNPCInventory_1);
	}

	void SetNpcInventoryTutorial2(){
		// Same scheme as part 1 with different indices. The start is 10, or 12 when step 11 has no
		// item, step 13 is rewired to Send_Packet_FreeTutorial, step 14 is undimmed and
		// non-button, and step 18 targets the back button. Recv_Packet_FreeTutorial later points
		// step 16 at the success dialog's OK button.
		int tutorialIndex = 10;
		for(int i=0; i<tutorialNPCInventoryPointButton2.Count; i++) {
			TutorialProgress tutti = new TutorialProgress();
			tutti.TutorialIndex = i;
			tutti.button_Background = tutorialNPCInventoryPointButton2[i];
			tutti.startDefineIndex = 706;
			if(i==11) { //ETC item_x
				if(ShopItem_NpcInventory_Object != null) {
					tutti.button_Background = ShopItem_NpcInventory_Object;	//디폴트 아이템
				} else {
					tutorialIndex = 12;
				}
			}
			if(i==13) { //item select
				if(tutti.button_Background != null) {
					tutti.button_Background.GetComponent<UIButtonMessage>().target = gameObject;
					tutti.button_Background.GetComponent<UIButtonMessage>().functionName = "Send_Packet_FreeTutorial";
				}
			}
			if(i == 14) {
				tutti.isButton = false;
				tutti.isDimmed = false;
			}
			if(i == 18) { //panel close
				tutti.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
			}
			
			tutorialList.Add(tutti);
		}
		
		tutorial_guide.SetTutorialProgress(tutorialList, tutorialIndex, TutorialType.GetNPCInventory_2);
	}

	void Send_Packet_FreeTutorial() {
		// FLAG tells the server which free expansion is claimed: 0 for part 1 and 1 for part 2. A
		// guide of any other type also falls through to 0.
		int iResultFlag = 0;

		if(tutorial_guide.tutorialPanelType == TutorialType.GetNPCInventory_1) {
			iResultFlag = 0;
		} else if(tutorial_guide.tutorialPanelType  == TutorialType.GetNPCInventory_2) {
			iResultFlag = 1;
		}

		// The guide is advanced only when it sits on the step wired to this method, which is 15
		// for part 1 and 13 for part 2.
		if (iResultFlag == 0) {
			if(tutorial_guide.tutorial_Index == 15) {
				tutorial_guide.NextTutorial();
			}
		} else if (iResultFlag == 1) {
			if(tutorial_guide.tutorial_Index == 13) {
				tutorial_guide.NextTutorial();
			}
		}

		// Offline builds send nothing, so no slots are granted there.
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			string webAddress = "Packet_FreeTutorial";
			
			JSONObject jsonPacket = null;
			
			jsonPacket = new JSONObject();
			jsonPacket.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonPacket.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			jsonPacket.Add("SESSION", (long)RecvGlobalValue.g_iSessionID);
			jsonPacket.Add("FLAG", iResultFlag);
			
			string strPacket = jsonPacket.ToString();
			WebPacketModule.kInst.SendPacket(webAddress, strPacket, Recv_Packet_FreeTutorial, Recv_Packet_FreeTutorial_Fail, true);
		}
	}


	
	/// <summary>
	/// Hands the whole send back to RetryCall, including the guide-advance check at its top.
	/// </summary>
	void Recv_Packet_FreeTutorial_Fail(string packet)
	{
		GameFramework.Instance.RetryCall(Send_Packet_FreeTutorial);
	}
	
	void Recv_Packet_FreeTutorial(string packet)
	{
		// 로그
		Debug.Log(packet);

		JSONObject jsonObject = JSONObject.Parse(packet);
		if(jsonObject != null)
		{
			
			// Result 1 grants the slots. The codes -60, -70 and -100 are handled below, and any
			// other code is ignored.
			int errorCode = (int)jsonObject.GetNumber("result");
			
			if(errorCode == 1)
			{
				// Stores up to three reward NPC sequence numbers, npcseq1 to npcseq3, for the
				// party screen. Missing keys are skipped.
				PartyStatusPanel.g_listTutorialRewardNpcSeq = new List<long>();
				for(int i=1; i<=3; i++)
				{
					if( jsonObject.ContainsKey("npcseq" + i.ToString()) )
					{
						PartyStatusPanel.g_listTutorialRewardNpcSeq.Add( (long)jsonObject.GetNumber("npcseq" + i.ToString()) );
					}
				}

				if(jsonObject.ContainsKey("npc_collection"))
				{
					int value = (int)jsonObject.GetNumber("npc_collection");
					if(value > 0){
						SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Guidebook] = true;
						RecvGlobalValue.g_bNeedCollectionDataLoad = true;
					}
				}

				// The dialog must be shown before the Find below, because the OK button is looked
				// up in the clone it creates.
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_EXPANDNPC,
				                                eMessageBox.MSG_TYPE_OK,
				                                NPCInventoryMessageTutorialCallBack);
				                                

				Transform messageBox = GameObject.Find("GlobalMessageBox(Clone)").transform;
				GameObject tutorialButtonOkMessageBox = messageBox.Find("Button/OkButton").gameObject;
				
				// Mirrors the server grant locally, using the same global key and fallback of 4
				// that Start uses for the per-step amount.
				GlobalData DBData;
				
				if( GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_SlotOpen_Free_NpcInventory_Count, out DBData) == true )
				{
					RecvGlobalValue.g_kRecvUserData.iNpcExpansion += (int)DBData.Value;
				}
				else
				{
					RecvGlobalValue.g_kRecvUserData.iNpcExpansion += 4;
				}
				
				// Retargets the guide step that follows the success dialog, which is 18 for part 1
				// and 16 for part 2, to the dialog's OK button. The same part's tutorial flag is
				// then stored locally and the grant is logged.
				if(tutorial_guide.tutorialPanelType == TutorialType.GetNPCInventory_1) {
					tutorial_guide.tutorialList[18].button_Background = tutorialButtonOkMessageBox;
					RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)TutorialType.GetNPCInventory_1);
					if( GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_SlotOpen_Free_NpcInventory_Count, out DBData) == true ) {
						ServiceManager.kInst.MarbleLog_CashExchange(DBData.ValueInt,0,0,0,0,0,0,0);
					}
				} else if(tutorial_guide.tutorialPanelType  == TutorialType.GetNPCInventory_2) {
					tutorial_guide.tutorialList[16].button_Background = tutorialButtonOkMessageBox;
					RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)TutorialType.GetNPCInventory_2);
					if( GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_SlotOpen_Free_NpcInventory_Count, out DBData) == true ) {
						ServiceManager.kInst.MarbleLog_CashExchange(DBData.ValueInt,0,0,0,0,0,0,0);
					}
				}
				// Flags character info as stale, so leaving the shop fetches it again through
				// OnClickBack.
				RecvGlobalValue.g_bNeedRefreshInfo = true;
				tutorial_guide.NextTutorial();
			}
			else
			{
				//error 튜토리얼 자동 종료 날림
				if( errorCode == -60) {	//이미 보상을 받았음
					// Error handling only runs while the shop scene is still current, so a late
					// response after leaving shows nothing.
					if(GameFramework.Instance.GetCurrSceneName() == "SceneShop") {
						string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_REWARD_WRONG_REQUEST);
						strMessage = GameUtil.GetLineFeed(strMessage);
						DynamicUIManager.ShowMessageBox(strMessage, eMessageBox.MSG_TYPE_OK);
						bIsInventoryTutorial = false;
						tutorial_guide.HideTutorial ();
					}
				}  else if( errorCode == -70) {	//해단 아이템 보유중
					if(GameFramework.Instance.GetCurrSceneName() == "SceneShop") {
						string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_SLOTOPEN_ERROR_M70);
						strMessage = GameUtil.GetLineFeed(strMessage);
						DynamicUIManager.ShowMessageBox(strMessage, eMessageBox.MSG_TYPE_OK);
						bIsInventoryTutorial = false;

						// Code -70 closes the tutorial for good. The matching part is marked
						// locally and the matching SlotOpen end flag is sent, FirstNpcSlotOpen for
						// part 1 and SecondNpcSlotOpen for part 2.
						TutorialType playareaType = TutorialType.None;
						TutorialType tutotutotutorial = TutorialType.None;
						if(tutorial_guide.tutorialPanelType == TutorialType.GetNPCInventory_1) {
							playareaType = TutorialType.GetNPCInventory_1;
							tutotutotutorial = TutorialType.FirstNpcSlotOpen;
						} else if(tutorial_guide.tutorialPanelType  == TutorialType.GetNPCInventory_2) {
							playareaType = TutorialType.GetNPCInventory_2;
							tutotutotutorial = TutorialType.SecondNpcSlotOpen;
						}
						RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType((int)playareaType);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)tutotutotutorial);
						tutorial_guide.HideTutorial ();
					}
				} else if( errorCode == -100) {
					GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
				}
			}
		}
	}
	void NPCInventoryMessageTutorialCallBack(){
		// The success dialog's OK advances the guide once more, past the step that pointed at that
		// button.
		if(tutorial_guide != null)
			tutorial_guide.NextTutorial();
	}

	void SetTutorial(){
		// Step 3 points at the Buy button inside the item CheckLotteryTutorial picked. Step 4 is
		// neither dimmed nor a button. TutorialNextFunc runs when the guide finishes.
		for(int i=0; i<tutorialPointButton.Count; i++) {
			TutorialProgress tutti = new TutorialProgress();
			tutti.TutorialIndex = i;
			tutti.button_Background = tutorialPointButton[i];
			tutti.startDefineIndex = 768;
			if(i==3) {
				Transform tmpTransform = GameUtil.FindChildRecursiveType<Transform>( m_transTutorialItem, "Button_Buy" );
				tutti.button_Background = tmpTransform.gameObject;
			}
			if(i==4) {
				tutti.isDimmed = false;
				tutti.isButton = false;
			}
			tutorialList.Add(tutti);
		}
		tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.Shop, TutorialNextFunc);
	}
	void TutorialNextFunc()	{
		// Re-enables the scroll view that LotteryListScrollMove disabled and ends the lottery
		// tutorial state.
		Transform grid = GameUtil.FindChildRecursiveType<Transform>(normalItemList, "Grid_Item");
		grid.GetComponent<UIScrollView>().enabled = true;
		isTutorial = false;
	}

	// 친구목록 불러왔는지
	void FriendLoadCallBack( int dummy ) {
		// Releases the gift block that CashItemProcess applies while friends are still loading.
		isFriendLoad = false;
	}

	private void UpdateTabUI(ShopCategoryType category)
	{

		// Tabs are rebuilt from scratch. DestroyImmediate is needed because plain Destroy is
		// deferred to the end of the frame, so childCount would never drop and this loop would not
		// end.
		Transform Group_Item = GameObject.Find("Panel_Shop").transform.Find("Group_Item");
		
		// 탭 생성
		UIGrid grid = Group_Item.Find("Grid_Tab").GetComponent<UIGrid>();
		while(grid.transform.childCount > 0)
		{
			DestroyImmediate(grid.transform.GetChild(0).gameObject);
		}

		// Creates one tab per enum value from Lottery up to, but not including, EliteStar. This
		// relies on the enum's declared order. Only the matching tab starts active and has its
		// items built.
		for( ShopCategoryType i = ShopCategoryType.Lottery; i < ShopCategoryType.EliteStar; ++ i )
		{
			ShopCategory item = Instantiate(shopCategoryPrefab) as ShopCategory;
			item.clickHandler = OnClickCategory;
			item.UpdateItem(i);
			item.transform.parent = grid.transform;
			item.transform.localScale = Vector3.one;
			
			if(i == category)
			{
				item.GetComponent<UIToggle>().startsActive = true;
				
				UpdateItemUI(i);
			}
		}
		grid.Reposition();
		StartCoroutine(ShowLoading());
		
		//VIP 샵 바로가기.
		if( RecvGlobalValue.g_VipReady )
		{
			// The VIP shortcut is one-shot: the flag is cleared before the popup opens.
			RecvGlobalValue.g_VipReady = false;
			OnClickVip();
		}
	}

	private void check_UpdateItemUI_change(uint shopId) {
		// Only the luxury gacha row triggers this. It makes sure the ForceOfLight row has a free
		// entry, seeded with an end time cooltime + 10 minutes in the past. For example, cooltime
		// 60 gives now - 70 minutes, so end plus cooltime is already 10 minutes past and the row
		// counts as available.
		if( shopId != CASH_SHOP_ID_GACHA_LUXURY_NPC )
			return;

		uint cashShopID_change = (uint)GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_ForceOfLight_ShopID);
		// 프리캐시가 없는경우 프리캐시를 추가
		if( m_dicFreeCash.ContainsKey ((int)cashShopID_change) == true )
			return;

		CashShopData tmpCashTable;
		
		if( GameFramework.Instance._CashShopTable.GetData(cashShopID_change, out tmpCashTable) == true )
		{
			RecvFreeCash recvFreecash = new RecvFreeCash();
			recvFreecash.g_iCashTableID = (int)cashShopID_change;
			recvFreecash.event_count = 0;
			recvFreecash.g_tEndData = GlobalUtils.GetNowTime(false).AddMinutes(-(tmpCashTable.cooltime+10)); //10분여유

			m_dicFreeCash.Add((int)cashShopID_change, recvFreecash);
		}
		else
		{
			MGDebug.LogError( eLogType.TableNotFound, eLogType.TableNotFound.ToString() + " " + cashShopID_change + " in " + GameFramework.Instance._CashShopTable.GetType().ToString() );
		}
	}
	private void UpdateItemUI(ShopCategoryType category)
	{
		// Records the tab before building so later rebuilds and ShowWarningLabel act on it.
		currTab = category;
		// 친구 불러오기
		if(category == ShopCategoryType.Cash)
		{
			// isFriendLoad is raised only when a friend load is actually started, and
			// FriendLoadCallBack clears it.
			if( RecvGlobalValue.g_bKakaoFriendLoad == false)
			{
				FriendLoad.FriendLoadAll(0, FriendLoadCallBack);
			
			isFriendLoad = true;
			}
		}
		// 아이템 생성
		UIGrid grid;
		// Etc and Special each have their own list group, and every other tab shares the normal
		// group.
		if(category == ShopCategoryType.Etc) {
			grid = ETCItemList.FindChild("Grid_Item").GetComponent<UIGrid>();
		} else if(category == ShopCategoryType.Special) {
			grid = specailItemList.FindChild("Grid_Item").GetComponent<UIGrid>();
		}else {
			grid = normalItemList.FindChild("Grid_Item").GetComponent<UIGrid>();
		}

		m_ItemGrid = grid;
		
		// Removed immediately for the same reason as the tab loop in UpdateTabUI.
		while(grid.transform.childCount > 0)
		{
			DestroyImmediate(grid.transform.GetChild(0).gameObject);
		}
		
		if(category == ShopCategoryType.Etc) {
			normalItemList.gameObject.SetActive(false);
			specailItemList.gameObject.SetActive(false);
			ETCItemList.gameObject.SetActive(true);
			// Etc shows a detail pane. It is reset through SetETCDefault and its buy button is
			// routed to OnClickBuy like the list items.
			ETCItemList.FindChild("Group_Detail").gameObject.SetActive(true);
			ETCItemList.FindChild("Group_Detail").SendMessage("SetETCDefault");
			ETCItemList.FindChild("Group_Detail").GetComponent<ShopItem>().buyHandler = OnClickBuy;
		} else if(category == ShopCategoryType.Special) {
			normalItemList.gameObject.SetActive(false);
			specailItemList.gameObject.SetActive(true);
			ETCItemList.gameObject.SetActive(false);
		} else {
			normalItemList.gameObject.SetActive(true);
			specailItemList.gameObject.SetActive(false);
			ETCItemList.gameObject.SetActive(false);
		}
		
		// Each table row goes through the filters in order: special remap, category, gift option,
		// period items, flat-rate row. Rows that pass become list items.
		foreach(KeyValuePair<uint, CashShopData> pair in GameFramework.Instance._CashShopTable.GetDataMap())
		{
			CashShopData tmp = pair.Value;

			// 특별상품입장에서는 지역과 npc 매칭 테이블이 다르기때문에, 별도로 처리해준다.
			if( category == ShopCategoryType.Special )
				tmp = SetSpecialItem( tmp );

			//탭에 맞는 아이템만 고름
			if(tmp.category != category)
				continue;
			//선물 옵션에 맞지 않는 아이템은 제외
			if(tmp.gift && !RecvGlobalValue.g_bPresent)
				continue;

			// 기간제 아이템은 플랫 요금제 유저만 노출
			if( tmp.iTime > 0 && LocalVersion.g_iFixedCash == 0 )
				continue;

			// 플랫 요금제 노출 예외처리
			if( tmp.id == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID) && LocalVersion.g_iFixedCash == 0 )
				continue;

			// 캐시샵이 무료템을 가지고있으면 넣는다
			if(tmp.freeItemTableID>0) {
				// A free-item row the server did not report gets a local entry dated cooltime + 10
				// minutes ago, so it shows as free right away. Server entries loaded earlier are
				// left untouched.
				if( m_dicFreeCash.ContainsKey((int)tmp.id) == false )
				{
					RecvFreeCash recvFreecash = new RecvFreeCash();
					recvFreecash.g_iCashTableID = (int)tmp.id;
					recvFreecash.g_tEndData = GlobalUtils.GetNowTime(false).AddMinutes(-(tmp.cooltime+10)); //10분여유

					m_dicFreeCash.Add((int)tmp.id, recvFreecash);
				}

				check_UpdateItemUI_change(tmp.id);
			}


			if(category == ShopCategoryType.Etc) {
				ShopETCItem item = Instantiate(shopETCItemPrefab) as ShopETCItem;
				item.SetItem((int)tmp.id, ETCItemList.FindChild("Group_Detail").GetComponent<ShopItem>());
				item.transform.parent = grid.transform;
				item.transform.localScale = Vector3.one;
				int inven_tid =  GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_CASH_SHOP_ITEM_INVEN_INCREASE_ID );
				// The preselect flags are consumed by the first matching item, so they act once
				// per request.
				if(bHeroInventory && (int)tmp.id == inven_tid) {
					bHeroInventory = false;
					item.SelectedItem();
				}

				int invenTroop_tid =  GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_CASH_SHOP_TROOP_INVEN_INCREASE_ID );
				if(bPartyInventory && (int)tmp.id == invenTroop_tid) {
					bPartyInventory = false;
					item.SelectedItem();
					ShopItem_NpcInventory_Object = item.gameObject;
				}
			} else if(category == ShopCategoryType.Lottery) 
			{
				ShopItem item = Instantiate(shopItemGachaPrefab) as ShopItem;
				item.buyHandler = OnClickBuy;
				item.UpdateItem((int)tmp.id);
				item.transform.parent = grid.transform;
				item.transform.localScale = Vector3.one;
				
			} else if(category == ShopCategoryType.Special) {
				ShopSpecialItem item = Instantiate(shopItemSpceialPrefab) as ShopSpecialItem;
				item.buyHandler = OnClickBuy;
				item.UpdateItem((int)tmp.id);
				item.transform.parent = grid.transform;
				item.transform.localScale = Vector3.one;
			} else {
				ShopItem item = Instantiate(shopItemPrefab) as ShopItem;
				item.buyHandler = OnClickBuy;
				item.UpdateItem((int)tmp.id);
				item.transform.parent = grid.transform;
				item.transform.localScale = Vector3.one;
			}
		}
		
		// Lays out the new children and scrolls back to the start, when the grid has a scroll
		// view.
		grid.Reposition ();
		if ( grid.GetComponent<UIScrollView>() != null )
		{
			grid.GetComponent<UIScrollView>().ResetPosition();
		}


		ShowNotSpecialItemLebel( category );

		ShowWarningLabel();
	}

	void ShowNotSpecialItemLebel( ShopCategoryType shopCategoryType )
	{
		// The empty-state label appears only on the Special tab when no special-coin event was
		// received.
		if( shopCategoryType == ShopCategoryType.Special )
		{
			if( RecvGlobalValue.g_mapShopSpecialCoinData.Count <= 0 )
			{
				Label_Not_SpecialItem.gameObject.SetActive( true );
			}
			else
			{
				Label_Not_SpecialItem.gameObject.SetActive( false );
			}
		}
		else
		{
			Label_Not_SpecialItem.gameObject.SetActive( false );
		}
	}

	CashShopData SetSpecialItem(CashShopData shopData)
	{
		ShopSpecialCoinItem kShopSpecialCoinItem;

		// 이벤트가 진행중인 캐시샵 정보를 받는다.
		if( RecvGlobalValue.g_mapShopSpecialCoinData.TryGetValue(shopData.id,out kShopSpecialCoinItem) )
		{
			// 이벤트가 진행중인 것울 특별 상점 정보로 변경한다. 
			shopData.category = ShopCategoryType.Special;
			shopData.iSpecial = kShopSpecialCoinItem.specailCoin;
		}
		
		// 특별상품은 이벤트중인 아이템만 보여준다.
		return shopData;
	}

	void ShowWarningLabel()
	{
		// The purchase warning, which can contain a link, is shown only on the Cash tab.
		if (currTab == ShopCategoryType.Cash) {
			m_labelWarning.gameObject.SetActive(true);
		} else {
			m_labelWarning.gameObject.SetActive(false);
		}
	}

	void SetCostLabel() {
	}
	
	void ShowTutorialForCategoryClick(ShopCategoryType category)
	{
		// 튜토리얼
		if(category == ShopCategoryType.Lottery && !bIsInventoryTutorial) {
			isTutorial = CheckLotteryTutorial();	// 튜토리얼 확인
			if(isTutorial) {
				tutorialList = new List<TutorialProgress>();
				GameObject tutto = (GameObject)Instantiate(m_guide);
				tutto.transform.parent = GameObject.Find("AnchorBottomRight").transform;
				tutto.transform.localScale = Vector3.one;
				tutorial_guide = tutto.GetComponent<GameResultGuide>();
				SetTutorial();
			}
		}
	}

	private void OnClickCategory(ShopCategoryType category)
	{
		// Rebuild first, then check for a tutorial.
		UpdateItemUI ( category );
		ShowTutorialForCategoryClick(category);
	}

	private void OnClickBuy(int shopTableID)
	{
		// Any open smart popup is closed before the buy flow starts.
		if( DynamicUIManager.m_CurSmartPopup != null )
		{
			DynamicUIManager.m_CurSmartPopup.SendMessage("ClosePanelButtonClose");
		}

		// 아직 네트워크 통신이 끝나지 않았으면 리턴한다.
		if( m_shopTableID > 0 )
		{
			return;
		}
		
		// The row is stored in m_shopData before any check, so the later steps and callbacks read
		// the same row. A cash price above zero goes to the real-money path, and everything else
		// is paid with in-game currencies.
		if( GameFramework.Instance._CashShopTable.GetData( (uint)shopTableID, out m_shopData ) == false )
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_UNKNOWN_ERROR );
			return;
		}

		if( m_shopData.cash <= 0 ) {
			NoneCashItemProcess(m_shopData);
		} else {
			CashItemProcess(m_shopData);
		}
	}

	void NoneCashItemProcess(CashShopData _shopData)
	{

		// linkIDs is a ';'-separated list of component ids. Each segment must be numeric, because
		// Convert.ToUInt32 throws on an empty or non-numeric segment. Zero ids, unknown rows and
		// rows without an accessory row are skipped. Components whose use type is NPC or Lottery
		// each need one inventory slot.
		if( _shopData.linkIDs.Length > 0 )
		{
			int needSlot = 0;	// 패키지 상품 구매시, 패키지에 추가될 상품 중 Npc, 뽑기권 판매 개수. 인벤토리 검사용 임시 변수
			string[] shopList = _shopData.linkIDs.Split(';');
			
			foreach( string shopData in shopList )
			{
				uint linkShopTableID = System.Convert.ToUInt32( shopData );
				
				if( linkShopTableID == 0 )
				{
					continue;
				}

				CashShopData linkShopData = null;

				if( GameFramework.Instance._CashShopTable.GetData( linkShopTableID, out linkShopData ) == false )
				{
					continue;
				}

				AccessoryData DbData;
				
				if( GameFramework.Instance._AccessoryTable.GetData( (uint)linkShopData.itemTableID, out DbData ) == false )
				{
					continue;
				}

				if( DbData.CashUseType == CashUseType.NPC || DbData.CashUseType == CashUseType.Lottery )
				{
					++needSlot;
				}
			}

			// 구매시 NPC 인벤토리 초과하는지 체크 추가
			// 인벤토리가 꽉차서 구매할수 없을때
			if( _shopData.iPackage <= 0 && RecvGlobalValue.GetRecvNpcCount() + needSlot > GameFramework .Instance.MaxPartyCount)
			{
				GlobalData dbData;

				GameFramework.Instance._GlobalTable.GetData( GlobalContentsDefine.GLOBAL_Npc_Default, out dbData);

				if(GameFramework.Instance.MaxPartyCount < m_iNpcExpandMaxCount+(int)dbData.Value)
				{
					// 캐시로만 확장 가능
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_NPCINVENTORY, eMessageBox.MSG_TYPE_YES_NO,NotEnoughNPCInvenCallBack);
				}
				else
				{
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12);
				}
				return;
			}
		}

		AccessoryData accessoryData;
		
		if( GameFramework.Instance._AccessoryTable.GetData( (uint)_shopData.itemTableID, out accessoryData ) == false )
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_UNKNOWN_ERROR );

			
			return;
		}
		
		// Caps are checked before any currency or free-time logic. An early return here leaves
		// m_shopTableID at zero, so no lock is held.
		switch( accessoryData.CashUseType )
		{
		case CashUseType.Lottery:
		case CashUseType.NPC:
			// A package with components is left to the per-component count above.
			if( _shopData.iPackage > 0 && _shopData.linkIDs.Length > 0 ) {
				// 패키지인 경우 NPC 인벤토리때문에 막는일이 없도록 개별 체크함
			}
			else if( RecvGlobalValue.GetRecvNpcCount() >= GameFramework .Instance.MaxPartyCount)
			{
				GlobalData dbData;

				GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Npc_Default, out dbData);
				
				if(GameFramework.Instance.MaxPartyCount < m_iNpcExpandMaxCount+(int)dbData.Value)
				{
					// 캐시로만 확장 가능
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_NPCINVENTORY, eMessageBox.MSG_TYPE_YES_NO,NotEnoughNPCInvenCallBack);
				}
				else
				{
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12);
				}
				return;
			}
			break;
		case CashUseType.PartyCost:
			GlobalData DBData;
			GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_PartyCost_Max, out DBData);
			int partyCostMax = System.Convert.ToInt32( DBData.Value );
			// For example, a current expansion of 8, a value of 4 and a max of 10 give 12 > 10, so
			// the purchase is refused.
			if( RecvGlobalValue.GetSelectClassData().iCostExpansion + accessoryData.CashUseValue > partyCostMax )
			{


				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_CANNOT_EXPAND);
				return;
			}
			break;
		case CashUseType.ExpandNPC:
			// Refused once the NPC expansion reaches the cap computed in Start, which already
			// excludes the tutorial grants.
			if( RecvGlobalValue.g_kRecvUserData.iNpcExpansion >= m_iNpcExpandMaxCount)
			
			{

				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_CANNOT_EXPAND);
				return;
			}
			break;
		case CashUseType.ExpandItem:

			GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Item_Max, out DBData);
			int itemExpanditemMax = System.Convert.ToInt32( DBData.Value );

			if(RecvGlobalValue.g_kRecvUserData.iItemExpansion >= itemExpanditemMax)
			{

				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_CANNOT_EXPAND);
				return;
			}
			break;

		}

		// Special-coin priced rows need at least their price in special coin. No discount is
		// applied here.
		if(_shopData.iSpecial > 0 && _shopData.iSpecial > RecvGlobalValue.g_kRecvUserData.iSpecialCoin)
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_SPECAIL_COIN_NOHAVE );
			return;
		}

		// The lock starts here. It is released by Buy_Cancel, by the three confirm callbacks or by
		// the response coroutine.
		m_shopTableID = (int)_shopData.id;

		if(m_dicFreeCash.ContainsKey((int)_shopData.id))
		{
			// With a free entry, the row is still cooling when last use plus cooltime is later
			// than now (CompareTo == 1). A cooling row is paid for, using friendPoint first, then
			// juwel, then iSpecial. A row whose cooldown is over sends the order at once as Free,
			// with no confirm dialog.
			System.DateTime endTime = m_dicFreeCash[(int)_shopData.id].g_tEndData.AddMinutes(_shopData.cooltime);

			if( endTime.CompareTo(GlobalUtils.GetNowTime(false)) == 1 )
			{
				gachaType = GachaType.Normal;
				if(_shopData.friendPoint>0) {

					if(GameUtil.GetDiscountPrice(_shopData.friendPoint,DiscountValue) > RecvGlobalValue.g_kRecvUserData.iFriendPoint)	{	// 보유 하트 확인

						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_FRIENDPOINT, eMessageBox.MSG_TYPE_OK, Buy_Cancel);
					} else {
						ShowBuyMessagePanel();
					}
				} else if(_shopData.juwel>0) {
					if(GameUtil.GetDiscountPrice(_shopData.juwel,DiscountValue) > RecvGlobalValue.g_kRecvUserData.iJuwel) {
						DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_JUWEL_BUY_YESNO),
						                                       eMessageBox.MSG_TYPE_YES_NO,
						                                       OnClickJuwelBuyConfirmYes,
						                                       Buy_Cancel);

					} else {
						ShowBuyMessagePanel();
					}
				} else if(_shopData.iSpecial>0) {
					ShowBuyMessagePanel();
				}
			} else {
				gachaType = GachaType.Free;
				Send_Packet_CashShopOrder();
			}
		} else {
			// Rows without a free entry check gold, juwel and friend points in that order, each at
			// the discounted price. Only the first shortfall is reported.
			if(GameUtil.GetDiscountPrice(_shopData.gold,DiscountValue) > RecvGlobalValue.g_kRecvUserData.iGold)
			{
				DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD_BUY_YESNO),
				   eMessageBox.MSG_TYPE_YES_NO,
				   OnClickGoldBuyConfirmYes,
				   Buy_Cancel);

				return;
			}
			if(GameUtil.GetDiscountPrice(_shopData.juwel,DiscountValue) > RecvGlobalValue.g_kRecvUserData.iJuwel)
			{
				DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_JUWEL_BUY_YESNO),
					                                       eMessageBox.MSG_TYPE_YES_NO,
					                                       OnClickJuwelBuyConfirmYes,
					                                       Buy_Cancel);
				return;
			}
			if(GameUtil.GetDiscountPrice(_shopData.friendPoint,DiscountValue) > RecvGlobalValue.g_kRecvUserData.iFriendPoint)
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_FRIENDPOINT, eMessageBox.MSG_TYPE_OK, Buy_Cancel);
				return;
			}
			gachaType = GachaType.Normal;
			ShowBuyMessagePanel();
		}
	}

	void ShowBuyMessagePanel()
	{
		// The confirm dialog sits under Panel_Shop on the UI_1 layer. Yes sends the order and No
		// releases the lock.
		GameObject buyMessageBox = (GameObject)Instantiate( buyMessageBoxPrefab );
		GlobalUtils.SetLayer( buyMessageBox, LayerMask.NameToLayer( "UI_1" ) );
		buyMessageBox.transform.parent = GameObject.Find("Panel_Shop").transform;
		buyMessageBox.transform.localPosition = Vector3.zero;
		buyMessageBox.transform.localScale = Vector3.one;
		buyMessageBox.GetComponent<BuyMessageBoxPanel>().SetMessageBox( (int)m_shopData.id , Send_Packet_CashShopOrder, Buy_Cancel );
	}


	void Send_Packet_CashShopOrder()
	{
		DataLoadingIcon.ShowLoadingIcon(true);
		
		// The integer value of gachaType becomes the FREE field.
		int iAvailableFreeCash = (int)gachaType;

		uint shopTableID = m_shopData.id;
		uint cashShopID_change = (uint)GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_ForceOfLight_ShopID);
		// While the ForceOfLight entry's local event_count is below the global gacha count, the
		// luxury row is ordered under the ForceOfLight id instead. For example, a count of 3 and
		// event_count 1 send the ForceOfLight id. The response coroutine raises event_count after
		// each id-3 order.
		if( shopTableID == CASH_SHOP_ID_GACHA_LUXURY_NPC ) {
			RecvFreeCash recvFreecash = null;
			if( m_dicFreeCash.TryGetValue( (int)cashShopID_change, out recvFreecash ) == true ) {
				int iCount = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_ForceOfLight_Gacha_Count);
				if( iCount > recvFreecash.event_count ) {
					shopTableID = cashShopID_change;
				}
			}
		}


		JSONObject jsonheaderPacket = new JSONObject(); 
		
		jsonheaderPacket.Add("USERKEY",(int)RecvGlobalValue.g_iUserID);
		jsonheaderPacket.Add("USERDB",(long)RecvGlobalValue.g_iUserDBID);
		jsonheaderPacket.Add("SESSION",(long)RecvGlobalValue.g_iSessionID);
		jsonheaderPacket.Add("CLASS",(int)RecvGlobalValue.g_iSelectClass);
		jsonheaderPacket.Add("index",(long)shopTableID);
		jsonheaderPacket.Add("FREE",(int)iAvailableFreeCash);
		
		string strPacket = jsonheaderPacket.ToString();
		// No failure handler is passed, so on a failed request the lock stays set until something
		// else clears it.
		WebPacketModule.kInst.SendPacket("Packet_CashShopOrder", strPacket, Recv_Packet_CashShopOrder, null, true);

		// During the shop tutorial, placing the order advances the guide.
		if(tutorial_guide != null ) {
			if(tutorial_guide.tutorialPanelType == TutorialType.Shop) {
				tutorial_guide.NextTutorial();
			}
		}
	}
	
	void Buy_Cancel()
	{
		m_shopTableID = 0;
		m_shopData = null;
	}

	void CashItemProcess(CashShopData shopData)
	{


		// 선물하기를 눌렀을 때
		if(shopData.gift)
		{
			if(friendShipPrefab != null) {
				if(!isFriendLoad) {
					GameObject go = (GameObject)Instantiate(friendShipPrefab);
					go.GetComponent<Dialog_FriendShip>().Setting(SelectScene.Shop, shopData);
				} else {
					DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_FRIEND_LOADING_WAIT, eMessageBox.MSG_TYPE_OK);
				}
			}
		} else {
			NMIAPManager.instance.sendIAPRegist(shopData);
		}
	}

	//ShopListPacket
	//@{
	void Recv_Packet_CashShopOrder( string packet ) {
		// Handled in a coroutine because the package branch waits for the result panel to close.
		StartCoroutine(Recv_Packet_CashShopOrder_Co(packet));
	}

	bool Is_GACHA_LUXURY_NPC_10_TIMES(uint cashTableID) {
		// True for both ten-times luxury ids, the base id and its "_2" variant.
		if( cashTableID == CASH_SHOP_ID_GACHA_LUXURY_NPC_10_TIMES ||
		   cashTableID == CASH_SHOP_ID_GACHA_LUXURY_NPC_10_TIMES_2 ) {
			return true;
		}

		return false;
	}

	private IEnumerator Recv_Packet_CashShopOrder_Co( string packet )
	{
		
		DataLoadingIcon.ShowLoadingIcon(false);
		Debug.Log(packet);
		// The id is captured, then the lock is released at once. The rest of the handling uses the
		// captured id even if a new purchase begins meanwhile.
		int shopTableID = m_shopTableID;
		
		m_shopTableID = 0;
		
		// 뽑기결과 닫기
		if( lotteryResultPanel.gameObject.activeInHierarchy == true )
			lotteryResultPanel.OnClickClose();
		
		if( lotteryResultListPanel.gameObject.activeInHierarchy == true )
			lotteryResultListPanel.OnClickClose();
		
		// 재화 사용량 계산을 위해 이전 수치 저장
		int old_Juwel = RecvGlobalValue.g_kRecvUserData.iJuwel;
		int old_iGold = RecvGlobalValue.g_kRecvUserData.iGold;
		int old_FriendP = RecvGlobalValue.g_kRecvUserData.iFriendPoint;
		int old_SCoin = RecvGlobalValue.g_kRecvUserData.iSpecialCoin;
		JSONObject jsonObject = JSONObject.Parse(packet);
		
		// null이 올 수 가 있음
		if( jsonObject == null )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			yield break;
		}
		
		int iResult = (int)jsonObject.GetNumber ("result");
		
		//성공
		if( iResult == 1 )
		{		
			JSONArray gachaArray = jsonObject.GetArray("gachaList");
			
			// 뽑기 결과		
			RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonObject.GetNumber("gold");
			RecvGlobalValue.g_kRecvUserData.iJuwel = (int)jsonObject.GetNumber("juwel");		// 유료 캐시
			RecvGlobalValue.g_kRecvUserData.iFriendPoint = (int)jsonObject.GetNumber("heart");	// 무료 캐시
			RecvGlobalValue.g_kRecvUserData.iSpecialCoin = (int)jsonObject.GetNumber("special_coin");
			RecvGlobalValue.g_PVPInfo[(int)PVPInfo.Life] = (int)jsonObject.GetNumber("pvp_life");	// pvp 생명
			RecvGlobalValue.g_kRecvUserData.iSpecialPoint = (int)jsonObject.GetNumber("s_point");	// 특별마일리지
			RecvGlobalValue.g_kRecvUserData.iLifeCount = (int)jsonObject.GetNumber("lifecount");	// 생명

			
			
			// m_shopData is reloaded from the captured id, because a cancel or another click may
			// have changed it since the order was sent.
			if(GameFramework.Instance._CashShopTable.GetData((uint)shopTableID, out m_shopData) == false)
			{
				
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
				yield break;
			}
			
			if ( gachaArray != null && gachaArray.Length > 0 )
			{
				// 아운으로 할인 받은 파이를 계산하기 위해 할인 처리전 가격을 보관합니다.
				int discount_price = 0;
				int discount_pplPrice = 0;
				int discount_tableID = 0;

				// 1회 뽑기
				// NPC 뽑기
				uint cashTableID = m_shopData.id;
				uint cashTableIDForPPL = 0;
				switch (cashTableID) {
				case CASH_SHOP_ID_GACHA_LUXURY_NPC:
					cashTableID = CASH_SHOP_ID_GACHA_LUXURY_NPC_2;
					break;
				case CASH_SHOP_ID_GACHA_LUXURY_NPC_10_TIMES:
					cashTableID = CASH_SHOP_ID_GACHA_LUXURY_NPC_10_TIMES_2;
					cashTableIDForPPL = CASH_SHOP_ID_GACHA_LUXURY_NPC_2;
					break;
				default:
					break;
				}

				CashShopData m_cashShopData;
				if( GameFramework.Instance._CashShopTable.GetData(cashTableID, out m_cashShopData) == false )
				{
					discount_price = m_shopData.juwel;
					discount_tableID = (int)m_shopData.id;
				}
				else
				{
					discount_price = m_cashShopData.juwel;
					discount_tableID = (int)m_cashShopData.id;
				}

				CashShopData m_pplCashShopData;
				if( cashTableIDForPPL != 0 && GameFramework.Instance._CashShopTable.GetData(cashTableIDForPPL, out m_pplCashShopData) == true )
				{
					discount_pplPrice = m_pplCashShopData.juwel;
				}

				// More than one entry goes to the list panel, and a single entry goes to the
				// single-result panel with its effect.
				if( gachaArray.Length > 1 )
				{
					//10회 뽑기
					foreach (JSONValue kJsonValue in gachaArray)
					{
						JSONObject kJsonGacha = kJsonValue.Obj;
						
						// npcresult 0 is a granted NPC. Code 4 means a full inventory, and any
						// other code is an unknown error. Either failure ends the coroutine after
						// the NPCs already added, so the top menu refresh and the refresh flag at
						// the end are skipped.
						int iNpcResult = (int)kJsonGacha.GetNumber("npcresult") ;
						
						if( iNpcResult == 0 )
						{
							RecvNpcData recvNpcData = new RecvNpcData();
							recvNpcData.iSeq = (long)kJsonGacha.GetNumber("seq"); 
							recvNpcData.iResID = (int)kJsonGacha.GetNumber("npcid");
							recvNpcData.iLevel = (int)kJsonGacha.GetNumber("npclevel");
							
							int iAddGold = 0;
							if(kJsonGacha.ContainsKey("addgold"))
								iAddGold = (int)kJsonGacha.GetNumber("addgold");
							
							// Fresh gacha NPCs start with class 0, no exp, max level 30 and not
							// flagged as new.
							recvNpcData.iEquipClass = 0;
							recvNpcData.iEXP = 0;
							recvNpcData.iMaxLevel = 30;
							recvNpcData.bIsNew = false;
							
							lotteryResultListPanel.AddLotteryResult(recvNpcData,iAddGold);

							// For the ten-times ids the logged juwel spend is 0. Every pull in the
							// batch logs the same total currency deltas.
							if(Is_GACHA_LUXURY_NPC_10_TIMES(cashTableID)) {
								ServiceManager.kInst.MarbleLog_NpcLottery 
								(recvNpcData,
								 0,
								 old_iGold - RecvGlobalValue.g_kRecvUserData.iGold, 
								 old_FriendP - RecvGlobalValue.g_kRecvUserData.iFriendPoint,
								 old_SCoin - RecvGlobalValue.g_kRecvUserData.iSpecialCoin,
								 m_cashShopData.itemTableID);
							} else {
								ServiceManager.kInst.MarbleLog_NpcLottery 
								(recvNpcData,
								 old_Juwel - RecvGlobalValue.g_kRecvUserData.iJuwel,
								 old_iGold - RecvGlobalValue.g_kRecvUserData.iGold, 
								 old_FriendP - RecvGlobalValue.g_kRecvUserData.iFriendPoint,
								 old_SCoin - RecvGlobalValue.g_kRecvUserData.iSpecialCoin,
								 m_cashShopData.itemTableID);
							}
							
							RecvGlobalValue.AddRecvNpc(recvNpcData);
							
							SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;

							NPCData npcTableData;
							if( GameFramework.Instance._NPCTable.GetDataFromTableID(recvNpcData.iResID, out npcTableData) == true )
							{
								GlobalData DbData;
								if( GameFramework.Instance._GlobalTable.GetData( GlobalContentsDefine.GLOBAL_WarnningNpcGrade, out DbData ) == true )
								{
									// NPCs at or above the global warning grade are announced in
									// the all-chat channel.
									if( npcTableData.iGrade >= DbData.ValueInt )
									{
										// 코드: 전체채팅창알림_레벨에서 모두 전달됨 
										TcpPacketSend.kInst.Send_ALL_CHATTING_REQ( NameStringTable.GetNameString( npcTableData.iNameCode ), 
										                                          1, 
										                                          (short)npcTableData.iGrade, 
										                                          2.0f, 
										                                          recvNpcData.iResID,
										                                          (short)recvNpcData.iLevel );
									}
								}


								int iGrade = npcTableData.iGrade;
								PropertyType ePropertyType = PropertyType.Max;

								NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData( npcTableData.iUnique );

								if( uniqueData != null )
								{
									ePropertyType = uniqueData.ePropertyType;
								}
								
								// Feeds the game-event actions with the ordered id, then the NPC's
								// grade and property. The property is PropertyType.Max when the
								// NPC has no unique data.
								ActionManager.kInst.Play (eGameEventAction.Action_Gacha, (int)shopTableID, 0, 0, 0);
								ActionManager.kInst.Play (eGameEventAction.Action_GetTroop, iGrade, (int)ePropertyType, 0, 0);
							}
						}
						else
						{
							if( iNpcResult == 4 ) //인벤토리 꽉참
							{
								DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12);
								yield break;
							}
							
							DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
							
							yield break;
						}
					}

					lotteryResultListPanel.ShowPanel(this,discount_price,discount_pplPrice,discount_tableID);
				}
				else
				{
					// 뽑기 결과창
					lotteryResultPanel.cashTableID = discount_tableID;
					// The single panel gets the retry id and price computed above, and is marked
					// free when this order was a free pull.
					lotteryResultPanel.RetryCost = discount_price;
					lotteryResultPanel.isFree = gachaType == GachaType.Free ? true : false;
					foreach (JSONValue kJsonValue in gachaArray)
					{
						// 뽑기 결과
						JSONObject kJsonGacha = kJsonValue.Obj;
						
						int iNpcResult = (int)kJsonGacha.GetNumber("npcresult") ;
						
						if( iNpcResult == 0 )
						{
							RecvNpcData recvNpcData = new RecvNpcData();
							recvNpcData.iSeq = (long)kJsonGacha.GetNumber("seq"); 
							recvNpcData.iResID = (int)kJsonGacha.GetNumber("npcid");
							recvNpcData.iLevel = (int)kJsonGacha.GetNumber("npclevel");
							
							int iAddGold = 0;
							if(kJsonGacha.ContainsKey("addgold"))
								iAddGold = (int)kJsonGacha.GetNumber("addgold");
							
							recvNpcData.iEquipClass = 0;
							recvNpcData.iEXP = 0;
							recvNpcData.iMaxLevel = 30;
							recvNpcData.bIsNew = false;
							
							ServiceManager.kInst.MarbleLog_NpcLottery 
								(recvNpcData,
								 old_Juwel - RecvGlobalValue.g_kRecvUserData.iJuwel,
								 old_iGold - RecvGlobalValue.g_kRecvUserData.iGold, 
								 old_FriendP - RecvGlobalValue.g_kRecvUserData.iFriendPoint,
								 old_SCoin - RecvGlobalValue.g_kRecvUserData.iSpecialCoin,
								 m_cashShopData.itemTableID);

							// The gold and friend-point gachas use effect type 0. The luxury row
							// and all others use 2.
							switch((uint)shopTableID) {
							case CASH_SHOP_ID_GACHA_GOLD:
							case CASH_SHOP_ID_GACHA_FRIEND_POINT:
								lotteryResultPanel.ShowEffect (recvNpcData, m_shopData.itemTableID,0,this,iAddGold);
								break;
							case CASH_SHOP_ID_GACHA_LUXURY_NPC:
								lotteryResultPanel.ShowEffect (recvNpcData, m_shopData.itemTableID,2,this,iAddGold);
								break;
							default:
								lotteryResultPanel.ShowEffect (recvNpcData, m_shopData.itemTableID,2,this,iAddGold);
								break;
							}


							
							RecvGlobalValue.AddRecvNpc(recvNpcData);
							
							SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;
							
							NPCData npcTableData;
							if( GameFramework.Instance._NPCTable.GetDataFromTableID(recvNpcData.iResID, out npcTableData) == true )
							{
								GlobalData DbData;
								if( GameFramework.Instance._GlobalTable.GetData( GlobalContentsDefine.GLOBAL_WarnningNpcGrade, out DbData ) == true )
								{
									if( npcTableData.iGrade >= DbData.ValueInt )
									{
										// 코드: 전체채팅창알림_레벨에서 모두 전달됨 
										TcpPacketSend.kInst.Send_ALL_CHATTING_REQ( NameStringTable.GetNameString( npcTableData.iNameCode ), 
										                                          1, 
										                                          (short)npcTableData.iGrade, 
										                                          2.0f, 
										                                          recvNpcData.iResID,
										                                          (short)recvNpcData.iLevel );
									}
								}

								int iGrade = npcTableData.iGrade;
								PropertyType ePropertyType = PropertyType.Max;

								NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData( npcTableData.iUnique );

								if( uniqueData !=null )
								{
									ePropertyType = uniqueData.ePropertyType;
								}
								
								ActionManager.kInst.Play (eGameEventAction.Action_Gacha, (int)shopTableID, 0, 0, 0);
								ActionManager.kInst.Play (eGameEventAction.Action_GetTroop, iGrade, (int)ePropertyType, 0, 0);
							}


						}
						else
						{
							if( iNpcResult == 4 ) //인벤토리 꽉참
							{
								DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12);
								yield break;
							}
							DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
							
							yield break;
						}
					}
				}
			}
			
			// 웹통신에서 결과를 불러옵니다.
			if( gachaType == GachaType.Free && m_dicFreeCash.ContainsKey((int)m_shopData.id) == true )
			{
				// 무료 캐시 시간 반영 해야함
				m_dicFreeCash[(int)m_shopData.id].g_tEndData = GlobalUtils.GetNowTime(false);

				//무료캐시 아이템일 경우
				if(m_shopData.freeItemTableID>0 && m_shopData.friendPoint > 0) // 하트캐쉬는 무료템임 / 보석캐쉬는 유료템인데 무료에 등록됨
				{
					PlayerPrefs.SetString(RecvGlobalValue.g_strUserNickName + "FreeCash_FriendPoint_DataTime", GlobalUtils.GetNowTime(false).AddMinutes(m_shopData.cooltime).ToString() );
				}
				else if(m_shopData.freeItemTableID>0 && m_shopData.juwel > 0) // 보석캐쉬는 유료템인데 무료에 등록됨, 위 하트 캐쉬는 무료가 사용되었을때, 보석은 유료로 구매되었으므로 패스
				{
					PlayerPrefs.SetString(RecvGlobalValue.g_strUserNickName + "FreeCash_GarnetPoint_DataTime", GlobalUtils.GetNowTime(false).AddMinutes(m_shopData.cooltime).ToString() );
				}

				UpdateItemUI(currTab);
			}

			// Id 3 is the luxury gacha. Its ForceOfLight counter is raised locally, which moves
			// Send_Packet_CashShopOrder toward its cut-off.
			if(m_shopData.id == 3) { //force of light and time quota
				uint cashShopID_change = (uint)GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_ForceOfLight_ShopID);
				RecvFreeCash recvFreecash = null;
				if( m_dicFreeCash.TryGetValue( (int)cashShopID_change, out recvFreecash ) == true ) {
					recvFreecash.event_count++;
				}
			}
			
			// 패키지가 아닐때는 바로 아이템을 추가 해준다.
			if(m_shopData.iPackage == 0 || m_shopData.linkIDs.Length == 0 )
			{
				// A row is handled as a single item when it has no package flag or no component
				// list. Otherwise each component id goes through ShopBuySuccess with its messages
				// suppressed.
				ShopBuySuccess((uint)shopTableID, false);
			}
			else
			{
				// 구성상품을 하나씩 아이템을 추가 해준다.
				string[] shopList = m_shopData.linkIDs.Split(';');
				
				foreach( string realShopData in shopList )
				{
					uint iShopTableID = System.Convert.ToUInt32( realShopData );

					ShopBuySuccess(iShopTableID, true);
				}

				// Waits, polling every 0.1 seconds, until the player closes the single result
				// panel, so the package message does not cover it.
				while( lotteryResultPanel.gameObject.activeInHierarchy == true )
				{
					yield return new WaitForSeconds(0.1f);
				}

				//TCE Add Item 형식이면 Mail로 발송되었다는 메시지 창만 보여준다.

				if(shopList.Length > 0)
				{
					uint iShopTableID = System.Convert.ToUInt32( shopList[ 0 ] );

					string itemName = string.Empty;

					// Only the first component decides the final message: the enchant-material
					// notice for the listed materials, otherwise the mail icon and the package
					// success message.
					if(IsEnchantItem(iShopTableID, out itemName))
					{
						string message = itemName + StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_PURCHASE_OK) + StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_PURCHASE_MAIL);
						DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(message), eMessageBox.MSG_TYPE_OK);
					}
					else
					{
						TopMenuPanel.ShowMailNewIcon(true);
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_PACKAGE);
					}
				}
			}
		}
		else
		{
			if( iResult == -1 )
			{
				GameFramework.Instance.ExceptionCall();
				yield break;
			}
			else if(iResult == -100) {
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
				yield break;
			}
			else if( iResult == 4 ) //인벤토리 꽉참
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12);
				yield break;
			}
			else if( iResult == 20 ) //FreeTime 아직 쿨타임 
			{
				// Code 20 means the free pull is still cooling on the server. The clock offset is
				// corrected as in the event response and the tab is rebuilt. Unlike the other
				// errors it does not end the coroutine, so the final top menu refresh below also
				// runs.
				System.DateTime serverTime = System.DateTime.Parse(jsonObject.GetString("current_time"));
				System.DateTime nowTime = GlobalUtils.GetNowTime(false);
				
				// 차이를 계산한다.
				double errorSeconds = (serverTime - nowTime).TotalSeconds - 1;
				RecvGlobalValue.g_tUserLoginTime = RecvGlobalValue.g_tUserLoginTime.AddSeconds(errorSeconds);

				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_FREECASH);
				UpdateItemUI(currTab);
			}
			else if( iResult == 100 ) //돈없음
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_GOLD);
				yield break;
			}
			else if( iResult == 110 ) //보석없음
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_JUWEL);
				yield break;
			}
			else if( iResult == 120 ) //하트없음
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_FRIENDPOINT);
				yield break;
			}
			else if( iResult == 130 ) //특별마일리지 없음
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_NOT_ENOUGH_SPECIAL_COIN);
				yield break;
			}
			else if( iResult == 500 ) // 사용량 초과
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_CANNOT_EXPAND);
				yield break;
			}
			else
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
				yield break;
			}
		}
		
		// The top bar and life timer are refreshed from the new balances. The row is cleared, and
		// character info is flagged stale for the next OnClickBack.
		TopMenuPanel.UpdateUI();
		
		TopMenuPanel.instance.ResetLifeTimer();

		// 구매 성공하면 ShopData를 초기화 해준다.
		m_shopData = null;
		
		RecvGlobalValue.g_bNeedRefreshInfo = true;



		
		// 젬 갱신
		SetCostLabel();
	}

	bool IsEnchantItem(uint iShopID, out string name)
	{
		// Returns true with the accessory's name only when the row's item is one of the fixed
		// material ids below. A missing row or a missing accessory returns false with an empty
		// name.
		CashShopData tempShopData = null;

		if(GameFramework.Instance._CashShopTable.GetData(iShopID, out tempShopData) == false)
		{
			name = string.Empty;
			return false;
		}

		AccessoryData accessoryData;
		
		if( GameFramework.Instance._AccessoryTable.GetData( (uint)tempShopData.itemTableID, out accessoryData ) == false )
		{
			name = string.Empty;
			return false;
		}

		// [네임드 SP] 무기 강화재료, 방어구 강화재료, 악세서리 강화재료
		if(accessoryData.ID == 300070081 || accessoryData.ID == 300070082 || accessoryData.ID == 300070083 || accessoryData.ID == 300070236 || accessoryData.ID == 300070237 || accessoryData.ID == 300070238)
		{
			name = accessoryData.Name;
			return true;
		}

		name = string.Empty;
		return false;
	}

	void ShopBuySuccess(uint iShopID, bool bPackage)
	{
		// Applies one bought row, or one package component, on the client side. Missing table rows
		// show an error and skip both the log and the effects.
		CashShopData tempShopData = null;
		
		if(GameFramework.Instance._CashShopTable.GetData(iShopID, out tempShopData) == false)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			return;
		}
		
		AccessoryData accessoryData;
		
		if( GameFramework.Instance._AccessoryTable.GetData( (uint)tempShopData.itemTableID, out accessoryData ) == false )
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			return;
		}

		// Only the amount matching the use type is filled, and the others are logged as 0.
		int iGold		= 0;
		int iLife		= 0;
		int iPVPPoint	= 0;
		int iSpecialPoint = 0;

		switch( accessoryData.CashUseType )
		{
		case CashUseType.Gold:
			iGold = accessoryData.CashUseValue;
			break;
		case CashUseType.Life:
			iLife = accessoryData.CashUseValue;
			break;
		case CashUseType.PVPPoint:
			iPVPPoint = accessoryData.CashUseValue;
			break;
		case CashUseType.SpecialPoint:
			iSpecialPoint = accessoryData.CashUseValue;
			break;
		}

		ServiceManager.kInst.MarbleLog_CashExchange
			((int)iShopID,
			tempShopData.juwel, 
			tempShopData.iSpecial, 
			tempShopData.friendPoint, 
			iGold, 
			iLife, 
			iPVPPoint, 
			iSpecialPoint);

		// bPackage suppresses the success dialogs and icon animations, so a package shows a single
		// summary message instead.
		switch( accessoryData.CashUseType )
		{
		case CashUseType.Juwel:
			ActionManager.kInst.Play(eGameEventAction.Action_GetGarnet, accessoryData.CashUseValue, 0, 0, 0);
			break;
		case CashUseType.Gold:
			ActionManager.kInst.Play(eGameEventAction.Action_GetGold, accessoryData.CashUseValue, 0, 0, 0);
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_GOLD);
				TopMenuPanel.instance.ShowIconAnimation(PointType.Gold, TopMenuPanel.instance.default_cost_animation_pos, false);
			}
			break;
		case CashUseType.Life:
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_LIFE);
				if(TopMenuPanel.instance != null) {
					TopMenuPanel.instance.ShowIconAnimation(PointType.Life, TopMenuPanel.instance.default_cost_animation_pos, false);
				}
			}
			break;
		case CashUseType.NPC:
			break;
		case CashUseType.PartyCost:
			RecvGlobalValue.GetSelectClassData().iCostExpansion += accessoryData.CashUseValue;
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_PARTYCOST);
			}
			break;
		case CashUseType.ExpandNPC:
			// Clamped to the cap from Start. For example, an expansion of 30, a value of 4 and a
			// cap of 32 store 32.
			RecvGlobalValue.g_kRecvUserData.iNpcExpansion = Mathf.Min(RecvGlobalValue.g_kRecvUserData.iNpcExpansion + accessoryData.CashUseValue, m_iNpcExpandMaxCount);
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_EXPANDNPC);
			}
			break;
		case CashUseType.ExpandItem:
			GlobalData DBData;
			GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Item_Max, out DBData);
			int itemExpanditemMax = System.Convert.ToInt32( DBData.Value );


			// Clamped to the global item cap read here, the same value NoneCashItemProcess checks
			// against.
			RecvGlobalValue.g_kRecvUserData.iItemExpansion = Mathf.Min(RecvGlobalValue.g_kRecvUserData.iItemExpansion + accessoryData.CashUseValue, itemExpanditemMax );
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_EXPANDITEM);
			}
			break;
		case CashUseType.MPPotion:
			break;
		case CashUseType.Present:
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_PRESENT);
			}
			break;
		case CashUseType.SpecialPoint:
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_SPECIALPOINT);
				if(TopMenuPanel.instance != null) {
					TopMenuPanel.instance.ShowIconAnimation(PointType.SpecialPoint, TopMenuPanel.instance.default_cost_animation_pos, false);
				}
			}
			break;
		case CashUseType.PVPPoint:
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_PVPLife);
			}
			break;
		case CashUseType.Period:
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_SHOP_BUY_SECCES_FIXED);
			}
			break;

		case CashUseType.Wing:
			if(!bPackage) {
				DynamicUIManager.ShowMessageBox(string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_SHOP_BUY_SECCESS_WINGITEM), accessoryData.Name));
			}
			break;
		}

		// Any of the slot numbers listed, 0 to 6, counts as gear directly.
		if( accessoryData.SlotNo == 4 || accessoryData.SlotNo == 5 || accessoryData.SlotNo == 6 || accessoryData.SlotNo == 3 || // 무기
			accessoryData.SlotNo == 1 || accessoryData.SlotNo == 2 || // 방어구
			accessoryData.SlotNo == 0 )// 악세서리 
		{
			ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, 1, 0, 0, 0);
		} else if(accessoryData.CashUseType == CashUseType.Item) {
			// An Item type row is resolved to its target table and checked there by slot. Any
			// exception during the lookup is swallowed, so a row that cannot be classified grants
			// no gear action.
			try {
				TableType type = GameFramework.Instance.GetTableType((uint)accessoryData.CashUseValue);
				switch(type) {
				case TableType._Accesory:
					{
						AccessoryData item_accessoryData;
						if( GameFramework.Instance._AccessoryTable.GetData((uint)accessoryData.CashUseValue, out item_accessoryData ) == true ) {
							if( item_accessoryData.SlotNo == 5 || item_accessoryData.SlotNo == 6 || item_accessoryData.SlotNo == 3 || item_accessoryData.SlotNo == 4 )
							{
								ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, 1, 0, 0, 0);
							}
						}
					}
					break;
				case TableType._Armor:
					{
						ArmorData item_armorData;
						if( GameFramework.Instance._ArmorTable.GetData((uint)accessoryData.CashUseValue, out item_armorData ) == true && item_armorData.SlotNo == 0 ) {
								ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, 1, 0, 0, 0);
						}
					}
					break;
				case TableType._Weapon:
					{
						WeaponData item_weaponData;
						if( GameFramework.Instance._WeaponTable.GetData((uint)accessoryData.CashUseValue, out item_weaponData ) == true ) {
							if( item_weaponData.SlotNo == 1 || item_weaponData.SlotNo == 2 )
							{
								ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, 1, 0, 0, 0);
							}
						}
					}
					break;
				default:
					break;
				}
			} catch(System.Exception){
			}
		} else if(accessoryData.CashUseType == CashUseType.Wing ){
			ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, 1, 0, 0, 0);
		}
	}
	//@}
	
	private IEnumerator SetDiscountTimer(){
		// When the fixed discount period item is valid, DiscountValue is set from that item's
		// CashUseValue and the countdown label is updated every second. For example, an expiry of
		// 15:30:20 at 14:10:05 shows 1:20:15. At expiry the discount is zeroed, the current tab is
		// rebuilt at full prices and the group is hidden.
		string format = StringManager.GetUIString(eUIString.UISTRING_SHOP_DISCOUNT_TIMER);
		string message = string.Empty;
		if(RecvGlobalValue.GetValidPeriodItem(300080094))
		{
			Group_Discount.SetActive(true);
			System.DateTime expireTime = System.DateTime.Parse(RecvGlobalValue.g_listRecvPeriodItems[300080094].strEndTime);
			AccessoryData DbData;
			
			if( GameFramework.Instance._AccessoryTable.GetData(300080094, out DbData) == true )
			{
				DiscountValue = DbData.CashUseValue;
				while(true){
					if(expireTime.CompareTo(GlobalUtils.GetNowTime(false)) == 1){
						System.TimeSpan endTime =  expireTime - GlobalUtils.GetNowTime(false);
						message = string.Format(format,DbData.CashUseValue.ToString(),endTime.Hours,endTime.Minutes,endTime.Seconds);
						discountLabel.text = message;
					}
					else{
						DiscountValue = 0;
						OnClickCategory((ShopCategoryType)currTab);
						Group_Discount.SetActive(false);
						break;
					}
					yield return new WaitForSeconds(1.0f);
				}
			}
			else
				Group_Discount.SetActive(false);
		}
		else
			Group_Discount.SetActive(false);

		// 하단 버튼 새로고침
		if( lotteryResultPanel.gameObject.activeInHierarchy == true)
		{
			lotteryResultPanel.SetTwoButton();
		}

		
		if( lotteryResultListPanel.gameObject.activeInHierarchy == true ) 
		{
			lotteryResultListPanel.SetRetryButton();
		}

		
		if( BuyMessageBoxPanel.instance != null )
		{
			BuyMessageBoxPanel.instance.SetButton();
		}
		
		UpdateTabUI((ShopCategoryType)currTab);
		yield return null;
	}

	private IEnumerator ShowLoading()
	{
		// Fades the loading panel by 0.2 per frame. Starting from 1, the loop stops after about
		// six frames, once the value is below zero.
		float m_alpha = Group_Loading.alpha;
		while(m_alpha >= 0.0f){
			m_alpha -= 0.2f;
			Group_Loading.alpha = m_alpha;
			yield return new WaitForEndOfFrame();
		}
	}
	
	//@{
	void OnClickBack()
	{
		// The scene-out flag blocks repeated back presses. Start resets it when the shop opens
		// again.
		if( RecvGlobalValue.g_bIsSceneOut )
			return;
		
		RecvGlobalValue.g_bIsSceneOut = true;
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

		// Stale character info, for example after a purchase, is fetched before leaving.
		if (RecvGlobalValue.g_bNeedRefreshInfo) {
			RecvGlobalValue.g_bNeedRefreshInfo = false;
			
			// 캐릭터 정보 갱신
			CommonWebPacketProcess.kInst.Send_Packet_CharInfo(OnClickBackReal);
		} else {
			OnClickBackReal();
		}
	}
	
	void OnClickBackReal()
	{
		// Releases the static instance. When a guide was spawned, the level reward on the main
		// scene is suppressed. The second NPC inventory tutorial continues in the dungeon list
		// with the stage panel set to open party status, and every other exit returns to the
		// previous scene.
		instance = null;
		
		if( tutorial_guide != null)
		{
			RecvGlobalValue.g_bMainSceneShowLevelReward = false;
			if( tutorial_guide.tutorialPanelType == TutorialType.GetNPCInventory_2 )
			{
				DungeonMapPanel.isArea = true;
				DungeonMapPanel.isReady = true; 
				UIPanel_StageInfo.reservedPanel = PanelType.PartyStatus;

				GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
				return;
			}
		}
		
		GameFramework.Instance.GotoPrevScene();
	}
	//@}

	//@{
	void OnClickGoldBuyConfirmYes()
	{
		// Releases the pending lock, closes any gacha result panel and switches to the Gold tab.
		m_shopTableID = 0;

		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		// 뽑기결과 닫기
		if( lotteryResultPanel.gameObject.activeInHierarchy == true )
			lotteryResultPanel.OnClickClose();
		
		if( lotteryResultListPanel.gameObject.activeInHierarchy == true )
			lotteryResultListPanel.OnClickClose();

		UpdateTabUI(ShopCategoryType.Gold);
	}
	
	void OnClickJuwelBuyConfirmYes()
	{
		// Same as the gold callback, but switches to the Cash tab.
		m_shopTableID = 0;

		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		// 뽑기결과 닫기
		if( lotteryResultPanel.gameObject.activeInHierarchy == true )
			lotteryResultPanel.OnClickClose();
		
		if( lotteryResultListPanel.gameObject.activeInHierarchy == true )
			lotteryResultListPanel.OnClickClose();
		
		UpdateTabUI(ShopCategoryType.Cash);	
	}

	void NotEnoughNPCInvenCallBack()
	{
		// Same steps again, but opens the Etc tab where the inventory expansion items are listed.
		m_shopTableID = 0;
		
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		// 뽑기결과 닫기
		if( lotteryResultPanel.gameObject.activeInHierarchy == true )
			lotteryResultPanel.OnClickClose();
		
		if( lotteryResultListPanel.gameObject.activeInHierarchy == true )
			lotteryResultListPanel.OnClickClose();
		
		UpdateTabUI(ShopCategoryType.Etc);
	}
	//@}



	void OnClickVip()
	{
		//PopupMenu_VIP
		Instantiate(VipMenuPrefab);
	}

	void OnDestroy()
	{
	}

	//@{
	void OnClickCoinHelp()
	{
		// Plays the click sound and shows a help balloon for the special coin.
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		DynamicBallonMsg.ShowBallonBox( eGameMessage.MESSAGE_SPECAIL_COIN_HELP, false );
	}
	
	void OnClickPackage()
	{
		// Opens the PPL prefab when the global flag is set, and otherwise the package smart popup
		// for the configured in-app set.
		if( RecvGlobalValue.g_bShowShopPPL_Button)
		{
			Instantiate(PPLPrefab);
		}
		else
		{
			// 패키지 상점을 보여준다.
			DynamicUIManager.ShowSmartPopup_TitleSet( GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_CashShopInappset1) ,OrderType.LoginPackage7, true);
		}
	}

	public void OnViewPurchaseWarning()
	{
		// Opens the warning panel only when the last UI hit landed on a link inside the warning
		// label.
		if (m_labelWarning != null) {
			var urlInfo = m_labelWarning.GetUrlAtPosition(UICamera.lastHit.point);
			if (!string.IsNullOrEmpty(urlInfo)) {
				if (PurchaseWarningPanel != null) {
					Instantiate(PurchaseWarningPanel);
				}
			}
		}
	}

	void SetLabelString() {
		// Fills the loading, in-app waiting, package, warning and empty-special labels. The
		// objects must already be found, which is why Awake calls this last.
		var label = Group_Loading.transform.Find("Label").GetComponent<UILabel>();
		label.text = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_SHOP_INFO));

		var authorizingBaords = waitInappObject.transform.Find("Label").GetComponent<UILabel>();
		authorizingBaords.text = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_INAPP_AUTHORIZING));

		GameUtil.SetLabelText(lbl_package_text, GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_PACKAGE_SHOP)));
		GameUtil.SetLabelText(m_labelWarning, StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_SMARTPOPUP_WARRING));

		// 특별상점 구매할 수 있는 아이템 없음.
		GameUtil.SetLabelText(Label_Not_SpecialItem, StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_SHOP_SPECIAL_BLANKINFO));
	}
}
