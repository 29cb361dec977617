/*
 * Decides when to show paid-package "smart" popups and generic message boxes, and builds them from
 * prefabs that Init loads on demand. Each ShowSmartPopup_* entry point applies its own purchase
 * flag, 24-hour PlayerPrefs cooldown and daily-close checks, then calls ShowSmartPopup,
 * ShowSmartPopup_Set or ShowSmartPopup_TitleSet. Those three look up cash-shop data, instantiate a
 * prefab, push it onto the GameFramework panel stack and choose a render layer from the game mode
 * and the active scene. All state is static: m_CurSmartPopup blocks a second smart popup until
 * HideSmartPoup clears it, and m_CurMessageBox with its two callbacks holds the single open
 * message box. The *Ready methods set flags that the matching check methods consume on their next
 * call.
 */
using UnityEngine;
using System;

public class DynamicUIManager
{
    /// <summary>
    /// Set by ShowSmartPopup_NpcEnchantReady and cleared by ShowSmartPopup_NpcEnchant. While it is
    /// false, that method skips every cooldown and purchase check and only shows the popup when the
    /// shop scene exists.
    /// </summary>
    static bool bNpcEnchant     = false;
    /// <summary>
    /// Same handshake as bNpcEnchant, between ShowSmartPopup_NpcGrowntReady and
    /// ShowSmartPopup_NpcGrown.
    /// </summary>
    static bool bNpcGrown       = false;
    /// <summary>
    /// Set by ShowSmartPopup_NormalDungeonReady and consumed by ShowSmartPopup_NormalDungeon, so
    /// each ready call allows at most one dungeon-package check.
    /// </summary>
    static bool bDungeun        = false;

    public static float g_fLoadPPL_Max_Second = 5f; 
    private static int iShotTime = 1;
    private static int iLongTime = 2;

    //스마트 팝업 타게팅 구분
    public static OrderType g_eSmartPopupOrderType;
    /// <summary>
    /// Reset to null by each ShowSmartPopup variant and then filled by the cash-shop table lookup,
    /// so it describes the product of the most recent show attempt.
    /// </summary>
    public static CashShopData m_shopData;
    /// <summary>
    /// Only ever reset to null, together with m_shopData, by the show methods in this class.
    /// </summary>
    public static CashShopData m_shopData_Set;
    
    #region public 스마트 

    /// <summary>
    /// Runs its gates in order: an already open popup, the start-popup state, the dungeon tutorial,
    /// two tutorial-progress checks and the tutorial flag. It then loads prefabs, validates the ID
    /// and resolves it in the cash-shop table. Only after all of these pass does it store the
    /// callback, instantiate the popup, register it and set its layer. Unlike the _Set and
    /// _TitleSet variants, it rejects OrderType.All rather than None. It also skips the daily-close
    /// check, which its callers run themselves.
    /// </summary>
    public static void ShowSmartPopup(int iCashID, OrderType orderType, OkButtonCallbackFun noCallFunc = null,bool bIOSTest  = false)
    {
        if (m_CurSmartPopup != null) { return; }  //하나라도 떠 있으면 새로운거 뛰우지 말자.
        // A start-popup state of 6 suppresses this popup even when no other popup is open.
        if (LocalVersion.g_iStartPopupState == 6) { return; }

        if (SceneMain.instance != null && SceneMain.instance.isGotoDungeonTutorial == true) return;

        // The two tutorial checks work together. ForceInGame_01 must report true. The popup is
        // also held back while ForceInGame_02 reports true but ForceMain_02 does not.
        if (LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01) == false) return;
        if (LocalDataUtil.TutorialStart(TutorialType.ForceMain_02) == false && LocalDataUtil.TutorialStart(TutorialType.ForceInGame_02) == true) return; 

        if (RecvGlobalValue.g_bIsTutorial == true) return;

        // Init runs when any of the three smart-popup prefabs is still null. It loads only the
        // missing ones, but it also resets both attendance flags every time it runs.
        if (m_SmartPopupPrefab == null || m_SmartPopup_SetPrefab == null || m_smartPopup_TitleSetPrefab == null)
        {
            Init();
        }

        // Negative IDs are rejected before the uint cast. Without this check, -1 would become
        // 4294967295 in the table lookup.
        if (iCashID < 0) return;

        // The type is set to All before the lookup, so any early return below leaves it at All.
        g_eSmartPopupOrderType = OrderType.All;

        m_shopData = null;
        m_shopData_Set = null;

        if (!GameFramework.Instance._CashShopTable.GetData((uint)iCashID, out m_shopData))
        {
            return;
        }

        // A product whose android entry has length 0 or 1 stops here, and m_shopData stays filled.
        if (m_shopData.android.Length <= 1)
        {
            //개발 데이터라서 패스
            return;
        }

        // Only OrderType.All is rejected here. ShowSmartPopup_NeedGarnet passes None, which
        // continues.
        if (orderType == OrderType.All) return;
        g_eSmartPopupOrderType = orderType;
        // The callback is stored only when a popup is really about to open.
        // SmartPopupCloseCallback invokes it and then clears it. HideSmartPoup clears it without
        // invoking it.
        m_SmartNoCallbackFun = noCallFunc;

        // The instance stays in m_CurSmartPopup until HideSmartPoup clears it. While it is set,
        // every ShowSmartPopup variant returns at its first check.
        m_CurSmartPopup = UnityEngine.Object.Instantiate(m_SmartPopupPrefab) as GameObject;

        //스택에 넣어놓자.
        GameFramework.Instance.Panel_add(m_CurSmartPopup.gameObject);

        m_CurSmartPopup.transform.localPosition = Vector3.zero;

        //월드 맵 이면
        if (GameManager.g_eGameMode == eGAMEMODE.Dungeon && GameManager.g_bGameStart == true)
        {
            // When the game is started in Dungeon mode the popup uses UI_2. Otherwise it uses UI_1
            // if the dungeon map panel or the shop scene exists, and UI_Tutorial if neither does.
            NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_2"));
        }
        else  //던전이면
        {
            if (DungeonMapPanel.instance != null)
            {
                NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_1")); //바뀜 다시
            }
            else if (SceneShop.instance != null)
            {
                NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_1")); //바뀜 다시
            }
            else
            {
                NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_Tutorial"));

            }
        }
    }


    /// <summary>
    /// Uses the same gates as ShowSmartPopup, minus the dungeon-tutorial and android checks, and it
    /// rejects OrderType.None. Unless bIOSTest is set, it first honours the daily close and then
    /// redirects to ShowSmartPopup_LoginType4 when any of LoginPackage10 to 12 has been bought.
    /// Prefabs are loaded only after these gates, so a redirected call does not trigger Init.
    /// </summary>
    public static void ShowSmartPopup_Set(int iCashID, OrderType orderType, bool bForceOpen = false, bool bIOSTest = false)
    {
        if (m_CurSmartPopup != null) { return; }  //하나라도 떠 있으면 새로운거 뛰우지 말자.
        if (LocalVersion.g_iStartPopupState == 6) { return; }

        if (LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01) == false) return;
        if (LocalDataUtil.TutorialStart(TutorialType.ForceMain_02) == false && LocalDataUtil.TutorialStart(TutorialType.ForceInGame_02) == true) return;

        if (RecvGlobalValue.g_bIsTutorial == true) return;

        if (iCashID < 0) return;

        // Reset to None, the same value that a caller's orderType is rejected for below.
        g_eSmartPopupOrderType = OrderType.None;

        m_shopData = null;
        m_shopData_Set = null;

        if (!GameFramework.Instance._CashShopTable.GetData((uint)iCashID, out m_shopData))
        {
            return;
        }

        if (orderType == OrderType.None) return;
        g_eSmartPopupOrderType = orderType;

        if (bIOSTest == false)
        {
            //오늘 그만 보기 여부.
            if (bForceOpen == false)
            {
                // ShowSmartPopup_TitleSet passes bForceOpen true, so that path skips this
                // daily-close check.
                if (LocalDataUtil.GetSmartPopupIsDailyCloseState(g_eSmartPopupOrderType) == true) return;
            }

            // The redirect forwards bForceOpen. A forced open therefore also skips the 24-hour
            // cooldown inside ShowSmartPopup_LoginType4.
            if (LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage10) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage11) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage12))
            {
                ShowSmartPopup_LoginType4(bForceOpen);
                return;
            }
        }

        if (m_SmartPopupPrefab == null || m_SmartPopup_SetPrefab == null || m_smartPopup_TitleSetPrefab == null)
        {
            Init();
        }

        m_CurSmartPopup = UnityEngine.Object.Instantiate(m_SmartPopup_SetPrefab) as GameObject;

        //스택에 넣어놓자.
        GameFramework.Instance.Panel_add(m_CurSmartPopup.gameObject);

        m_CurSmartPopup.transform.localPosition = Vector3.zero;

        //월드 맵 이면
        if (GameManager.g_eGameMode == eGAMEMODE.Dungeon && GameManager.g_bGameStart == true)
        {
            NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_2"));
        }
        else  //던전이면
        {
            // The same layer choice as ShowSmartPopup, written as nested checks: UI_1 when the
            // dungeon map panel or the shop exists, and UI_Tutorial otherwise.
            if (DungeonMapPanel.instance == null)
            {
                if (SceneShop.instance != null)
                {
                    NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_1"));
                }
                else
                {
                    NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_Tutorial"));
                }
            }
            else
            {
                NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_1")); //바뀜 다시
            }
        }
    }

    /// <summary>
    /// Uses the same gates as ShowSmartPopup_Set. Without bForceOpen, a daily close or any
    /// purchased LoginPackage7 to 9 falls back to ShowSmartPopup_LoginType2. With bForceOpen, the
    /// daily close is skipped, and a purchased LoginPackage7 to 9 opens the set popup for
    /// LoginPackage10 instead. m_CurSmartPopup is still null at both hand-offs, so the nested call
    /// can open its own popup.
    /// </summary>
    public static void ShowSmartPopup_TitleSet(int iCashID, OrderType orderType, bool bForceOpen = false, bool bIOSTest = false)
    {
        if (m_CurSmartPopup != null) { return; }  //하나라도 떠 있으면 새로운거 뛰우지 말자.
        if (LocalVersion.g_iStartPopupState == 6) { return; }

        if (LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01) == false) return;
        if (LocalDataUtil.TutorialStart(TutorialType.ForceMain_02) == false && LocalDataUtil.TutorialStart(TutorialType.ForceInGame_02) == true) return;


        if (RecvGlobalValue.g_bIsTutorial == true) return;

        if (iCashID < 0) return;

        g_eSmartPopupOrderType = OrderType.None;

        m_shopData = null;
        m_shopData_Set = null;

        if (!GameFramework.Instance._CashShopTable.GetData((uint)iCashID, out m_shopData))
        {
            return;
        }

        if (orderType == OrderType.None) return;
        g_eSmartPopupOrderType = orderType;

        if (bIOSTest == false)
        {
            //오늘 그만 보기 여부.
            if (bForceOpen == false)
            {
                if (LocalDataUtil.GetSmartPopupIsDailyCloseState(g_eSmartPopupOrderType) == true)
                {
                    // The fallback runs through ShowSmartPopup_LoginType2, which applies its own
                    // 24-hour cooldown before showing the set popup.
                    ShowSmartPopup_LoginType2(false);
                    return;
                }
            }
            else if (LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage7) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage8) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage9))
            {
                // Passes bForceOpen true on, so the set popup also ignores its daily-close state.
                ShowSmartPopup_Set(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_CashShopInappset), OrderType.LoginPackage10, true);
                return;
            }

            // Reached only without bForceOpen, because the forced case with these packages has
            // already returned above.
            if (LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage7) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage8) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage9))
            {
                ShowSmartPopup_LoginType2(false);
                return;
            }
        }

        if (m_SmartPopupPrefab == null || m_SmartPopup_SetPrefab == null || m_smartPopup_TitleSetPrefab == null)
        {
            Init();
        }

        m_CurSmartPopup = UnityEngine.Object.Instantiate(m_smartPopup_TitleSetPrefab) as GameObject;

        //스택에 넣어놓자.
        GameFramework.Instance.Panel_add(m_CurSmartPopup.gameObject);

        m_CurSmartPopup.transform.localPosition = Vector3.zero;

        //월드 맵 이면
        if (GameManager.g_eGameMode == eGAMEMODE.Dungeon && GameManager.g_bGameStart == true)
        {
            NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_2"));
        }
        else  
        {
            // Unlike the other two variants, this one does not look at DungeonMapPanel. Outside a
            // started dungeon it uses UI_1 only when the shop scene exists.
            if (SceneShop.instance != null)
            {
                NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_1"));
            }
            else
            {
                NGUITools.SetLayer(m_CurSmartPopup, LayerMask.NameToLayer("UI_Tutorial"));
            }
        }
    }

    /// <summary>
    /// Closes a panel through GameFramework.Panel_close and forgets the current popup, which lets
    /// the next smart popup open. The stored callback is dropped without running, so
    /// SmartPopupCloseCallback must come first if it has to fire. The GameObject is not destroyed
    /// in this method.
    /// </summary>
    public static void HideSmartPoup()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
        m_CurSmartPopup = null;

        m_SmartNoCallbackFun = null;
    }
    #endregion
    public static GameObject GetCurSmartPopup()
    {
        return m_CurSmartPopup;
    }

    /// <summary>
    /// Instantiates GameManager's StageCounterUI and starts its StageCounter with callFunc. It does
    /// nothing when GameManager or the prefab is missing. The object is not tracked, so each call
    /// creates another counter.
    /// </summary>
    public static void ShowStageCounter(OkButtonCallbackFun callFunc)
    {
        if (GameManager.instance == null) return;
        if (GameManager.instance.StageCounterUI == null) return;

        GameObject obj = UnityEngine.Object.Instantiate(GameManager.instance.StageCounterUI) as GameObject;

        if (obj != null)
        {
            StageCounter counter = obj.GetComponent<StageCounter>();
            if (counter != null)
            {
                counter.CounterStart(callFunc);
            }
        }
    }


    #region 스마트 popup
    public static void ShowSmartPopup_Login()
    {
    }

    /// <summary>
    /// The checks run in order: the 30-day refresh, a purchase stop, the 24-hour cooldown and the
    /// daily close. It returns true once ShowSmartPopup is called, even though that method can
    /// still decline, for example when another popup is open.
    /// </summary>
    public static bool ShowSmartPopup_SpecialGacha()
    {
        //구매를 한 팩키지는 더 이상 띄우지 않는다.
        PopupDelayDay(OrderType.SpecialGachaPackage, 30);
        if (LocalDataUtil.ItemOrderCheck(OrderType.SpecialGachaPackage)) { return false; }

        // PopupDelayTime stamps the current time when it passes. If the daily-close check below
        // then returns, the next attempt still has to wait 24 hours.
        if (PopupDelayTime("ShowSmartPopup_SpecialGacha", 24) == false) { return false; }

        //오늘 그만 보기 여부.
        if (LocalDataUtil.GetSmartPopupIsDailyCloseState(OrderType.SpecialGachaPackage) == true) return false;


        ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_SpecialGacha_Pack_CashShopID), OrderType.SpecialGachaPackage);
        return true;
    }

    /// <summary>
    /// In addition to the usual checks, it requires an open special dungeon and a special point
    /// count of 0 or less.
    /// </summary>
    public static void ShowSmartPopup_SpecialPoint()
    {
        //구매를 한 팩키지는 더 이상 띄우지 않는다.
        PopupDelayDay(OrderType.SpecialPointPackage, 30);
        if (LocalDataUtil.ItemOrderCheck(OrderType.SpecialPointPackage)) { return; }

        if (RecvGlobalValue.g_RecvSpcealDungeon.GetExistSpecialDungeonOpen() == false) { return; }
        if (RecvGlobalValue.g_kRecvUserData.iSpecialPoint > 0) { return; }


        if (PopupDelayTime("ShowSmartPopup_SpecialPoint", 24) == false) { return; }

        //오늘 그만 보기 여부.
        if (LocalDataUtil.GetSmartPopupIsDailyCloseState(OrderType.SpecialPointPackage) == true) return;

        // The failure counter is reset only after every gate has passed, just before
        // ShowSmartPopup, which may still decline.
        GameUtil.g_iSpecialDungeonFailedCount = 0;

        ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_SpecialPoint_Pack_CashShopID), OrderType.SpecialPointPackage);
    }

    public static void ShowSmartPopup_NpcEnchantReady()
    {
        bNpcEnchant = true;
    }

    /// <summary>
    /// When the ready flag is not set, the popup is shown directly in the shop scene with no
    /// cooldown, purchase or daily-close check. When the flag is set, it is cleared and the full
    /// gated path runs.
    /// </summary>
    public static void ShowSmartPopup_NpcEnchant()
    {
        if (bNpcEnchant)
        {
            bNpcEnchant = false;
        }
        else
        {
            if (SceneShop.instance != null)
            {
                ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_NpcEnchant_Pack_CashShopID), OrderType.NpcEnchant);
            }
            return;
        }

        if (RecvGlobalValue.g_tUserLastLoginTime.Year == 1970) return;

        //구매를 한 팩키지는 더 이상 띄우지 않는다.
        PopupDelayDay(OrderType.NpcEnchant, 30);
        if (LocalDataUtil.ItemOrderCheck(OrderType.NpcEnchant)) { return; }

        // This counter is reset before the cooldown and daily-close checks, so it resets even when
        // the popup is then held back.
        GameUtil.g_iNpcEnchantFailedCount = 0;
        if (PopupDelayTime("ShowSmartPopup_NpcEnchant", 24) == false) { return; }

        //오늘 그만 보기 여부.
        if (LocalDataUtil.GetSmartPopupIsDailyCloseState(OrderType.NpcEnchant) == true) return;

        ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_NpcEnchant_Pack_CashShopID), OrderType.NpcEnchant);
    }

    public static void ShowSmartPopup_NpcGrowntReady()
    {
        bNpcGrown = true;
    }

    /// <summary>
    /// Follows the same flag logic as ShowSmartPopup_NpcEnchant, but resets no failure counter.
    /// </summary>
    public static void ShowSmartPopup_NpcGrown()
    {
        if (bNpcGrown)
        {
            bNpcGrown = false;
        }
        else
        {
            if (SceneShop.instance != null)
            {
                ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_NpcGrown_Pack_CashShopID), OrderType.NpcGrown);
            }
            return;
        }

        if (RecvGlobalValue.g_tUserLastLoginTime.Year == 1970) return;


        //구매를 한 팩키지는 더 이상 띄우지 않는다.
        PopupDelayDay(OrderType.NpcGrown, 30);
        if (LocalDataUtil.ItemOrderCheck(OrderType.NpcGrown)) { return; }


        if (PopupDelayTime("ShowSmartPopup_NpcGrown", 24) == false) { return; }

        //오늘 그만 보기 여부.
        if (LocalDataUtil.GetSmartPopupIsDailyCloseState(OrderType.NpcGrown) == true) return;


        ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_NpcGrown_Pack_CashShopID), OrderType.NpcGrown);


    }

    /// <summary>
    /// The callback is passed to ShowSmartPopup as its close callback. A false result therefore
    /// means the callback was never handed over and will not be run by SmartPopupCloseCallback.
    /// </summary>
    public static bool ShowSmartPopup_Life(OkButtonCallbackFun callback)
    {

        if (RecvGlobalValue.g_tUserLastLoginTime.Year == 1970) return false;

        //구매를 한 팩키지는 더 이상 띄우지 않는다.
        PopupDelayDay(OrderType.LifePackage, 30);
        if (LocalDataUtil.ItemOrderCheck(OrderType.LifePackage)) { return false; }

        if (PopupDelayTime("ShowSmartPopup_Life", 24) == false) { return false; }

        //오늘 그만 보기 여부.
        if (LocalDataUtil.GetSmartPopupIsDailyCloseState(OrderType.LifePackage) == true) return false;

        ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_NormalDungeon_LifePopup_Pack_CashShopID), OrderType.LifePackage, callback);
        return true;
    }

    public static void ShowSmartPopup_NormalDungeonReady()
    {
        //던전이 끝난 다음 체크 할수 있도록 설정
        bDungeun = true;
    }

    /// <summary>
    /// Runs at most once per ready call, and only when the life count is 0 or less. There is no
    /// 24-hour cooldown on this path; only the 30-day refresh, the purchase flag and the daily
    /// close apply.
    /// </summary>
    public static void ShowSmartPopup_NormalDungeon()
    {
        //던전이 끝난 다음 체크 할수 있도록 설정
        if (bDungeun)
        {
            bDungeun = false;
        }
        else
        {
            return;
        }


        if (RecvGlobalValue.g_kRecvUserData.iLifeCount > 0) return;

        //구매를 한 팩키지는 더 이상 띄우지 않는다.
        PopupDelayDay(OrderType.DungeonPackage, 30);
        if (LocalDataUtil.ItemOrderCheck(OrderType.DungeonPackage)) { return; }


        //오늘 그만 보기 여부.
        if (LocalDataUtil.GetSmartPopupIsDailyCloseState(OrderType.DungeonPackage) == true) return;

        GameUtil.g_iNormalDungeonFailedCount = 0;

        ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_NormalDungeon_Pack_CashShopID), OrderType.DungeonPackage);
    }

    /// <summary>
    /// If any of LoginPackage10 to 12 has been bought, it defers to ShowSmartPopup_LoginType4.
    /// Otherwise, after the 24-hour cooldown, it opens the set popup for LoginPackage10 without
    /// forcing, so the set popup's own daily-close and purchase checks still apply.
    /// </summary>
    public static void ShowSmartPopup_LoginType2(bool bForceOpen = false)
    {
        if (RecvGlobalValue.g_tUserLastLoginTime.Year == 1970) return;

        if (LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage10) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage11) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage12))
        {
            // Called with the default bForceOpen of false, so LoginType4 applies its own cooldown,
            // separate from this method's key.
            ShowSmartPopup_LoginType4();
            return;
        }


        if (PopupDelayTime("ShowSmartPopup_LoginType2", 24) == false) { return; }


        ShowSmartPopup_Set(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_CashShopInappset), OrderType.LoginPackage10);

    }

    /// <summary>
    /// Requires at least 5 cleared normal-dungeon stages; with 4, nothing is shown. A purchased
    /// LoginPackage7 to 9 hands off to ShowSmartPopup_LoginType2. Otherwise, after the cooldown, it
    /// opens the title-set popup for LoginPackage7.
    /// </summary>
    public static void ShowSmartPopup_LoginType3(bool bForceOpen = false)
    {
        if (GameFramework.Instance.GetNormalDungeonClearStageCount() < 5) return;
        if (RecvGlobalValue.g_tUserLastLoginTime.Year == 1970) return;

        if (LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage7) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage8) || LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage9))
        {
            ShowSmartPopup_LoginType2();
            return;
        }


        if (PopupDelayTime("ShowSmartPopup_LoginType3", 24) == false) { return; }


        ShowSmartPopup_TitleSet(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_PackSet_CashShopInappset1), OrderType.LoginPackage7);
    }

    /// <summary>
    /// Offers the next package after the highest one bought, checking the highest first. Owning 4
    /// shows 5, owning 5 shows 6, and owning none shows 4. Owning 6 shows nothing, or an OK message
    /// box when forced.
    /// </summary>
    public static void ShowSmartPopup_LoginType4(bool bForceOpen = false)
    {
        if (RecvGlobalValue.g_tUserLastLoginTime.Year == 1970) return;

        if (!bForceOpen)
        {
            // The cooldown is stamped before the purchase checks, so the 24-hour window is used up
            // even when the LoginPackage6 branch returns without a popup.
            if (!PopupDelayTime("ShowSmartPopup_LoginType4", 24)) { return; }
        }

        if (LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage6))
        {
            if (bForceOpen)
            {
                ShowMessageBox(eGameMessage.MESSAGE_SPECIAL_PAKAGE_BUY, null, null);
            }

            return;
        }

        if (LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage5))
        {
            ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Login_Package6_CashShopID), OrderType.LoginPackage6);
            return;
        }

        if (LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage4))
        {
            ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Login_Package5_CashShopID), OrderType.LoginPackage5);
            return;
        }

        // Reached only when LoginPackage4 has not been bought, so this shows the first package in
        // the chain.
        if (!(LocalDataUtil.ItemOrderCheck(OrderType.LoginPackage4)))
        {
            ShowSmartPopup(GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_Login_Package4_CashShopID), OrderType.LoginPackage4);
            return;
        }
    }
    #endregion

    #region public 출석체

    /// <summary>
    /// Set when the non-guild path opens the attendance popup and reset only by Init, so that path
    /// shows the popup at most once between Init calls.
    /// </summary>
    public static bool attendSmart = false;
    /// <summary>
    /// The guild-button counterpart of attendSmart, reset the same way by Init.
    /// </summary>
    public static bool GuildButtonattendSmart = false;
    /// <summary>
    /// On the normal path, an attendance count outside 0 to 2 diverts to ShowSmartPopup_LoginType3:
    /// 3 diverts, 1 opens the attendance popup. The guild path skips both the count check and the
    /// open-popup check, so it can replace whatever m_CurSmartPopup held. Neither path calls
    /// Panel_add or sets a layer.
    /// </summary>
    public static void ShowSmartPopuAttend(bool IsGuildButton = false)
    {
        if (IsGuildButton == false)
        {
            if (attendSmart == true) return;

            int iVal = RecvGlobalValue.g_guild_attend_cnt;
            //< 출석도장을 찍고 3개월 후 리스타트를 유저에게 알린다
            if (iVal < 0 || iVal >= 3)
            {
                ShowSmartPopup_LoginType3();
                return;
            }

            if (m_CurSmartPopup != null) { return; }  //하나라도 떠 있으면 새로운거 뛰우지 말자.
            if (m_SmartPopupPrefab == null || m_SmartPopup_SetPrefab == null || m_SmartPopupAttendPrefab == null)
            {
                Init();
            }

            // Set after Init because Init resets both attendance flags, and an earlier assignment
            // would be undone.
            attendSmart = true;
        } else {

            if (GuildButtonattendSmart == true) return;

            if (m_SmartPopupPrefab == null || m_SmartPopup_SetPrefab == null || m_SmartPopupAttendPrefab == null)
            {
                Init();
            }

            GuildButtonattendSmart = true;
        }

        m_CurSmartPopup = UnityEngine.Object.Instantiate(m_SmartPopupAttendPrefab) as GameObject;
        m_CurSmartPopup.transform.localPosition = Vector3.zero;
    }
    #endregion 

    #region 뭔가 지를 팝업창이 뜰만한 인댁스포인트를 뜰만한곳에 설정 부드럽게 넘어가게 하기(delegate 사용)

    /// <summary>
    /// Calls ShowSmartPopup with OrderType.None, which that method does not reject, and hands over
    /// noCallFunc as the close callback. No purchase, cooldown or daily-close check runs on this
    /// path.
    /// </summary>
    public static void ShowSmartPopup_NeedGarnet(OkButtonCallbackFun noCallFunc)
    {
        ShowSmartPopup(16, OrderType.None, noCallFunc);
    }

    /// <summary>
    /// Clears the field after the call, so a callback stored while the invocation was running is
    /// also discarded.
    /// </summary>
    public static void SmartPopupCloseCallback()
    {
        if (m_SmartNoCallbackFun != null)
        {
            m_SmartNoCallbackFun();
            m_SmartNoCallbackFun = null;
        }
    }

    #endregion

    #region  쿨타임부여.(어느 일정시간마다 Invorkting 하게 한계 주기)
    /// <summary>
    /// The key is the nickname followed by type. A missing key reads as an empty string, so the
    /// first call passes and stamps the time. The stamp uses DateTime.ToString and is read back
    /// with DateTime.Parse under the current culture, and a value Parse cannot read throws.
    /// </summary>
    static bool PopupDelayTime(string type, int WaitDelayTime)
    {
        string strTime = PlayerPrefs.GetString(RecvGlobalValue.g_strUserNickName + type);
        if (strTime.Length > 0)
        {
            DateTime lastTime = DateTime.Parse(strTime);
            // Hours are truncated toward zero. With a stamp at 10:00, a call the next day at 09:30
            // gives 23.5, which becomes 23 and is below 24, so it returns false. At 10:00 the
            // result is 24, so it passes and re-stamps.
            int iRestTime = (int)((DateTime.Now - lastTime).TotalHours);
            if (iRestTime < WaitDelayTime)
            {
                return false;
            }
        }

        PlayerPrefs.SetString(RecvGlobalValue.g_strUserNickName + type, DateTime.Now.ToString());
        return true;
    }
    #endregion

    #region 팝업도장 찍히는 것 수정하기
    /// <summary>
    /// 마지막 리프레시 후 30일이 지난 경우
    /// </summary>
    static void PopupDelayDay(OrderType type, int WaitDelayDay)
    {
        // Acts only when the order flag for type is set. This method only reads the key; it never
        // writes it, so without a stored time nothing is sent.
        if (!LocalDataUtil.ItemOrderCheck(type)) return;
        string saveKey = string.Format("{0}_ItemOrderFlag_{1}", RecvGlobalValue.g_strUserNickName, type.ToString());

        string strTime = PlayerPrefs.GetString(saveKey);
        if (strTime.Length > 0)
        {
            DateTime lastTime = DateTime.Parse(strTime);
            // Days counts whole days, and the comparison is strictly greater than. With 30,
            // exactly 30 days does nothing and 31 days sends the request.
            int iRestTime = (int)((DateTime.Now - lastTime).Days);
            if (iRestTime > WaitDelayDay)
            {
                // The request carries OrderType.None and false, not the type that was checked.
                CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag(OrderType.None, false);
            }
        }
    }
    #endregion

    #region 1 팝업 체크 연월이 바뀐경우 초기화
    /// <summary>
    /// Returns early when the login year and month match the configured ignore values. Otherwise it
    /// sends GetInitOrderFlag when the login year is later than the last login's. If the last login
    /// was in month 12 of one year and the current login is in month 1 of the next, the year branch
    /// catches it where a month comparison would not. The month branch does not check that the
    /// years are equal.
    /// </summary>
    public static void PopUpTimeClear()
    {
  
        if (RecvGlobalValue.g_tUserLoginTime.Year == LocalVersion.g_iIgnoreSmartInitYear && RecvGlobalValue.g_tUserLoginTime.Month == LocalVersion.g_iIgnoreSmartInitMonth)
            return;

        if (RecvGlobalValue.g_tUserLoginTime.Year > RecvGlobalValue.g_tUserLastLoginTime.Year)
        {
            int iSate = LocalDataUtil.GetInitOrderFlag();
            CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag_Value(iSate);
        }
        else if (RecvGlobalValue.g_tUserLoginTime.Month > RecvGlobalValue.g_tUserLastLoginTime.Month)
        {
            int iSate = LocalDataUtil.GetInitOrderFlag();
            CommonWebPacketProcess.kInst.Send_Packet_ItemOrderFlag_Value(iSate);
        }
    }
    #endregion

    #region 메세지 박스(안내문)

    /// <summary>
    /// Returns false when the message has no string. Otherwise it shows an OK box; the string
    /// overload applies GetLineFeed a second time.
    /// </summary>
    public static bool ShowMessageBox(eGameMessage eMessage, OkButtonCallbackFun callFunc = null, OkButtonCallbackFun noCallFunc = null)
    {
        string strMsg = StringManager.GetGameMessage(eMessage);// 메세지를 스트링
        if (strMsg != null)
        {
            strMsg = GameUtil.GetLineFeed(strMsg);
            return ShowMessageBox(strMsg, eMessageBox.MSG_TYPE_OK, callFunc, noCallFunc);
        }

        return false;
    }
    public static bool ShowMessageBoxLocal(eLocalString eMessage, OkButtonCallbackFun callFunc = null, OkButtonCallbackFun noCallFunc = null)
    {
        string strMsg = StringManager.GetLocalString(eMessage);// 메세지를 스트링으로.
        if (strMsg != null)
        {
            strMsg = GameUtil.GetLineFeed(strMsg);
            return ShowMessageBox(strMsg, eMessageBox.MSG_TYPE_OK, callFunc, noCallFunc);
        }

        return false;
    }

    /// <summary>
    /// The sub-string is appended only when it is non-empty and the SDK zone is "dev". The
    /// separator is the two characters backslash and n, not a newline character.
    /// </summary>
    public static bool ShowMessageBoxLocalAddSubString(eLocalString eMessage, string subString, OkButtonCallbackFun callFunc = null, OkButtonCallbackFun noCallFunc = null)
    {
        string strMsg = StringManager.GetLocalString(eMessage);
        if (strMsg != null)
        {
            if(!string.IsNullOrEmpty(subString)  && NMSDKPlugin.instance.GetSDKZone() == "dev")
				strMsg = strMsg + "\\n(" + subString + ")";

            strMsg = GameUtil.GetLineFeed(strMsg);
            return ShowMessageBox(strMsg, eMessageBox.MSG_TYPE_OK, callFunc, noCallFunc);
        }

        return false;
    }

    /// <summary>
    /// Same as ShowMessageBoxLocal but with the YES_NO layout, so both buttons are shown.
    /// </summary>
    public static bool ShowMessageBoxLocalYesNo(eLocalString eMessage, OkButtonCallbackFun callFunc = null, OkButtonCallbackFun noCallFunc = null)
    {
        string strMsg = StringManager.GetLocalString(eMessage);// 메세지를 스트링으로.
        if (strMsg != null)
        {
            strMsg = GameUtil.GetLineFeed(strMsg);
            return ShowMessageBox(strMsg, eMessageBox.MSG_TYPE_YES_NO, callFunc, noCallFunc);
        }

        return false;
    }

    public static bool ShowMessageBoxLocalYesNoAddSubString(eLocalString eMessage, string subString, OkButtonCallbackFun callFunc = null, OkButtonCallbackFun noCallFunc = null)
    {
        string strMsg = StringManager.GetLocalString(eMessage);// 메세지를 스트링으로.
        if (strMsg != null)
        {
            if (!string.IsNullOrEmpty(subString)  && NMSDKPlugin.instance.GetSDKZone() == "dev")
				strMsg = strMsg + "\\n(" + subString + ")";

            strMsg = GameUtil.GetLineFeed(strMsg);
            return ShowMessageBox(strMsg, eMessageBox.MSG_TYPE_YES_NO, callFunc, noCallFunc);
        }

        return false;
    }

    /// <summary>
    /// This overload passes eType and eUIStringIndex through. MESSAGE_SELL_CHECK_PRICE is formatted
    /// with g_SellItemPrice as argument {0}, so a text "Sell for {0}?" with price 500 becomes "Sell
    /// for 500?".
    /// </summary>
    public static bool ShowMessageBox(eGameMessage eMessage, eMessageBox eType, OkButtonCallbackFun callFunc = null, OkButtonCallbackFun noCallFunc = null, int? eUIStringIndex = null)
    {
        string strMsg = StringManager.GetGameMessage(eMessage);// 메세지를 스트링
        if (strMsg == null) return false;

        strMsg = GameUtil.GetLineFeed(strMsg);

        //팔기 특수
        if (eMessage == eGameMessage.MESSAGE_SELL_CHECK_PRICE)
        {
            strMsg = string.Format(strMsg, RecvGlobalValue.g_SellItemPrice);
        }

        if (strMsg != null)
        {
            return ShowMessageBox(strMsg, eType, callFunc, noCallFunc, eUIStringIndex);
        }

        return false;
    }

    #endregion

    static GameObject m_OkMessageBoxPrefab = null;      // 경고창 없는 상태에서 처음 시작하기 위해 붙이는 창
    static GameObject m_SmartPopupPrefab = null;        //스마트 팝업 UI
    static GameObject m_SmartPopup_SetPrefab = null;    //스마트 팝업 UI
    static GameObject m_smartPopup_TitleSetPrefab = null;   //스마트 팝업 UI
    static GameObject m_NetCheckerPrefab = null;        //네트웍 체커
    static GameObject m_SmartPopupAttendPrefab = null;

    /// <summary>
    /// The single open message box. ShowMessageBox hides any previous one before creating a new
    /// one.
    /// </summary>
    static GameObject m_CurMessageBox = null;
    /// <summary>
    /// Created once by CreateWarnning. Nothing in this class clears it, so later calls do nothing.
    /// </summary>
    static GameObject m_CurWarnningUI = null;

    public static GameObject m_CurSmartPopup = null;
    public static NetChecker m_CurNetCheker = null;

    /// <summary>
    /// Must be assigned before ShowMessageBox is used; while it is null, that method returns false
    /// and shows nothing.
    /// </summary>
    public static Transform g_MessageBoxRoot;

    public static bool g_bOnClosePanel = false;

    /// <summary>
    /// The callbacks of the current message box. This class only stores and clears them;
    /// HideMessageBox and every new ShowMessageBox reset them.
    /// </summary>
    public static OkButtonCallbackFun m_callbackFun = null;
    public static OkButtonCallbackFun m_noCallbackFun = null;
    public static OkButtonCallbackFun m_SmartNoCallbackFun = null;


    /// <summary>
    /// Loads each prefab only when it is still null, so repeated calls are cheap. It resets both
    /// attendance flags on every call. The attendance prefab comes from a bundle or from a path,
    /// depending on g_bIsUseBundle.
    /// </summary>
    public static void Init() // 처음 시작하기 위해 붙이는 창 기본적으로 등록해 줌
    {
        attendSmart = false;
        GuildButtonattendSmart = false;

        if (m_OkMessageBoxPrefab == null)
        {
            m_OkMessageBoxPrefab = ResourceManager.Load<GameObject>("LocalWidget/GlobalMessageBox");
        }

        if (m_SmartPopupPrefab == null)
        {
            m_SmartPopupPrefab = ResourceManager.Load<GameObject>("LocalWidget/SmartPopupBox");
        }

        if (m_SmartPopup_SetPrefab == null)
        {
            m_SmartPopup_SetPrefab = ResourceManager.Load<GameObject>("LocalWidget/SmartPopupBox_Set");
        }
        if (m_smartPopup_TitleSetPrefab == null)
        {
            m_smartPopup_TitleSetPrefab = ResourceManager.Load<GameObject>("LocalWidget/SmartPopupBox_TitleSet");
        }
        if (m_NetCheckerPrefab == null)
        {
            m_NetCheckerPrefab = ResourceManager.Load<GameObject>("LocalWidget/NetChecker");
        }
        if (m_SmartPopupAttendPrefab == null)
        {
            if (GlobalVersionDefine.g_bIsUseBundle == false)
            {
                m_SmartPopupAttendPrefab = ResourceManager.Load<GameObject>("Prefeb/UI/SmartPopupAttend");
            }
            else
            {
                m_SmartPopupAttendPrefab = ResourceManager.LoadFromFirst<GameObject>("UI", "SmartPopupAttend");
            }
        }
    }

    #region 현금 OkButton(확인버튼)
    /// <summary>
    /// Runs in this order: ensure the prefab, require the root, hide the intro, close the previous
    /// box, configure the prefab's labels and buttons, then instantiate, register, parent and layer
    /// the copy. The callbacks are stored last, after HideMessageBox has cleared the old ones.
    /// </summary>
    public static bool ShowMessageBox(string message, eMessageBox eType = eMessageBox.MSG_TYPE_OK, OkButtonCallbackFun callFunc = null, OkButtonCallbackFun noCallFunc = null, int? eUIStringIndex = null, string custMessage1 = null, string custMessage2 = null)
    {

        if (m_OkMessageBoxPrefab == null)
        {
            Init();
        }
        if (m_OkMessageBoxPrefab == null) { return false; }
        if (g_MessageBoxRoot == null) { return false; }

        if (LoadingCharSelectScene.kInst)
            LoadingCharSelectScene.kInst.HideIntro();

        // HideMessageBox also nulls both callbacks, which is why the new ones are assigned only at
        // the end.
        HideMessageBox();

        message = GameUtil.GetLineFeed(message);

        // The component is taken from the prefab, not from an instance. The changes below
        // therefore modify the prefab and carry into every later instance until they are changed
        // again. An eType that matches no branch keeps the previous call's labels and layout.
        GlobalMessageBox msgBox = m_OkMessageBoxPrefab.GetComponent<GlobalMessageBox>();

        if (msgBox != null)
        {
            msgBox.MessageLabel.text = message;

            if (eType == eMessageBox.MSG_TYPE_OK)
            {
                var string_OK = StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK);
                if (string_OK == null)
                    msgBox.OK_Button_Label.text = "OK";
                else
                    msgBox.OK_Button_Label.text = string_OK;

                msgBox.NO_ButtonLabel.text = StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CANCEL);

                //위치 조점
                Vector3 v = msgBox.OkButton.transform.localPosition;
                // The OK layout centres the OK button and hides No.
                v.x = 0;
                msgBox.OkButton.transform.localPosition = v;
                msgBox.NoButton.SetActive(false);
            }
            else if (eType == eMessageBox.MSG_TYPE_IN_OUT)
            {
                msgBox.OK_Button_Label.text = StringManager.GetUIString(eUIString.UISTRING_BUTTON3);
                msgBox.NO_ButtonLabel.text = StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CANCEL);

                //위치 조점
                Vector3 v = msgBox.OkButton.transform.localPosition;
                // The OK button is mirrored across the centre from No: No at x 120 puts OK at x
                // -120.
                v.x = msgBox.NoButton.transform.localPosition.x * -1;
                msgBox.OkButton.transform.localPosition = v;
                msgBox.NoButton.SetActive(true);
            }
            else if (eType == eMessageBox.MSG_TYPE_YES_NO)
            {
                msgBox.OK_Button_Label.text = StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_OK);
                msgBox.NO_ButtonLabel.text = StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CANCEL);

                //위치 조점
                Vector3 v = msgBox.OkButton.transform.localPosition;
                v.x = msgBox.NoButton.transform.localPosition.x * -1;
                msgBox.OkButton.transform.localPosition = v;
                msgBox.NoButton.SetActive(true);
            }
            else if (eType == eMessageBox.MSG_TYPE_YES_USER_STRING_NO)
            {
                // This layout needs eUIStringIndex. Without it, a warning is logged and the OK
                // label is left blank.
                if (eUIStringIndex.HasValue)
                {
                    msgBox.OK_Button_Label.text = StringManager.GetUIString((eUIString)eUIStringIndex.Value);
                }
                else
                {
                    MGDebug.LogWarning(eLogType.System, "OK Button String Missing");
                    msgBox.OK_Button_Label.text = string.Empty;
                }

                msgBox.NO_ButtonLabel.text = StringManager.GetLocalString(eLocalString.LOCAL_BUTTON_CANCEL);

                //위치 조점
                Vector3 v = msgBox.OkButton.transform.localPosition;
                v.x = msgBox.NoButton.transform.localPosition.x * -1;
                msgBox.OkButton.transform.localPosition = v;
                msgBox.NoButton.SetActive(true);
            }
            else if (eType == eMessageBox.MSG_TYPE_CUSTOMIZING)
            {
                msgBox.OK_Button_Label.text = custMessage1;
                msgBox.NO_ButtonLabel.text = custMessage2;

                Vector3 v = msgBox.OkButton.transform.localPosition;
                v.x = msgBox.NoButton.transform.localPosition.x * -1;
                msgBox.OkButton.transform.localPosition = v;
                msgBox.NoButton.SetActive(true);
            }
        }

        // Instantiated after the prefab edits so the copy carries them.
        m_CurMessageBox = UnityEngine.Object.Instantiate(m_OkMessageBoxPrefab) as GameObject;

        if (m_CurMessageBox == null) { return false; }

        //스택에 넣어놓자.
        GameFramework.Instance.Panel_add(m_CurMessageBox.gameObject);

        //생성된 오브젝트를 복제해서 그안에 넣는다.
        m_CurMessageBox.transform.parent = g_MessageBoxRoot;
        m_CurMessageBox.transform.localScale = Vector3.one;
        m_CurMessageBox.transform.localPosition = new Vector3(0, 0, -100);

        // Needs m_CurMessageBox already created, because it sets that object's layer and panel
        // depth.
        SetGlobalMessageDepth();

        m_callbackFun = callFunc;
        m_noCallbackFun = noCallFunc;

        return true;
    }
    #endregion

    public static bool m_bIsIngame_ChttingMsg = false;

    /// <summary>
    /// Clears the in-game chat flag first and sets it again only in-game with a chat panel. In that
    /// case the box uses UI_Tutorial with depth chat+10, so 30 becomes 40. In-game without chat it
    /// uses UI_2 at depth 45. Outside the game it uses UI_Tutorial at 120 when a smart popup is
    /// open, otherwise 45. The box root needs a UIPanel.
    /// </summary>
    private static void SetGlobalMessageDepth()
    {
        ShowChatting_Ingame(false);

        if (GameManager.instance != null)
        {
            // 인게임 상황에선 Chatting 창과 분리조작 해주어야 함.
            if (ChattingPanel.instance != null)
            {
                ShowChatting_Ingame(true);
                
                NGUITools.SetLayer(m_CurMessageBox, LayerMask.NameToLayer("UI_Tutorial"));
                int iParentDepth = ChattingPanel.instance.GetComponent<UIPanel>().depth;
                m_CurMessageBox.transform.GetComponent<UIPanel>().depth = iParentDepth + 10;
            }
            else
            {
                NGUITools.SetLayer(m_CurMessageBox, LayerMask.NameToLayer("UI_2"));
                m_CurMessageBox.transform.GetComponent<UIPanel>().depth = 45;
            }
        }
        else
        {
            NGUITools.SetLayer(m_CurMessageBox, LayerMask.NameToLayer("UI_Tutorial"));

            if (m_CurSmartPopup != null)
            {
                m_CurMessageBox.transform.GetComponent<UIPanel>().depth = 120;
            }
            else
            {
                m_CurMessageBox.transform.GetComponent<UIPanel>().depth = 45;
            }
        }
    }



    /// <summary>
    /// Unlike HideSmartPoup, this both closes the panel and destroys the object. The callbacks are
    /// cleared even when no box is open.
    /// </summary>
    public static void HideMessageBox()
    {
        if (m_CurMessageBox != null)
        {
            GameFramework.Instance.Panel_close(string.Empty, PanelType.None);

            UnityEngine.Object.Destroy(m_CurMessageBox);
            m_CurMessageBox = null;
        }

        m_callbackFun  = null;
        m_noCallbackFun = null;
    }

    public static bool GetIsShowMessageBox()
    {
        return m_CurMessageBox != null;
    }

    /// <summary>
    /// Parents a single warning instance under the given transform. Once it exists, later calls do
    /// nothing.
    /// </summary>
    public static void CreateWarnning(Transform parent)
    {
        if (GameManager.instance == null) { return; }
        if (GameManager.instance.WarnningUI == null) { return; }
        if (m_CurWarnningUI != null) { return; }

        m_CurWarnningUI = UnityEngine.Object.Instantiate(GameManager.instance.WarnningUI) as GameObject;

        m_CurWarnningUI.transform.parent = parent;
        m_CurWarnningUI.transform.localPosition = Vector3.zero;
        m_CurWarnningUI.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Keeps at most one checker. If the instance has no NetChecker component, the field stays null
    /// and the next call creates another object.
    /// </summary>
    public static void ShowNetChecker()
    {
        if (m_CurNetCheker != null) { return; }

        if (m_NetCheckerPrefab == null)
        {
            Init();
        }

        GameObject obj = UnityEngine.Object.Instantiate(m_NetCheckerPrefab) as GameObject;

        if (obj != null)
        {
            m_CurNetCheker = obj.GetComponent<NetChecker>();
        }
    }
    /// <summary>
    /// Destroys the checker's whole GameObject, not just the component, and frees the slot for
    /// ShowNetChecker.
    /// </summary>
    public static void HideNetChker()
    {
        if (m_CurNetCheker != null)
        {
            UnityEngine.Object.Destroy(m_CurNetCheker.gameObject);
            m_CurNetCheker = null;
        }
    }

    /// <summary>
    /// Only records the flag. SetGlobalMessageDepth drives it each time a message box opens.
    /// </summary>
    public static void ShowChatting_Ingame(bool isShow)
    {
        m_bIsIngame_ChttingMsg = isShow;
    }
}
