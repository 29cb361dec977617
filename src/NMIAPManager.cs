/*
 * Runs in-app purchases through the IAP SDK and a game server, from creating the IAP object and
 * loading store prices to registering, buying, verifying and consuming items. Control passes
 * through callbacks. sendIAPRegist or sendIAPRegistGift sends a Regist packet, and
 * RecvPacketIAPRegist routes the reply by its "cmd" field to OnRegistFromGameServer, which starts
 * IAP.purchase. onPurchase then sends a Verify packet, whose reply reaches OnVerifyFromGameServer;
 * that method applies the new juwel total and calls consumeItems. Unconsumed purchases found after
 * createIAP take the same verify path with verifyType set to Remain. The saved* fields,
 * purchaseList, verifyType, m_bFixed_Exprie and the static WaitingRegistReponseFromGameServer
 * carry one purchase across these callbacks, and the server-reply handlers reset them when a step
 * fails.
 */
using UnityEngine;
using System;
using NetmarbleS.IAP;
using System.Collections.Generic;
using System.Collections;
using Boomlagoon.JSON;
using LitJson;
using System.Text;

/// <summary>
/// Scene-persistent MonoBehaviour reached through the static instance, because SDK callbacks and
/// other classes call back into it after scene loads.
/// </summary>
public class NMIAPManager : MonoBehaviour
{
	/// <summary>
	/// Assigned by the first Awake that finds it null; later instances leave it unchanged but still
	/// mark their own GameObject to survive scene loads.
	/// </summary>
	public static NMIAPManager instance = null;

	void Awake()
	{
		if( null == instance )
		{
			instance = this;
		}
		DontDestroyOnLoad( this.gameObject );
	}

	/// <summary>
	/// Key that identifies the player in Regist and Verify bodies and in purchaseData. It is the
	/// guest ID when g_bGuestLogin is set, and otherwise the userId from the stored local login
	/// data.
	/// </summary>
	private string PlatformUserKey { 
        get { return RecvGlobalValue.g_bGuestLogin ? RecvGlobalValue.g_strGuestUserID : RecvGlobalValue.g_kKakaoLocalData.userId; } 
    }

	// -------------------------------------------------------------
	//
	// IAP 사용 준비
	//
	// -------------------------------------------------------------
	public IAPConfig config = new IAPConfig();

	/// <summary>
	/// Refreshes the store type, empties purchaseList and asks the SDK to create the IAP object.
	/// This runs only on Android and iPhone; on any other platform nothing is created and bCreated
	/// stays false. inSceneShop picks the callback: true makes a successful create look for
	/// unconsumed purchases, while false only marks creation.
	/// </summary>
	public void createIAP( bool inSceneShop = true ) // 구매를 하기 위해 IAP 객체를 생성해 두는 함수
	{
		// Init must run before IAP.createIAP reads config.StoreType_, which stays StoreType.None
		// until then.
		config.Init();
		// Purchases left from an earlier session are dropped here; the remain-transaction path
		// rebuilds the list if any are still unconsumed.
		purchaseList.Clear();

        // 일단 안드 / 아이폰 만 지원한다.
        if (UnityEngine.Application.platform == RuntimePlatform.Android || UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Whether the dev zone is active is passed on as the SDK's debuggable flag.
            bool isDebuggable = NMSDKPlugin.instance.IsDevZone();
            MGDebug.Log(eLogType.System, "createIAP StoreType_ : " + config.StoreType_ + ", IsDebuggable : " + isDebuggable + ", inSceneShop : " + inSceneShop);
            if (inSceneShop == true)
            {
                IAP.createIAP(config.StoreType_, isDebuggable, new OnCreateIAPDelegate(onCreateIAP));
            }
            else
            {
                IAP.createIAP(config.StoreType_, isDebuggable, new OnCreateIAPDelegate(onCreateIAPNotCallRemain));
            }
        }
	}

	/// <summary>
	/// Create callback used from the shop scene. Success sets bCreated and queries unconsumed
	/// transactions straight away, so stuck purchases are offered again before new ones.
	/// </summary>
	void onCreateIAP(IAPResult result)
	{
		if (result.isSuccess())
		{
			bCreated = true;
			Call_getRemainTransactions();
		}
        else
        {
            GameFramework.Instance.SDK_Warring("onCreateIAP fail, getResponse : " + result.getResponse() + ", message : " + result.getMessage());
        }
	}

	/// <summary>
	/// Public so other code can look for unconsumed store transactions again; the result arrives in
	/// onGetRemainTransactions.
	/// </summary>
	public void Call_getRemainTransactions()
	{
		IAP.getRemainTransactions(new OnGetRemainTransactionsDeleate(onGetRemainTransactions));
	}

	/// <summary>
	/// Create callback used by co_createIAPNotCallRemain. It sets bCreated without querying
	/// remaining transactions, so a purchase started outside the shop can go ahead right away.
	/// </summary>
	void onCreateIAPNotCallRemain( IAPResult result)
	{
        if (result.isSuccess())
        {
			bCreated = true;
            GameFramework.Instance.SDK_Warring("onCreateIAPNotCallRemain success"); 
        }
        else
        {
            GameFramework.Instance.SDK_Warring("onCreateIAPNotCallRemain fail, getResponse : " + result.getResponse() + ", message : " + result.getMessage());
        }
	}







    
	// -------------------------------------------------------------
	//
	// SKU 리스트 읽기(마켓에 붙는 제품 가격 정보)
	//
	// -------------------------------------------------------------
    Dictionary<string, IAPSku> skuList_ = new Dictionary<string, IAPSku>();

	/// <summary>
	/// Returns the cached SKU for itemId, or null if the id is unknown or OnSkuList has not filled
	/// the cache yet.
	/// </summary>
	public IAPSku GetIAPSku( string itemId )	// itemId 에 해당하는 Sku 찾아서 params 에 전달.
	{
		IAPSku SkuInfo = null;
        if (skuList_.TryGetValue(itemId, out SkuInfo))
        {
            return SkuInfo;
        }
        return null;
	}

	/// <summary>
	/// Asks the SDK for store product data for the current store type and SDK game code. The result
	/// fills skuList_ only later, in OnSkuList.
	/// </summary>
	public void GetSkuList()	// 제품 정보 알아옴.
	{
		// Init runs again so the SkuData request carries the current store type even if createIAP
		// was never called.
		config.Init();
		MGDebug.Log(eLogType.CashIAP, "call GetSkuList : config.StoreType_ : " + config.StoreType_.ToString() + ", GetSDKGameCode : " + NMSDKPlugin.instance.GetSDKGameCode());
		IAP.skuList( new SkuData( config.StoreType_.ToString(), NMSDKPlugin.instance.GetSDKGameCode() ), new OnSkuDelegate(OnSkuList));
	}

	/// <summary>
	/// Clears the cache before checking the result. A failed or null response therefore leaves
	/// skuList_ empty instead of holding stale prices.
	/// </summary>
	private void OnSkuList( IAPResult result, List<IAPSku> skulist )	// 제품 정보 알아오기 처리.
	{
        skuList_.Clear();
        MGDebug.Log(eLogType.CashIAP, "OnSkuList : getResponse : " + result.getResponse());
        MGDebug.Log(eLogType.CashIAP, "OnSkuList : getMessage : " + result.getMessage());

        if (result.isSuccess())
        {
			if( null != skulist )
			{
				for( int index = 0; index < skulist.Count; ++index )
				{
                    MGDebug.Log(eLogType.CashIAP, skulist[index].ToString());
					// NSDK 8.2.1 버전  스토어 타입이 마블스토어일때 itemId 같은 것이 여러개 와서 할당이 되어 염.
                    // 중복이 있으면 이전 값을 덮어씀.
					skuList_[skulist[index].getItemId()] = new IAPSku(skulist[index]);
				}
			}
			else
			{
				MGDebug.LogWarning(eLogType.CashIAP, "OnSkuList  skulist is null");
			}
        }
        else
        {
            MGDebug.LogWarning(eLogType.CashIAP, "OnSkuList  isSuccess false");
        }
    }





	// -------------------------------------------------------------
	//
	// IAP 구매 진행하기.
	//
	// -------------------------------------------------------------
	private PurchaseData purchaseData = new PurchaseData();
	/// <summary>
	/// Store purchases waiting for the server's verify reply. onPurchase and
	/// process_onGetRemainTransactions add to it, consumeItems and log_CashCharge read it, and
	/// OnVerifyFromGameServer clears it on error or after consuming.
	/// </summary>
	private List<Purchase> purchaseList = new List<Purchase>();

	/// <summary>
	/// Set when the SDK asks for a guest re-login during initialize. Other code reads it through
	/// IsContinuePurchase, calls ContinuePurchase after reconnecting, and clears it with
	/// ResetContinuePurchase.
	/// </summary>
	private bool bIsContinuePurchase = false;

	/// <summary>
	/// Alternate start of a purchase: SDK initialize with the application ID from purchaseData,
	/// then purchase in onInitialize. purchaseData must already be filled, because both calls read
	/// it.
	/// </summary>
	private void initialize() // 초기화 작업
	{
		IAP.initialize(purchaseData.getApplicationId(), new OnInitializeDelegate(onInitialize));
	}

	/// <summary>
	/// On success it starts the store purchase with the JSON and transaction ID already held in
	/// purchaseData, and the result goes to onPurchase. On failure it logs the failure. The
	/// combined NO_SUPPORTED_API + MARKET_ERROR code is the only failure that gets special
	/// handling; any other failure just returns after the log.
	/// </summary>
	void onInitialize(IAPResult result)
	{
		if (result.isSuccess())
		{
			IAP.purchase(purchaseData.toJSONString(), purchaseData.getTransactionId(), new OnPurchaseDelegate(onPurchase));
			return;
		}

		GameFramework.Instance.SDK_Warring("onInitialize fail, transactionId : " + purchaseData.getTransactionId() + ", getResponse : " + result.getResponse() + ", getMessage : " + result.getMessage() + ", purchaseInfo : " + purchaseData.toJSONString());

		if (result.getResponse() == ResultCode.NO_SUPPORTED_API + ResultCode.MARKET_ERROR)
		{
			/// <b>6105 : GP 구매화면을 보여주기 위해서는 Activity Context 파라미터로 필요</b>
			/// <p>
			/// 현재 게임에서는 Activity Context를 파라미터 없이 호출해서 발생하는 에러입니다.<br/>
			/// Unity3D를 사용할 경우, onInitialize호출 후 해당 에러가 발생하면,<br/>
			/// NSDK의 connectGuest() 함수를 통해 로그인하도록 되어있으니, onInitialize에서 실패해서 나오는 에러에 대해 처리해 주어야 합니다.<br/>
			/// <br/>
			/// <p>
			/// > 대응방안<br/>
			/// 6105 에러코드가 들어오면, 게스트 계정으로 로그인을 다시 해주면 됩니다.<br/>
			/// IAPResult::getResponse() 의 결과값이 6105 이면 아래 코드와 같이 진행해 주세요.<br/>

			WaitingRegistReponseFromGameServer = false;

            // Tells the code that runs after reconnection that ContinuePurchase should be called
            // to retry initialize.
            bIsContinuePurchase = true;

			// Reconnects the account; per the comment above, a guest login clears this error.
			NMSDKPlugin.instance.ConnectionAccount( true );

			return;
		}
	}

    public void ResetContinuePurchase()
    {
        bIsContinuePurchase = false;
    }

    public bool IsContinuePurchase()
    {
        return bIsContinuePurchase;
    }

    /// <summary>
    /// Re-enters the initialize path with the purchaseData still held from the interrupted attempt.
    /// </summary>
    public void ContinuePurchase()
    {
        initialize();
    }

	/// <summary>
	/// Static single-purchase lock. Registration sets it true, and OnRegistFromGameServer,
	/// OnVerifyFromGameServer and onInitialize set it back to false. While it is true, both
	/// register coroutines return without sending anything.
	/// </summary>
	public static bool WaitingRegistReponseFromGameServer = false;
	/// <summary>
	/// Store purchase callback. On success the purchase is wrapped in a one-element JSON array and
	/// sent for server verification. On failure a pending revival is cancelled and the beginner
	/// flow goes on before the failure is logged.
	/// </summary>
	void onPurchase(IAPResult result, Purchase purchase)
	{
		if (result.isSuccess() && purchase != null)
		{
			// The purchase is recorded before verification because consumeItems and log_CashCharge
			// later read purchaseList to know what to consume and log.
			purchaseList.Add( purchase );
			// Marks this as a fresh purchase, so ConsumeData later receives true for the purchase
			// flag.
			verifyType = VerifyType.Purchase;

			// The LitJson writer adds array brackets around the purchase's own JSON, because
			// sendIAPVerify parses its argument as a JSON array.
			StringBuilder StringBuilderData = new StringBuilder();
			JsonWriter writer = new JsonWriter( StringBuilderData );
			writer.WriteArrayStart();
			purchase.toJSONWriter( ref writer );
			writer.WriteArrayEnd();

			sendIAPVerify( purchase.getTransactionId(), StringBuilderData.ToString() );
			return;
		}

        // A failed purchase cancels the kept revival so the dungeon flow is not left waiting;
        // CheckBeginnerNextFunc is only called when a GameManager exists.
        if (GameUtil.g_bRevivalKeep)
        {
            GameUtil.g_bRevivalKeep = false;
            if (GameManager.instance)
            {
                GameManager.instance.CheckBeginnerNextFunc();
            }
        }

		GameFramework.Instance.SDK_Warring(string.Format("onPurchase Fail, getResponse : {0}, getMessage : {1}, purchase : {2}", result.getResponse(), result.getMessage(), purchase != null ? purchase.toJSONString() : "null"));
	}


	// -------------------------------------------------------------
	//
	// 미소모 항목 별도 처리
	//
	// -------------------------------------------------------------

	private RemainData remainData;


	/// <summary>
	/// Handles the unconsumed-transaction query. If any purchases are found, they are stored in
	/// remainData and the player is shown an OK box whose callback starts re-verification. An
	/// empty, null or failed result is only logged.
	/// </summary>
	void onGetRemainTransactions(IAPResult result, List<Purchase> purchases)
	{
		if( result.isSuccess() )
		{
			if( null != purchases && purchases.Count > 0 )
			{	
                // Kept in a field because the message box callback runs later and takes no
                // arguments.
                remainData = new RemainData(purchases);
				DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_IAP_PROCESS_REMAIN_PURCHASE_ITEM, eMessageBox.MSG_TYPE_OK, process_onGetRemainTransactions, null );
			}
			else
			{
				GameFramework.Instance.SDK_Warring( "SDK There is no undelivered item." );
			}
		}
		else
		{
			GameFramework.Instance.SDK_Warring( "SDK Failed to search the undelivered item." );
		}
	}


    /// <summary>
    /// Sends one Verify packet per remaining purchase, each with a one-element JSON array built
    /// like the one in onPurchase. Every purchase is added to purchaseList first, so the verify
    /// handler can consume it.
    /// </summary>
    void process_onGetRemainTransactions()
    {
		// Set before any packet is sent so the verify handler treats the replies as recovered
		// purchases. In that case the error paths also consume the items.
		verifyType = VerifyType.Remain;

        List<Purchase> p = remainData.getRemainData();
        for(int index = 0; index < p.Count; ++index)
        {
            purchaseList.Add(p[index]);

			StringBuilder StringBuilderData = new StringBuilder();
			JsonWriter writer = new JsonWriter( StringBuilderData );
			writer.WriteArrayStart();
			p[ index ].toJSONWriter( ref writer );
			writer.WriteArrayEnd();

			sendIAPVerify( p[ index ].getTransactionId(), StringBuilderData.ToString() );
        }
    }




	// -------------------------------------------------------------
	//
	// 아이템 소모
	//
	// -------------------------------------------------------------
    private void consumeItems(string serverResponse)
    {
        // ConsumeData receives the pending purchases, whether they came from a fresh purchase, and
        // the raw server reply. IAP.consumeItems is called only when ConsumeData yields at least
        // one item; otherwise the call is skipped and logged.
        ConsumeData consumeData = new ConsumeData(purchaseList, verifyType == VerifyType.Purchase, serverResponse);
        if (consumeData.getConsumeData().Count > 0)
        {
            IAP.consumeItems(consumeData.getConsumeData(), new OnConsumeItemsDelegate(onConsumeItems));
        }
        else
        {
            GameFramework.Instance.SDK_Warring("Don't call IAP.consumeItems  ConsumeData empty");
        }
    }

    /// <summary>
    /// Only logs the consume result; no state is changed on success or failure.
    /// </summary>
    void onConsumeItems(IAPResult result)
    {
        if (result.isSuccess())
            GameFramework.Instance.SDK_Warring("onConsumeItems() Success");
        else
            GameFramework.Instance.SDK_Warring("onConsumeItems() Fail, Response:" + result.getResponse() + ", Message:" + result.getMessage());
    }






	// -------------------------------------------------------------
	//
	// 게임 서버에 알림
	//
	// -------------------------------------------------------------
	enum BuyVerification
	{
		/// <summary>
		/// Values of the "resCode" field in a Verify reply. Only Success lets the purchase be
		/// applied; the listed negative codes show an error box and any other value is only logged.
		/// </summary>
		Success				=	 0,
		EncodeParamLength	=	-6,
		ReceiptVerificationException = -7,
		Parameter			=	-8,
		Initialize			=	-9
	}

	enum ReceiptVerification
	{
		/// <summary>
		/// Values of the "resCode2" field. Only Success is compared in code, and it decides whether
		/// the package or normal-item result is shown.
		/// </summary>
		Success				=	 0,	// G		O		T		N		E
		CompleteVerification	=	 2,	//	X		X		X		X		O
		Error				=	-1,	//	O		O		O		O		O
		VerificationError	=	6,	//	X		O		X		X		X
		AlreadyConsume		=	8,	//	O		O		X		X		X
		EtcError			=	10	//	X		X		X		O		X
	}

	/// <summary>
	/// Values of the "resCode" field in a Regist reply. Each non-success value is mapped to its own
	/// message box in OnRegistFromGameServer.
	/// </summary>
	enum ResponseCodeRegist {
		Success = 0,							// 회원가입 성공	
		NotRegistered = 6,						// 미가입자
		ReceivingGiftsOverLimit = 97,			// 선물받기가 가능한 30일간 금액을 초과한 경우 (선물거부 가능)
		GivingGiftsOverLimit = 98,				// 선물하기가 가능한 30일간 금액을 초과한 경우
		PaymentLimitExceeded = 99,				// 결제 가능 한도 금액 초과
		DBProcess = -1,							// DB처리시 에러발생
		Parameter = -8,							// 파라메터로 넘어오는 값이 null 값 또는 길이가 초과한 경우
		Initialize = -9,						// 초기화되지 않은 상태 (서버 공통 코드)
		NewConnection = -100,					// NewConnection -> CloseConnection
	}

	enum PacketType {
		/// <summary>
		/// Written as "cmd" by Fill_PacketBody and read back from the reply by RecvPacketIAPRegist.
		/// Both packet kinds therefore share one response handler.
		/// </summary>
		Regist	= 0, // NMIAPManager에서 COMMAND값에 사용됨
		Verify	= 1, // NMIAPManager에서 COMMAND값에 사용됨
	}

    /// <summary>
    /// Gift recipient key. When it is non-empty and push is on, the verify handler sends the
    /// recipient a push notification.
    /// </summary>
    private string savedPlatformFriendUserKey = string.Empty;
    /// <summary>
    /// Gift recipient name. When it is non-empty, the verify handler shows the gift-sent message.
    /// </summary>
    private string savedUserNickName = string.Empty;

	/// <summary>
	/// Friend sequence sent as FRIENDSEQ; 0 for a purchase for oneself.
	/// </summary>
	private long									savedFriendUserSeq = 0;
	/// <summary>
	/// Shop ID sent as shopid in both Regist and Verify bodies, so it must stay set until the
	/// verify reply arrives.
	/// </summary>
	private uint									savedShopId = 0;

    private bool   savedUserReceviePush = false;

	/// <summary>
	/// Whether the current verify round came from onPurchase (Purchase) or from recovered
	/// transactions (Remain). It is one shared field, so it holds whichever path set it last.
	/// </summary>
	private VerifyType								verifyType;
	/// <summary>
	/// Shop row of the purchase in progress. It supplies names for gift messages, link IDs for the
	/// monthly message and price and ID for charge logging. It is nulled after verify or on
	/// failure.
	/// </summary>
	private CashShopData							savedCashShopData = null;
	/// <summary>
	/// Set when the shop ID matches the flat-rate global value. It switches JuwelBuyMessage to the
	/// monthly text and makes check_ExpireItem extend the expiry date.
	/// </summary>
	private bool                                    m_bFixed_Exprie = false;

    /// <summary>
    /// Single response handler for both packet kinds. The reply's "cmd" number is cast to
    /// PacketType to pick the handler. A reply that fails to parse, or a cmd other than 0 or 1, is
    /// ignored.
    /// </summary>
    private void RecvPacketIAPRegist(string packet)
	{
        Debug.Log(packet);
		JSONObject jsonPacket = JSONObject.Parse( packet );

		if (jsonPacket == null)
			return;

		PacketType packetType = (PacketType)(int)jsonPacket.GetNumber( "cmd" );
        GameFramework.Instance.SDK_Warring("RecvPacketIAPRegist() packetType : " + packetType);

		switch( packetType ) {
		case PacketType.Regist:
			OnRegistFromGameServer( jsonPacket );
			break;
		case PacketType.Verify:
			OnVerifyFromGameServer( jsonPacket );
			break;
		}
	}

    /// <summary>
    /// Adds the fields shared by Regist and Verify bodies: user key, sequence, DB, session, friend
    /// sequence, shop ID and cmd. The shop ID is widened to long for the JSON number.
    /// </summary>
    private void Fill_PacketBody(ref JSONObject kBody, PacketType packetType)
    {
        kBody.Add("USERKEY", PlatformUserKey);
        kBody.Add("USERSEQ", RecvGlobalValue.g_kRecvUserData.iSeq);
        kBody.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        kBody.Add("SESSION", RecvGlobalValue.g_iSessionID);
        kBody.Add("FRIENDSEQ", savedFriendUserSeq);
        kBody.Add("shopid", (long)savedShopId);
        kBody.Add("cmd", (int)packetType);
    }

    /// <summary>
    /// Creates the IAP object without the remaining-transaction query, then polls bCreated once per
    /// frame. It gives up after 20 seconds of accumulated Time.deltaTime, which is about 1200
    /// frames at 60 fps. The caller checks bCreated again to see whether it timed out.
    /// </summary>
    private IEnumerator co_createIAPNotCallRemain()
    {
        GameFramework.Instance.SDK_Warring("co_sendIAPRegist : bCreated : " + bCreated + " call NMIAPManager.instance.createIAP(false)");
        NMIAPManager.instance.createIAP(false);

        float waitCount = 0.0f;
        while(!bCreated)
        {
            yield return null;
            waitCount += Time.deltaTime;
            
            if (waitCount >= 20.0f)
            {
                GameFramework.Instance.SDK_Warring("co_sendIAPRegist : call NMIAPManager.instance.createIAP(false) is fail");
                yield break;
            }
        }
    }

    /// <summary>
    /// Starts registration of a purchase for the player; it runs as a coroutine because it may
    /// first wait for IAP creation.
    /// </summary>
    public void sendIAPRegist(CashShopData shopData)
    {
        StartCoroutine(co_sendIAPRegist(shopData));
    }

    /// <summary>
    /// Step order matters. The IAP object must exist, purchases must be enabled, and no
    /// registration may be pending. Only then are the gift fields cleared, the shop remembered and
    /// the lock set before the Regist packet goes out.
    /// </summary>
    private IEnumerator co_sendIAPRegist(CashShopData shopData)
    {
        if (!bCreated)
        {
            yield return StartCoroutine(co_createIAPNotCallRemain());
            if (!bCreated)
            {
                yield break;
            }
        }

        // IAP 동작 불가능한 상태인 경우
        if (LocalVersion.g_bIAPEnable == false)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_IAP_DISABLE, null, null);
            yield break;
        }

        // 가입 신청 중이라면.
        if (WaitingRegistReponseFromGameServer)
            yield break;

        // Gift fields are cleared so leftovers from an earlier gift purchase cannot trigger a push
        // or gift message for this one.
        savedFriendUserSeq = 0;
        savedPlatformFriendUserKey = string.Empty;
        savedUserNickName = string.Empty;
        savedUserReceviePush = false;

        savedShopId = shopData.id;
        // The lock is set before sending, so a second tap while the reply is pending stops at the
        // check above.
        WaitingRegistReponseFromGameServer = true;
        savedCashShopData = shopData; // 최초 진입 했을 때만 설정.

        int iFlatRateShopID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID);
        //월정액 결제는 결제 진행 과정이 다르다.
        if (shopData.id == iFlatRateShopID)
        {
            // The flag is only ever set here; the verify handler or a failed registration clears
            // it.
            m_bFixed_Exprie = true;
        }

        JSONObject jsonBody = new JSONObject();
        Fill_PacketBody(ref jsonBody, PacketType.Regist);

        string Body = jsonBody.ToString();
        GameFramework.Instance.SDK_Warring("sendIAPRegist : body : " + Body);

        // 서버에 알림.
        // 등록 확인
        WebPacketModule.kInst.SendPacket_NoEncoding("Packet_IAP", Body, RecvPacketIAPRegist);
    }

	/// <summary>
	/// Gift version of sendIAPRegist. The recipient data is stored in the saved* fields and read
	/// back when the verify reply arrives.
	/// </summary>
	public void sendIAPRegistGift(CashShopData shopData, long savedFriendUserSeq, string savedPlatformFriendUserKey, string userNickName, bool userReceviePush)
	{
        StartCoroutine(co_sendIAPRegistGift(shopData, savedFriendUserSeq, savedPlatformFriendUserKey, userNickName, userReceviePush));
    }

    /// <summary>
    /// Same sequence as co_sendIAPRegist, except that the recipient sequence, key, nickname and
    /// push flag are stored in place of being cleared.
    /// </summary>
    private IEnumerator co_sendIAPRegistGift(CashShopData shopData, long savedFriendUserSeq, string savedPlatformFriendUserKey, string userNickName, bool userReceviePush)
    {
        if (!bCreated)
        {
            yield return StartCoroutine(co_createIAPNotCallRemain());
            if (!bCreated)
            {
                yield break;
            }
        }

        // IAP 동작 불가능한 상태인 경우
        if (LocalVersion.g_bIAPEnable == false)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_IAP_DISABLE, null, null);
            yield break; 
        }

        // 가입 신청 중이라면.
        if (WaitingRegistReponseFromGameServer)
            yield break; 

        // Parameter names shadow the fields, so this. is needed to write the fields.
        this.savedFriendUserSeq = savedFriendUserSeq;
        this.savedPlatformFriendUserKey = savedPlatformFriendUserKey;
        this.savedUserNickName = userNickName;

        this.savedUserReceviePush = userReceviePush;

        savedShopId = shopData.id;
        WaitingRegistReponseFromGameServer = true;
        savedCashShopData = shopData; // 최초 진입 했을 때만 설정.

        int iFlatRateShopID = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_CASH_SHOP_FLAT_RATE_ID);
        //월정액 결제는 결제 진행 과정이 다르다.
        if (shopData.id == iFlatRateShopID)
        {
            m_bFixed_Exprie = true;
        }


        JSONObject jsonBody = new JSONObject();

        Fill_PacketBody(ref jsonBody, PacketType.Regist);

        string Body = jsonBody.ToString();

        GameFramework.Instance.SDK_Warring("sendIAPRegistGift : body : " + Body);

        // 서버에 알림.
        // 등록 확인
        WebPacketModule.kInst.SendPacket_NoEncoding("Packet_IAP", Body, RecvPacketIAPRegist);
    }

	/// <summary>
	/// Sends the purchases JSON array for server verification with the shared body fields, cmd
	/// Verify and the transaction ID as a string. The reply goes to RecvPacketIAPRegist, which
	/// routes it to OnVerifyFromGameServer by cmd.
	/// </summary>
	public void sendIAPVerify( long transactionId, string purchases)
	{
        // IAP 동작 불가능한 상태인 경우
        if (LocalVersion.g_bIAPEnable == false)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_IAP_DISABLE, null, null);
            return;
        }

        JSONObject jsonBody = new JSONObject();

        Fill_PacketBody(ref jsonBody, PacketType.Verify);

        // Parsed back into a JSONArray so it is embedded as nested JSON, not as a quoted string.
        JSONArray jsonArray = JSONArray.Parse(purchases);

		jsonBody.Add( "purchases", jsonArray );
		jsonBody.Add( "transactionIds", transactionId.ToString() );

		string Body = jsonBody.ToString();
		GameFramework.Instance.SDK_Warring("sendIAPVerify type : " + verifyType.ToString() + ", body : " + Body);

		// 서버에 알림.
		// 결제내역 확인
        WebPacketModule.kInst.SendPacket_NoEncoding("Packet_IAP", Body, RecvPacketIAPRegist);
	}

	/// <summary>
	/// Handles the Regist reply. A "result" of 230 stops the purchase first; otherwise "resCode"
	/// Success fills purchaseData with the user key, the reply's userType, the whole reply and the
	/// country code, and then starts the store purchase. Any other code shows its message, and
	/// every failure resets the saved purchase state and releases the lock.
	/// </summary>
	private void OnRegistFromGameServer( JSONObject jsonObject )
	{
		// Cleared first so a rejected registration cannot leave the previous purchase's data for
		// initialize or ContinuePurchase.
		purchaseData.clear();

		bool bSuccess = true;
		if( jsonObject.ContainsKey( "result" ) ) // 결과값 첨가(230: 선물거부, 해당유저 선물으로 받기 금지)
		{
			int result = (int)jsonObject.GetNumber( "result" );

            GameFramework.Instance.SDK_Warring("OnRegistFromGameServer : result : " + result);
			if( 230 == result )
			{
				DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_SHOP_MONTHLYRUBY_PURCHASE_WARNING1, null, null );
				bSuccess = false;
			}
		}
		else
		{
			GameFramework.Instance.SDK_Warring("OnRegistFromGameServer : not contain key : result");
		}


		if( bSuccess )
		{
			ResponseCodeRegist responseCode = (ResponseCodeRegist)(int)jsonObject.GetNumber( "resCode" );
			if (responseCode == ResponseCodeRegist.Success)
			{
	            string userType = jsonObject.GetString("userType");
				purchaseData.setData( PlatformUserKey, userType, jsonObject.ToString() );
				purchaseData.setCountryCode( config.CURRENT_CONTRY_CODE );
				// The lock stays set on this path; it is released only by the verify reply or an
				// error.
				IAP.purchase( purchaseData, new OnPurchaseDelegate(onPurchase) );
                
                GameFramework.Instance.SDK_Warring("SDK Delete OnRegistFromGameServer() LocalLog() ");
            }
			else
			{
				bSuccess = false;
				switch(responseCode)
				{
				case ResponseCodeRegist.NotRegistered:
					DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_IAP_IS_NOT_REGISTERED, null, null);
					break;
				case ResponseCodeRegist.ReceivingGiftsOverLimit:
					DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_FAIL_IAP97);
					break;
				case ResponseCodeRegist.GivingGiftsOverLimit:
					DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_FAIL_IAP98);
					break;
				case ResponseCodeRegist.PaymentLimitExceeded:
					DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_FAIL_IAP99);
					break;
				case ResponseCodeRegist.Initialize:
					DynamicUIManager.ShowMessageBox( "RavenError - " + ResponseCodeRegist.Initialize.ToString() , eMessageBox.MSG_TYPE_OK, null, null );
					break;
				case ResponseCodeRegist.Parameter:
					DynamicUIManager.ShowMessageBox( "RavenError - " + ResponseCodeRegist.Parameter.ToString() , eMessageBox.MSG_TYPE_OK, null, null );
					break;
				case ResponseCodeRegist.DBProcess:
					DynamicUIManager.ShowMessageBox( "RavenError - " + "DB Process" , eMessageBox.MSG_TYPE_OK, null, null );
					break;

                case ResponseCodeRegist.NewConnection:
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                    break;
				default:
					GameFramework.Instance.SDK_Warring("SDK Delete OnRegistFromGameServer() LocalLog() ");
					break;
				}
			}
		}

		// Releases the lock and forgets the shop and gift data, including the UI's selected shop
		// rows, so the next registration starts fresh.
		if (!bSuccess)
		{
			savedFriendUserSeq = 0;
			savedShopId = 0;
            savedPlatformFriendUserKey = string.Empty;
            savedUserNickName = string.Empty;
            savedUserReceviePush = false;

			WaitingRegistReponseFromGameServer = false;
			m_bFixed_Exprie = false;
			savedCashShopData = null;

			DynamicUIManager.m_shopData = null;
			DynamicUIManager.m_shopData_Set = null;
		}
	}

	/// <summary>
	/// Handles the Verify reply. With resCode Success it checks each entry of "results", and the
	/// first entry with a non-zero result aborts with an error message. Otherwise it applies the
	/// new juwel count and VIP data, shows the package or normal-item result, extends a monthly
	/// expiry, sends gift notices, consumes the items and clears the purchase state. Any other
	/// resCode clears the state and shows an error.
	/// </summary>
	private void OnVerifyFromGameServer( JSONObject jsonObject )
	{
        MGDebug.LogWarning(eLogType.CashIAP, "OnVerifyFromGameServer jsonObject : " + jsonObject);
		// 실패해도 전부 처리함
		savedFriendUserSeq = 0;
		savedShopId = 0;

		BuyVerification			buyVerification			=	(BuyVerification)(int)jsonObject.GetNumber("resCode");
		ReceiptVerification		receiptVerification		=	(ReceiptVerification)(int)jsonObject.GetNumber("resCode2");
        MGDebug.LogWarning(eLogType.CashIAP, "OnVerifyFromGameServer buyVerification : " + buyVerification);
        if (buyVerification == BuyVerification.Success)
        {
			// True when at least one entry before the first error, or every entry, has result 0.
			// Example: results [0, 8] first sets this true, then hits the 8 branch and returns
			// early as an error.
			bool	bRealSuccess = false;	// IAP는 성공했는데 실제 게임 내 적용은 실패인지를 판단.

			if (jsonObject.ContainsKey("results"))
			{
				JSONArray jsonArrayResults = jsonObject.GetArray("results");

				bool	bError = false;
				int		iRealResult = 0;


				// The loop stops at the first entry that is not 0. Recovered (Remain) purchases
				// are still consumed for results -1, 6, 8, 1 and 2, but not for 10 or other codes.
				// Fresh purchases are never consumed on an error here.
				for (int index = 0; index < jsonArrayResults.Length; ++index)
				{
					JSONObject resultObject = jsonArrayResults[index].Obj;
					if( null == resultObject )
						continue;

					iRealResult = (int)resultObject.GetNumber( "result" );	

					if( iRealResult == -1 ) // Packet_IAP_resCode(-1) (DB 처리 오류)
					{
						bError = true;
						DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_FAIL_IAP1);
						if(verifyType == VerifyType.Remain)
						{
							GameFramework.Instance.SDK_Warring("OnVerifyFromGameServer() error consumeItems : " + resultObject.ToString() + ", iRealResult : " + iRealResult + ", resultObject : " + resultObject);
							consumeItems(jsonObject.ToString());
						}
						break;
					}
					else if( iRealResult == 6 || iRealResult == 8 || iRealResult == 10)
					{
						bError = true;
						DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_FAIL_IAP2);
						if( iRealResult == 6 || iRealResult == 8)
						{
							if(verifyType == VerifyType.Remain)
							{
								GameFramework.Instance.SDK_Warring("OnVerifyFromGameServer() error consumeItems : " + resultObject.ToString() + ", iRealResult : " + iRealResult + ", resultObject : " + resultObject);
								consumeItems(jsonObject.ToString());
							}
						}
						break;
					}
					else if(iRealResult == 0)
					{
						bRealSuccess = true;
					}
					else // error code : 1, 2 is User input Url wrong.
					{
						bError = true;
						DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE_FAIL_IAP2);

                        if (iRealResult == 1 || iRealResult == 2)
                        {
                            if (verifyType == VerifyType.Remain)
                            {
                                GameFramework.Instance.SDK_Warring("OnVerifyFromGameServer() error consumeItems : " + resultObject.ToString() + ", iRealResult : " + iRealResult + ", resultObject : " + resultObject);
                                consumeItems(jsonObject.ToString());
                            }
                        }
		                break;
					}
				}

                MGDebug.LogWarning(eLogType.CashIAP, "OnVerifyFromGameServer bError : " + bError);
				// On error, returns before the juwel update and consumeItems. The lock, the saved
				// data and purchaseList are cleared so a new purchase can start.
				if( bError )
				{	
					WaitingRegistReponseFromGameServer = false;
					savedFriendUserSeq = 0;
					savedShopId = 0;
                    
					savedCashShopData = null;

                    savedPlatformFriendUserKey = string.Empty;
                    savedUserNickName = string.Empty;
                    savedUserReceviePush = false;
					purchaseList.Clear();
                    GameUtil.g_bRevivalKeep = false;
					return;
				}
			}

			// Lock released before the UI steps below, which may open message boxes whose
			// callbacks start new work.
			WaitingRegistReponseFromGameServer = false;


			// The old value is kept so ReceiptVerification_NormalItem can compute the amount
			// bought and log_CashCharge can log the balance before the charge.
			int iOldJuwel = RecvGlobalValue.g_kRecvUserData.iJuwel;
			RecvGlobalValue.g_kRecvUserData.iJuwel = (int)jsonObject.GetNumber("juwel");


			if(jsonObject.ContainsKey("result_vip"))
			{
				int iResultVip = (int)jsonObject.GetNumber("result_vip");
				if (iResultVip == 1 || iResultVip == 2)
					RecvGlobalValue.VipPointSet(jsonObject);

			}

            MGDebug.LogWarning(eLogType.CashIAP, "OnVerifyFromGameServer receiptVerification : " + receiptVerification);
            // A gift push needs both the push flag and a non-empty recipient key; buying for
            // oneself clears both in co_sendIAPRegist.
            bool IsFriendGift = (savedUserReceviePush == true && savedPlatformFriendUserKey != null && savedPlatformFriendUserKey.Length > 0);
			if(receiptVerification == ReceiptVerification.Success)
			{
				bool IsPackage = jsonObject.GetBoolean( "ispack" );

                MGDebug.LogWarning(eLogType.CashIAP, "OnVerifyFromGameServer bIsPackage : " + IsPackage);
				if( IsPackage )
				{
                    MGDebug.LogWarning(eLogType.CashIAP, "OnVerifyFromGameServer bRealSuccess : " + bRealSuccess);
					if( bRealSuccess )
					{
						// Package rewards are shown only if some result entry was 0; without a
						// "results" key bRealSuccess stays false and nothing is shown.
						ReceiptVerification_PackageItem();
					}
				}
				else
				{
					ReceiptVerification_NormalItem( bRealSuccess, iOldJuwel );
					// Charge logging must run here, before purchaseList and savedCashShopData are
					// cleared at the end of this method.
					log_CashCharge( iOldJuwel, IsFriendGift );
				}
			}

			// Runs for all successful buyVerification paths, not only when receiptVerification is
			// Success, so the monthly flag is always cleared here.
			check_ExpireItem();

            Debug.Log("Gift: savedCashShopData: " + savedCashShopData);
            Debug.Log("Gift : savedUserReceviePush: " + savedUserReceviePush + ", savedPlatformFriendUserKey: " + savedPlatformFriendUserKey);

            if (IsFriendGift)
            {
                string key = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDCALL_GIFT);
                string pushmsg = string.Format(key, RecvGlobalValue.g_strUserNickName, savedCashShopData.name);
                NMSDKPlugin.instance.SendPushNotification(pushmsg, savedPlatformFriendUserKey);
            }
            
            if(savedUserNickName != string.Empty)
            {
                string key = StringManager.GetGameMessage(eGameMessage.MESSAGE_SEND_GIFT_COMPLETE);

                string rMessage = string.Format(key, savedUserNickName, savedCashShopData.name);
                DynamicUIManager.ShowMessageBox(rMessage, eMessageBox.MSG_TYPE_OK, null, null);
            }
            


            TopMenuPanel.UpdateUI();

			GameFramework.Instance.SDK_Warring("OnVerifyFromGameServer() success consumeItems : " + jsonObject.ToString() );
			// Consumption happens only after the result has been applied to local state, so it
			// follows a successful server verification.
			consumeItems(jsonObject.ToString());


			savedCashShopData = null;

            savedPlatformFriendUserKey = string.Empty;
            savedUserNickName = string.Empty;
            savedUserReceviePush = false;

			purchaseList.Clear();

        }
        else
        {
            // 실패해도 전부 처리함
			savedCashShopData = null;
			savedFriendUserSeq = 0;
			savedShopId = 0;

            savedPlatformFriendUserKey = string.Empty;
            savedUserNickName = string.Empty;
            savedUserReceviePush = false;

			purchaseList.Clear();
			DynamicUIManager.m_shopData = null;
			DynamicUIManager.m_shopData_Set = null;
			GameUtil.g_bRevivalKeep = false;

            switch(buyVerification)
            {
			case BuyVerification.Initialize:
			case BuyVerification.Parameter:
			case BuyVerification.ReceiptVerificationException:
			case BuyVerification.EncodeParamLength:
                DynamicUIManager.ShowMessageBox("RavenError - " + buyVerification.ToString(), eMessageBox.MSG_TYPE_OK, null, null);
                break;
            default:
                GameFramework.Instance.SDK_Warring("OnVerifyFromGameServer() BuyVerification not enum : " + buyVerification);
                break;
            }
        }
    }

    /// <summary>
    /// Callback after the juwel purchase message. Without a GameManager it offers channel linking;
    /// otherwise, if a revival was kept, it clears the flag and sends the dungeon revival packet.
    /// </summary>
    public void NextFuntion()
    {
		if( GameManager.instance == null )
		{
			CheckChannelConnect();
		}
		else if (GameUtil.g_bRevivalKeep)
		{
			GameUtil.g_bRevivalKeep = false;
			CommonWebPacketProcess.kInst.Send_Packet_DungeonRevival();
		}
    }
    


	private enum VerifyType
	{
		Purchase,	//First
		Remain		//ItemList
	}


    // ------------------------------------------
    #region // Channeling 관련
    // #---------------------------------
    public void CheckChannelConnect()
	{
		// The prompt appears only while the account is not channel-linked on all platforms;
		// choosing yes runs GotoOption.
		if(!GlobalUtils.IsChannelingOfAll())
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_IAP_CHANNELING_CONNECT, eMessageBox.MSG_TYPE_YES_NO, GotoOption, null);
		}
    }
    /// <summary>
    /// Chooses the account-info options tab when the channeling tutorial starts, otherwise the game
    /// tab, then opens settings.
    /// </summary>
    private void GotoOption()
    {
        if(LocalDataUtil.TutorialStart(TutorialType.ChannelingMain_1))
            OptionPanel.reservOptonType = OptionPanelType.AcountInfo;
        else
            OptionPanel.reservOptonType = OptionPanelType.Game;

        TopMenuPanel.instance.OnClickSetting();
    }

    // ------------------------------------------
    #endregion
	private void ReceiptVerification_PackageItem()
	{
		// Package rewards go by mail, so the mail icon is lit before the success box.
		TopMenuPanel.ShowMailNewIcon(true);

		DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_IAP_BUY_PACKAGE_SUCCESS, DynamicUIManager.HideSmartPoup , null );

		// The set entry takes priority over the single shop entry. Whichever is used, its ID is
		// compared against each configured package ID, and every match sends its order flag.
		CashShopData cashShopData = DynamicUIManager.m_shopData_Set;

		if( null == cashShopData )
		{
			cashShopData = DynamicUIManager.m_shopData;
		}

		if( null != cashShopData )
		{
			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_Login_Package1_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.LoginPackage, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_Login_Package2_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.LoginPackage2, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_Login_Package3_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.LoginPackage3, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_Login_Package4_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.LoginPackage4, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_Login_Package5_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.LoginPackage5, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_Login_Package6_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.LoginPackage6, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_SpecialGacha_Pack_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.SpecialGachaPackage, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_SpecialPoint_Pack_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.SpecialPointPackage, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_NormalDungeon_LifePopup_Pack_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.LifePackage, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_NpcGrown_Pack_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.NpcGrown, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_NpcEnchant_Pack_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.NpcEnchant, true );
			}

			if( cashShopData.id == GameUtil.GetGlobalValueInt( GlobalContentsDefine.GLOBAL_NormalDungeon_Pack_CashShopID ) )
			{
				CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag( OrderType.DungeonPackage, true );
			}
            //첫결제 세트1
            if (cashShopData.id == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_FirstPackSet_Set01))
            {
                CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag(OrderType.LoginPackage7, true);
            }
            //첫결제 세트2
            if (cashShopData.id == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_FirstPackSet_Set02))
            {
                CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag(OrderType.LoginPackage8, true);
            }
            //첫결제 세트3
            if (cashShopData.id == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_FirstPackSet_Set03))
            {
                CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag(OrderType.LoginPackage9, true);
            }

            if (cashShopData.id == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_Set01))
            {
                CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag(OrderType.LoginPackage10, true);
            }
            if (cashShopData.id == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_Set02))
            {
                CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag(OrderType.LoginPackage11, true);
            }
            if (cashShopData.id == GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_Set03))
            {
                CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag(OrderType.LoginPackage12, true);
            }
        }

		// Both UI shop selections are cleared even when neither one was set.
		DynamicUIManager.m_shopData = null;
		DynamicUIManager.m_shopData_Set = null;
	}

	/// <summary>
	/// Works out the juwel bought as the new total minus the old one. Example: 100 before and 250
	/// after gives 150, which is shown by JuwelBuyMessage along with the top-bar icon animation. A
	/// result of 0 or less gets the plain success box, and that box appears only when bRealSuccess
	/// is true.
	/// </summary>
	private void ReceiptVerification_NormalItem( bool bRealSuccess, int iOldJuwel )
	{
        MGDebug.LogWarning(eLogType.CashIAP, "ReceiptVerification_NormalItem bRealSuccess : " + bRealSuccess + ", iOldJuwel : " + iOldJuwel);
		int iBuyJuwel = RecvGlobalValue.g_kRecvUserData.iJuwel - iOldJuwel;
        MGDebug.LogWarning(eLogType.CashIAP, "ReceiptVerification_NormalItem iBuyJuwel : " + iBuyJuwel);
		if(iBuyJuwel <= 0)
		{
			iBuyJuwel = 0;

			if(bRealSuccess == true)
			{
				DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_IAP_BUY_ITEM_SUCCESS, eMessageBox.MSG_TYPE_OK, CheckChannelConnect, null);
			}
            MGDebug.LogWarning(eLogType.CashIAP, "ReceiptVerification_NormalItem none 1 ");
		}
		else
		{
			JuwelBuyMessage( iBuyJuwel );
			if(TopMenuPanel.instance != null)
				TopMenuPanel.instance.ShowIconAnimation( PointType.Juwel, TopMenuPanel.instance.default_cost_animation_pos );
            MGDebug.LogWarning(eLogType.CashIAP, "ReceiptVerification_NormalItem iBuyJGameUtil.g_bRevivalKeepuwel : " + GameUtil.g_bRevivalKeep);
		}
	}

	/// <summary>
	/// Chooses the message text. The monthly message is used only when the flat-rate flag is set
	/// and the linked shop rows yield both a juwel value and a commuter ticket value; otherwise the
	/// amount actually bought is shown. The box's OK runs NextFuntion.
	/// </summary>
	private void JuwelBuyMessage( int iBuyJuwel )
	{
		int shopTableJuwel = -1;
		int shopTableCommuter = -1;
        if(savedCashShopData == null)
        {
            MGDebug.LogError(eLogType.CashIAP, "savedCashShopData is null");
        }
        else
        {
		    // Example: linkIDs "12;0;34" splits into three keys. 0 is skipped, and 12 and 34 are
		    // looked up in the shop table and then the accessory table. Keys missing from either
		    // table are skipped, and later matches overwrite earlier values of the same type.
		    if( m_bFixed_Exprie == true && savedCashShopData.linkIDs.Length > 0 )
		    {
                //월정액 상품 Link Item을 얻는다.
			    string[] ary = savedCashShopData.linkIDs.Split( ';' );	
			    foreach( string key in ary )
			    {
				    uint linkshopId = System.Convert.ToUInt32(key);
				    if( 0 == linkshopId )
				    {
					    continue;
				    }	
				
				    CashShopData linkdata = null;
				    if( GameFramework.Instance._CashShopTable.GetData( linkshopId, out linkdata ) == false )
				    {
					    continue;
				    }

				    AccessoryData accessoryData = null;
				    if( GameFramework.Instance._AccessoryTable.GetData( (uint)linkdata.itemTableID, out accessoryData ) == false )
				    {
					    continue;
				    }

				    if( CashUseType.Juwel == accessoryData.CashUseType )
				    {
					    shopTableJuwel 			= accessoryData.CashUseValue;
				    }
				    else if( CashUseType.CommuterTicket == accessoryData.CashUseType )
				    {
					    shopTableCommuter 	= accessoryData.CashUseValue;
				    }
			    }
		    }
        }
            
		string rMessage;
		// Both values stay at -1 unless a linked item of each type was found, so a missing link
		// falls back to the normal message.
		if( shopTableJuwel != -1 && shopTableCommuter != -1) //월정액 구매
		{
			rMessage = string.Format( StringManager.GetGameMessage( eGameMessage.MESSAGE_IAP_BUY_MONTHLYJUWEL_SUCCESS ), shopTableJuwel, shopTableCommuter ); //통상적 루비, 아이템Table에 루비
		}
		else //일반 구매
		{
			rMessage = string.Format( StringManager.GetGameMessage( eGameMessage.MESSAGE_IAP_BUY_JUWEL_SUCCESS ), iBuyJuwel ); //루비 Cashshot.csv DBCount,  
		}

        DynamicUIManager.ShowMessageBox(rMessage, eMessageBox.MSG_TYPE_OK, NextFuntion, null, null);
    }

    /// <summary>
    /// After a monthly purchase, clears the flag and pushes the stored expiry date 30 days forward.
    /// With no stored date the current local time is used. Example: an empty date set at noon today
    /// becomes noon in 30 days; an existing date moves 30 days later.
    /// </summary>
    private void check_ExpireItem()
    {
        if (m_bFixed_Exprie == true) // 월정액이 구매 되었다면.
        {
            m_bFixed_Exprie = false;

			string date = RecvGlobalValue.g_ExpireDate;
			if(date == null || date.Length == 0)
			{
				System.DateTime dateValue = System.DateTime.Now;
				dateValue = dateValue.AddDays(30);
				RecvGlobalValue.g_ExpireDate = dateValue.ToString();
			}
			else
			{
				System.DateTime dateValue = System.DateTime.Parse(date);
				dateValue = dateValue.AddDays(30);
				RecvGlobalValue.g_ExpireDate = dateValue.ToString();
			}
		}
	}


	/// <summary>
	/// Writes one charge log per pending purchase, with price, shop ID, package flag, pre-charge
	/// cash, transaction IDs and product ID. Pre-charge cash is the old juwel count only when the
	/// shop item is a juwel item, otherwise 0. Nothing is logged if there are no purchases, no
	/// saved shop row or no accessory row.
	/// </summary>
	private void log_CashCharge( int iOldJuwel, bool IsGIft )
	{
		// BILL_TYPE	MONEY	CASH_ID		V1			TRADE_ID	MEMO1			MEMO2			TRADE_EX_ID

		if( purchaseList.Count > 0 && null != savedCashShopData )
		{
			int preCash = 0;

			AccessoryData accData = null;
			if( GameFramework.Instance._AccessoryTable.GetData( (uint)savedCashShopData.itemTableID, out accData ) == true )
			{
				if( accData.CashUseType == CashUseType.Juwel )
					preCash = iOldJuwel;

				foreach( var purchase in purchaseList )
				{
					string transactionIdOnMarket = purchase.getTransactionIdOnMarket();
					string transactionId = purchase.getTransactionId().ToString();
					string productId = purchase.getProductId();

					ServiceManager.kInst.MarbleLog_CashCharge( (int)savedCashShopData.cashWon, (int)savedCashShopData.id, savedCashShopData.iPackage, preCash,  string.Empty, transactionId, transactionIdOnMarket, productId, IsGIft );
				}
			}
		}
	}





    // -----------------------------------------------------------------
    //
	// IAP Config 정의
    //
    // -----------------------------------------------------------------
    public class IAPConfig
    {
        /// <summary>
        /// Picks the country code passed to purchaseData; it defaults to true, so "KR" is used
        /// unless changed.
        /// </summary>
        public bool						IsKorean = true;
        /// <summary>
        /// Stays None until Init runs; createIAP and GetSkuList call Init first.
        /// </summary>
        public StoreType				StoreType_ = StoreType.None;

        private static string CURRENT_CONTRY_CODE_KR = "KR";
        private static string CURRENT_CONTRY_CODE_US = "US";
        public string CURRENT_CONTRY_CODE
        {
            get
            {
                if (IsKorean)
                    return CURRENT_CONTRY_CODE_KR;

                return CURRENT_CONTRY_CODE_US;
            }
        }


		/// <summary>
		/// Sets only TStore or GooglePlay, depending on the build info; the other StoreType values
		/// are never chosen here.
		/// </summary>
		public void Init()
		{
            if (ServiceManager.buildInfo.IsTStore() == true)
                StoreType_ = StoreType.TStore;
            else
                StoreType_ = StoreType.GooglePlay;
		}


        /// <summary>
        /// Maps the store type to a one-letter code. An unknown type, including None before Init,
        /// logs an error and falls back to "G".
        /// </summary>
        public string GetCurretMarketType()
        {
            switch (StoreType_)
            {
                case StoreType.GooglePlay:
                    return "G";
                case StoreType.Olleh:
                    return "O";
                case StoreType.TStore:
                    return "T";
                case StoreType.NStore:
                    return "N";
                case StoreType.MarbleStore:
                    return "E";
                default:
                    Debug.LogError("Not Define Market : " + StoreType_);
                    return "G";
            }
        }
    }

    /// <summary>
    /// Set only by a successful create callback and never reset here. Once true, the register
    /// coroutines skip creating the IAP object again.
    /// </summary>
    private bool bCreated = false;
}
