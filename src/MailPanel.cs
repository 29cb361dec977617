/*
 * Runs the mailbox panel. It requests the player's posts and packages from the web server, turns
 * each JSON record into a MailInfo, and builds category tabs and mail rows in NGUI grids. A claim
 * goes out through one of three requests: posts, packages or guild rewards. Each reply coroutine
 * applies rewards to the shared RecvGlobalValue state, gathers a per-type summary in dic_Receive,
 * removes claimed mails and redraws. Instance flags collect what changed, so the close path can
 * refresh other panels before the object is destroyed. While a reply is pending, g_bPacketLoad and
 * isReceivingMail block another claim.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using System;

/// <summary>
/// One live panel at a time is kept in the static instance field. While that panel is alive, it
/// also holds the UICamera generic event handler.
/// </summary>
public class MailPanel : MonoBehaviour
{
    /// <summary>
    /// Points at the live panel. The first Awake sets it, and OnDestroy clears it only when the
    /// object being destroyed is that same panel.
    /// </summary>
    public static MailPanel instance;

    /// <summary>
    /// Holds whatever UICamera.genericEventHandler was before Start took it over, so that OnDestroy
    /// can put it back.
    /// </summary>
    private GameObject m_kOldgenericEventHandler = null;

    /// <summary>
    /// UpdateItemUI instantiates this once for each listed mail. The MailItem component is added at
    /// runtime rather than read from the prefab.
    /// </summary>
    public GameObject mailItemPrefab;
    /// <summary>
    /// UpdateUI instantiates this once for each tab and adds a MailCategory component at runtime.
    /// </summary>
    public GameObject mailCategoryPrefab;

    // 로컬 사용 위젯 아틀라스
    public UIAtlas LocalWidgetAtlas = null;

    // 로컬 사용 파츠 아틀라스
    public UIAtlas PartsAtlas = null;

    // 초상화 아틀라스
    public UIAtlas PortraitAtlas = null;

    // 캐쉬 샵 아틀라스
    public UIAtlas CashShopAtlas = null;

    // 탑 메뉴 아틀라스
    public UIAtlas TopMenuAtlas = null;

    /// <summary>
    /// A static request for which tab to open first. When it holds anything other than Count,
    /// Recv_Packet_PostSelect uses it instead of the computed default and then resets it to Count.
    /// The request therefore applies to only one list load.
    /// </summary>
    public static MailCategoryType startCategoryType = MailCategoryType.Count;

    /// <summary>
    /// The tab being viewed; receive-all and redraws read it. Count means no tab has been chosen
    /// yet. Recv_Packet_PostSelect lowers it to any smaller category value it meets, relying on the
    /// enum's numeric order.
    /// </summary>
    private MailCategoryType currentCategoryType = MailCategoryType.Count;

    /// <summary>
    /// Holds every post and package from the last list reply. Recv_Packet_PostSelect clears and
    /// refills it, claim replies remove entries one by one, and UpdateItemUI sorts it in place
    /// before drawing.
    /// </summary>
    private List<MailInfo> mailInfoList = new List<MailInfo>();

    /// <summary>
    /// The IDs sent in the pending post or package claim. The reply coroutine walks this list
    /// rather than the keys in the reply, so a result for an ID that was not sent is never looked
    /// at.
    /// </summary>
    private List<long> receivingMailIDList;
    /// <summary>
    /// True from a successful post or package send until that reply's coroutine starts. Both send
    /// methods refuse to send while it is set.
    /// </summary>
    private bool isReceivingMail = false;

    /// <summary>
    /// Set when a claimed NPC or item is missing from the player's collection records.
    /// DestroyThisObject then asks CollectionPanel to refresh.
    /// </summary>
    private bool m_bGetNewCollectionItem = false;

    // 맵 갱신을 위해 필요한 값
    private bool m_bNeedModelRefresh = false;

    /// <summary>
    /// One line of the receipt summary: a display name, a running amount, and the unit text printed
    /// after the amount.
    /// </summary>
    private class RecvMessageData
    {
        /// <summary>
        /// Display name for the summary line; it stays null if the table lookup in RecivePost
        /// fails.
        /// </summary>
        public string itemName;
        public int count;
        public string measure;
    }

    /// <summary>
    /// The receipt summary keyed by item type, so several mails of one type merge into one line.
    /// RecivePost fills it, and the two View methods read it and then clear it.
    /// </summary>
    private Dictionary<MailItemType, RecvMessageData> dic_Receive = new Dictionary<MailItemType, RecvMessageData>();

    /// <summary>
    /// Shows the draw result effect for lottery and guild gacha rewards. Start hides it; ShowEffect
    /// is called for each drawn NPC.
    /// </summary>
    public LotteryResultPanel lotteryResultPanel;
    /// <summary>
    /// Found by child path in Start. UpdateItemUI shows it only on non-package tabs that list at
    /// least one mail allowing receive-all.
    /// </summary>
    private GameObject Button_RecieveAll;
    /// <summary>
    /// Set by OnClickReceiveAll when it skips a mail that must be claimed by hand. The next
    /// summary, or the empty-list message in a send method, shows MESSAGE_MAIL_MANUALRECEIVE once
    /// and clears it.
    /// </summary>
    private bool DoNotReceiveAllMessage = false;

    /// <summary>
    /// Set at the start of every post or package reply, whatever its result. On close it triggers
    /// the mission panel refreshes; guild replies never set it.
    /// </summary>
    private bool m_bGetMail = false;
    /// <summary>
    /// CloseCallBack copies g_bNeedRefreshInfo into this before clearing the global.
    /// DestroyThisObject uses it to refresh the hero and party lists.
    /// </summary>
    private bool m_bNeedCharRefresh = false;

    /// <summary>
    /// Marks that the pending claim came from receive-all. The reply then shows the text-only
    /// summary and reloads the whole list, instead of redrawing from the local list.
    /// </summary>
    private bool isReceiveAll = false;
    /// <summary>
    /// Set when a Discount mail is part of the pending claim. A successful reply turns it into
    /// g_bNeedRefreshInfo, so character data is fetched again when the panel closes.
    /// </summary>
    private bool isReceiveNextCharDataCall = false;
    /// <summary>
    /// Set when the reply reports code 98 for a mail. While it is set, RemoveMailInfo keeps mails
    /// in the list and Friend summaries take the zero-count path. The View methods clear it.
    /// </summary>
    private bool recvPost_FriendPoint_Over = false;

    /// <summary>
    /// Keeps a single panel. A second copy destroys itself before registering. Its own OnDestroy
    /// then returns early because instance is not that copy, so the live panel's handler and title
    /// stay in place.
    /// </summary>
    private void Awake()
    {
        if (null != instance)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        instance = this;

        // The title bar's close button is wired to OnClickClose and drawn on this panel's layer.
        // Sprite height and label text are set before Start runs.
        PanelTitle.ShowPanelTitle(PanelType.Mail, false, OnClickClose, gameObject.layer);
        SetSpriteSize();
        SetLabelString();

        // Only the panel that passed the singleton check reaches this registration.
        GameFramework.Instance.Panel_add(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // The previous handler is saved before being replaced. OnDestroy restores this saved
        // value, so these two lines must stay in this order.
        m_kOldgenericEventHandler = UICamera.genericEventHandler;
        UICamera.genericEventHandler = gameObject;

        // Each FindChild segment must exist. Reading gameObject on a null result throws, so these
        // names must match the prefab exactly, including the spelling Recevie.
        Button_RecieveAll = transform.FindChild("Group_Background").FindChild("Button_RecevieAll").gameObject;

        lotteryResultPanel.gameObject.SetActive( false );

        // The list request goes out first, and its reply builds the tabs. The character refresh
        // below only affects the snapshots that UnitSet takes.
        Send_Packet_PostSelect();

        // If character data is marked stale, it is fetched first and UnitSet runs as the
        // completion callback, so the snapshots come from fresh data. The flag is cleared before
        // the request goes out.
        if( true == RecvGlobalValue.g_bNeedRefreshInfo )
        {
            RecvGlobalValue.g_bNeedRefreshInfo = false;
            CommonWebPacketProcess.kInst.Send_Packet_CharInfo( UnitSet );
        }
        else
        {
            UnitSet();
        }
    }

    /// <summary>
    /// Takes a snapshot of the received item and NPC dictionaries into the Old dictionaries. A
    /// dictionary is created only while its Old field is null, so an earlier snapshot is kept.
    /// Entries are added into a new dictionary, so later additions to the live dictionaries do not
    /// appear in it.
    /// </summary>
    void UnitSet()
    {
        if (null == RecvGlobalValue.g_listOldRecvItems)
        {
            RecvGlobalValue.g_listOldRecvItems = new Dictionary<long, RecvItemData>();
            // The keys come from a dictionary, so Add never meets a duplicate here.
            foreach (var itemData in RecvGlobalValue.g_listRecvItems)
            {
                RecvGlobalValue.g_listOldRecvItems.Add(itemData.Key, itemData.Value);
            }
        }

        if (null == RecvGlobalValue.g_listOldRecvNpcs)
        {
            RecvGlobalValue.g_listOldRecvNpcs = new Dictionary<long, RecvNpcData>();
            foreach (var npcData in RecvGlobalValue.g_listRecvNpcs)
            {
                RecvGlobalValue.g_listOldRecvNpcs.Add(npcData.Key, npcData.Value);
            }
        }
    }

    /// <summary>
    /// Only the registered panel undoes shared state. A duplicate rejected in Awake returns at once
    /// and leaves the handler, title and flags alone.
    /// </summary>
    void OnDestroy()
    {
        if (instance != this)
        {
            return;
        }

        // For the live panel, the previous handler is restored first. g_bPacketLoad is also
        // cleared, so a reply still pending does not block other panels.
        UICamera.genericEventHandler = m_kOldgenericEventHandler;

        // The title bar shown in Awake is hidden together with the panel.
        PanelTitle.HidePanelTitle();

        RecvGlobalValue.g_bPacketLoad = false;

        instance = null;
    }

    /// <summary>
    /// Rebuilds the tab strip from mailInfoList and draws the rows of one tab. Count maps to Life,
    /// so an unset choice still opens a tab. HasCategoryMail tells each tab whether it has mail.
    /// Only the chosen tab is preselected and has its rows built; currentCategoryType itself is
    /// left unchanged.
    /// </summary>
    private void UpdateUI(MailCategoryType _category)
    {
        MailCategoryType category = _category;
        if (category == MailCategoryType.Count)
        {
            category = MailCategoryType.Life;
        }

        Transform group = transform.Find("Group_Item");
        UIGrid gridTab = group.Find("Grid_Tab").GetComponent<UIGrid>();

        // reset
        while (gridTab.transform.childCount > 0)
        {
            // DestroyImmediate is required here. The loop waits for childCount to drop, and a
            // deferred Destroy leaves the children attached until the frame ends, so the loop
            // would never finish.
            DestroyImmediate(gridTab.transform.GetChild(0).gameObject);
        }

        // 기간 내 모든 메일(Life ~ Package)
        for (MailCategoryType i = MailCategoryType.Life; i < MailCategoryType.Expired; ++i)
        {
            // A MailCategory component is added to each fresh tab instance. The click handler is
            // attached before UpdateItem fills in the category and its has-mail state.
            MailCategory newCategoryItem = (Instantiate(mailCategoryPrefab) as GameObject).AddComponent<MailCategory>();
            newCategoryItem.clickHandler = OnClickCategory;
            newCategoryItem.UpdateItem(i, HasCategoryMail(i));
            // Reparenting keeps the world scale, so the local scale is reset to one afterwards to
            // match the grid.
            newCategoryItem.transform.parent = gridTab.transform;
            newCategoryItem.transform.localScale = Vector3.one;

            // Tabs are created in enum order from Life up to, but not including, Expired. The tab
            // whose value equals the chosen category is the one preselected.
            if (i == category)
            {
                // startsActive is read when the toggle starts, so it is set on the new tab before
                // that. The chosen tab's rows are drawn at once rather than waiting for a click.
                newCategoryItem.GetComponent<UIToggle>().startsActive = true;
                UpdateItemUI(i);
            }
        }

        // Lays out the freshly added tabs once all of them exist.
        gridTab.Reposition();
    }

    /// <summary>
    /// Draws the rows of one tab. The Package tab shows every package whatever its own category.
    /// Every other tab shows non-package mails whose category matches. The receive-all button
    /// starts hidden and is shown by the first listed mail that allows receive-all, never on the
    /// Package tab.
    /// </summary>
    private void UpdateItemUI(MailCategoryType category)
    {
        Transform group = transform.Find("Group_Item");

        Button_RecieveAll.SetActive(false);

        UIGrid gridItem = group.Find("Grid_Item").GetComponent<UIGrid>();

        // reset
        while (gridItem.transform.childCount > 0)
        {
            DestroyImmediate(gridItem.transform.GetChild(0).gameObject);
        }

        // The list is sorted in place on every draw, so mailInfoList keeps SortMailItemGetTime
        // order afterwards.
        mailInfoList.Sort(SortMailItemGetTime);

        foreach (MailInfo mailInfo in mailInfoList)
        {
            // On the Package tab the category match is bypassed, and the isPackage checks below
            // decide alone.
            if (mailInfo.categoryType != category && category != MailCategoryType.Package)
                continue;

            if (category == MailCategoryType.Package)
            {
                if (mailInfo.isPackage == false)
                    continue;
            }
            else
            {
                if (mailInfo.isPackage == true)
                    continue;
            }

            // Once the button is active this check is skipped, so one eligible mail is enough to
            // show it.
            if (Button_RecieveAll.activeInHierarchy == false)
            {
                if (mailInfo.canReceiveAll == true)
                {
                    if (category != MailCategoryType.Package)
                        Button_RecieveAll.SetActive(true);
                    else
                        Button_RecieveAll.SetActive(false);
                }
            }

            // Rows are added in sorted list order, and Reposition lays them out in that order.
            MailItem newMailItem = (Instantiate(mailItemPrefab) as GameObject).AddComponent<MailItem>();
            // Each row calls OnClickReceive with its own mail ID.
            newMailItem.receiveHandler = OnClickReceive;
            newMailItem.transform.parent = gridItem.transform;
            newMailItem.transform.localScale = Vector3.one;

            newMailItem.LocalWidgetAtlas = LocalWidgetAtlas;
            newMailItem.PartsAtlas = PartsAtlas;
            newMailItem.PortraitAtlas = PortraitAtlas;
            newMailItem.CashShopAtlas = CashShopAtlas;
            newMailItem.TopMenuAtlas = TopMenuAtlas;

            newMailItem.UpdateItem(mailInfo);
        }

        // After the rebuild the scroll view returns to its starting position, so no offset carries
        // over from the previous tab.
        gridItem.Reposition();
        gridItem.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Comparison for List.Sort. A mail whose expiry is earlier than its post date goes after every
    /// mail where that is not so. Within the same group, the earlier expiry comes first and ties go
    /// to the lower ID. Example: A expires on day 3 and B on day 5, both posted on day 1, so A
    /// sorts first; if B's expiry came before its post date, B would sort last.
    /// </summary>
    private int SortMailItemGetTime(MailInfo a, MailInfo b)
    {
        // The difference of expire and post date, in seconds. It is negative only when the expiry
        // comes before the post date; the current time plays no part.
        double remainTimeA = (a.expireDate - a.postDate).TotalSeconds;
        double remainTimeB = (b.expireDate - b.postDate).TotalSeconds;
        if (remainTimeA < 0 && 0 <= remainTimeB)
            return 1;

        if (0 <= remainTimeA && remainTimeB < 0)
            return -1;

        // When two mails share an expiry, the ID decides, so the order is the same on every sort.
        if (a.expireDate.CompareTo(b.expireDate) == 0)
            return (a.ID.CompareTo(b.ID));
        else
            return (a.expireDate.CompareTo(b.expireDate));
    }

    /// <summary>
    /// Wired to the title bar's close button in Awake. It asks the framework to close panels, using
    /// an empty name and PanelType.None, rather than destroying this object.
    /// </summary>
    private void OnClickClose()
    {
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    /// <summary>
    /// If a reward marked character data stale, the data is reloaded first and DestroyThisObject
    /// runs as the packet callback, so other panels refresh from new data. Otherwise the object is
    /// destroyed at once. The global flag is cleared before the request.
    /// </summary>
    private void CloseCallBack()
    {
        if (true == RecvGlobalValue.g_bNeedRefreshInfo)
        {
            m_bNeedCharRefresh = RecvGlobalValue.g_bNeedRefreshInfo;

            RecvGlobalValue.g_bNeedRefreshInfo = false;
            CommonWebPacketProcess.kInst.Send_Packet_CharInfo(DestroyThisObject);
        }
        else
        {
            DestroyThisObject();
        }
    }

    /// <summary>
    /// Pushes the changes collected while the panel was open out to other panels, then destroys
    /// this object. Each refresh first checks the other panel's static instance, so panels that are
    /// not open are skipped.
    /// </summary>
    private void DestroyThisObject()
    {
        // 나갈떄 Avatar 및 모델을 갱신한다.
        SceneMain.ms_bUnitLoadRefresh = m_bNeedModelRefresh;


        // Set during reply handling when a claimed NPC or item is new to the player's collection.
        if (true == m_bGetNewCollectionItem)
        {
            if (null != CollectionPanel.instance)
            {
                CollectionPanel.instance.RefreshCollection();
            }
        }

        // m_bGetMail is set by any post or package reply, including failed ones, so the mission
        // panels refresh even when nothing was granted.
        if (true == m_bGetMail)
        {
            // 미션 refresh
            if (null != MissionPanel.instance)
                MissionPanel.instance.RefreshPacketLoadCallBack();
            if (null != MissionAchievementPanel.instance)
                MissionAchievementPanel.instance.RefreshPacketLoadCallBack();
            if (null != MissionQuestPanel.instance)
                MissionQuestPanel.instance.RefreshPacketLoadCallBack();
        }

        // m_bNeedCharRefresh comes from CloseCallBack, which copies it from g_bNeedRefreshInfo.
        if (true == m_bNeedCharRefresh)
        {
            // 파티리스트 refresh
            if (null != HeroStatusPanel.instance)
                HeroStatusPanel.instance.UpdatePartsListUI();

            if (null != PartyStatusPanel.instance)
                PartyStatusPanel.instance.RefreshNpcList();
        }

        // The NPC admin panel refreshes if mail was received or character data was reloaded.
        if (true == (m_bGetMail || m_bNeedCharRefresh))
        {
            NPCAdmin kAdmin = NPCAdmin.instance;
            if (null != kAdmin) {
                kAdmin.PanelRefresh();
            }
        }


        // 연출판을 위한 카운트
        int iWindowCount = 0;
        // Claimed mails were removed from mailInfoList, so this counts only the unclaimed mails
        // with content_index 113. One cutscene entry is dequeued for each of them.
        foreach (MailInfo mailinfo in mailInfoList)
        {
            if (mailinfo.content_index == 113) // 동료 레벨업 우편
            {
                iWindowCount++; //카운트 증가
            }
        }

        // 연출판 더 보여줄것이 있는지 확인
        if (0 < iWindowCount)
        {
            for (int i = 0; i < iWindowCount; ++i)
            {
                // 연출 카운트가 0이면 닫아도 된다는 것이다.
                CutScene.NPCLevelUpDequeuingAtListEnd();
            }
        }

        // The top menu's new-mail icon is cleared on every close, even if mail remains.
        TopMenuPanel.ShowMailNewIcon(false);

        // 씬이 넘어가서 삭제가 되지 않을수도 있으니, 즉시 삭제하도록.
        GameObject.DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Collects the IDs of mails in the open tab that may be claimed together and sends them as one
    /// post claim. Mails that disallow receive-all are skipped and remembered for a later notice.
    /// On the Friend tab, friend points are added up in list order, and any mail that would push
    /// the total past the global maximum is skipped; a smaller later mail can still fit.
    /// </summary>
    private void OnClickReceiveAll()
    {
        // g_bPacketLoad is true from a claim send until its reply arrives. A click during that
        // time only shows the loading message.
        if (true == RecvGlobalValue.g_bPacketLoad)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PACKET_LOADING, null, null);
            return;
        }

        // The Package tab has no receive-all. This guard returns before the loading icon is shown.
        if (currentCategoryType == MailCategoryType.Package)
        {
            // Package 카테고리는 모두 받기 기능이 동작하지 않도록
            return;
        }
        DataLoadingIcon.ShowLoadingIcon(true);

        // 우편함 모두 받기
        List<long> mailIDList = new List<long>();

        // The friend point maximum is read whatever tab is open, but its value is used only in the
        // Friend branch below.
        GlobalData FriendShipPointMax;
        GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_FriendShip_Point_Max, out FriendShipPointMax);
        int CurrentFriendShipPoint = RecvGlobalValue.g_kRecvUserData.iFriendPoint;

        foreach (MailInfo mailInfo in mailInfoList)
        {
            // Only mails whose categoryType equals the open tab are taken. The Package tab already
            // returned above, so the non-Package check below always runs and drops package mails.
            if (mailInfo.categoryType != currentCategoryType)
                continue;

            if (currentCategoryType != MailCategoryType.Package)
            {
                if (mailInfo.isPackage == true)
                    continue;
            }

            if (mailInfo.canReceiveAll == false)
            {
                DoNotReceiveAllMessage = true;
                continue;
            }

            // Example: 90 points held, a maximum of 100, and mails of 5, 8 and 3 in list order.
            // 90+5=95 is accepted; 95+8=103 is over the maximum and skipped; 95+3=98 is accepted.
            // Two IDs are sent.
            if( currentCategoryType == MailCategoryType.Friend )
            {
                //우정포인트일 경우. 우편 보상 개수에 제한이 있다.
                if( CurrentFriendShipPoint + mailInfo.count > FriendShipPointMax.Value )
                {
                    continue;
                }
                else
                {
                    CurrentFriendShipPoint += mailInfo.count;
                }
            }

            // A Discount mail in the batch makes a successful reply mark character data for
            // reload.
            if( mailInfo.itemType == MailItemType.Discount )
            {
                isReceiveNextCharDataCall = true;
            }
            mailIDList.Add(mailInfo.ID);
        }


        // On the Friend tab, an empty list means no mail was eligible or none fit under the
        // maximum. The cap message is shown and the loading icon hidden. On other tabs an empty
        // list goes on to Send_Packet_ReceivePost, which shows its own message.
        if( currentCategoryType == MailCategoryType.Friend )
        {
            if( mailIDList.Count < 1 )
            {
                string sMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_MESSAGE20);
                DynamicUIManager.ShowMessageBox( sMessage, eMessageBox.MSG_TYPE_OK, null, null ) ;
                DataLoadingIcon.ShowLoadingIcon(false);
                return;
            }
        }

        // isReceiveAll is set before sending, so the reply coroutine picks the receive-all summary
        // and the full reload.
        isReceiveAll = true;
        Send_Packet_ReceivePost(mailIDList);
    }

    /// <summary>
    /// Claims one mail. A guild mail goes to its own request with no capacity check. Any other mail
    /// must pass receiveCheck and is then sent as a one-item list to the post or package request,
    /// chosen by isPackage. An ID missing from mailInfoList does nothing.
    /// </summary>
    private void OnClickReceive(long mailID)
    {
        if (true == RecvGlobalValue.g_bPacketLoad)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PACKET_LOADING, null, null);
            return;
        }

        // 개별 메일 받기
        MailInfo mailInfo = FindMailInfo(mailID);
        if (mailInfo == null)
        {
            return;
        }

        // 길드 우편함은 별도의 처리 함수
        if (mailInfo.itemType == MailItemType.Guild)
        {
            // A guild claim shows no loading icon here, and its reply is handled by
            // Recv_Packet_GuildPostReceiveCo.
            Send_Packet_GuildPostReceive(mailID);
        }
        // 우편물을 수령할 공간이 있으면
        else if( receiveCheck(mailInfo.itemType, mailInfo.count) )
        {
            // The loading icon is hidden again at the start of the reply coroutine.
            DataLoadingIcon.ShowLoadingIcon(true);
            List<long> mailIDList = new List<long>();

            // Marks that the reply should trigger a character reload, as in receive-all.
            if( mailInfo.itemType == MailItemType.Discount )
            {
                isReceiveNextCharDataCall = true;
            }
            mailIDList.Add(mailID);

            // isPackage picks the endpoint. Package IDs come from package_seq and post IDs from
            // post_seq in the list reply.
            if (mailInfo.isPackage == false)
            {
                Send_Packet_ReceivePost(mailIDList);
            }
            else
            {
                Send_Packet_ReceivePackage(mailIDList);
            }
        }
    }

    /// <summary>
    /// Checks local limits before a single claim and shows the matching message when a limit is
    /// reached. Item compares held items with MaxItemCount. NPC and Lottery both compare held NPCs
    /// with MaxPartyCount, since a draw also adds an NPC in the reply. Friend checks that the
    /// mail's points fit under the global maximum. Every other type passes.
    /// </summary>
    private bool receiveCheck(MailItemType type, int mailinfo_Count)
    {
        switch (type)
        {
            case MailItemType.Item:
                // The check uses >=, so a player already at the limit is refused. Example: 50 held
                // items with MaxItemCount 50 refuses the claim; 49 allows it.
                if ((RecvGlobalValue.GetRecvItemCount()) >= GameFramework.Instance.MaxItemCount)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE11, null, null);
                    return false;
                }
                break;
            case MailItemType.NPC:
                if ((RecvGlobalValue.GetRecvNpcCount()) >= GameFramework.Instance.MaxPartyCount)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12, null, null);
                    return false;
                }
                break;
            case MailItemType.Lottery:
                if ((RecvGlobalValue.GetRecvNpcCount()) >= GameFramework.Instance.MaxPartyCount)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12, null, null);
                    return false;
                }
                break;
            case MailItemType.Friend:
                {
                    GlobalData FriendShipPointMax;
                    GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_FriendShip_Point_Max, out FriendShipPointMax);

                    // Example: 98 points held, a maximum of 100, and a mail of 3: 98+3=101 is over
                    // 100, so the claim is refused; a mail of 2 reaches exactly 100 and passes.
                    if( RecvGlobalValue.g_kRecvUserData.iFriendPoint + mailinfo_Count > FriendShipPointMax.Value )
                    {
                        DynamicUIManager.ShowMessageBox( StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_MESSAGE20), eMessageBox.MSG_TYPE_OK, null, null ) ;
                        return false;
                    }
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Only records the tab and redraws its rows. The tab strip built by UpdateUI is left as it is.
    /// </summary>
    private void OnClickCategory(MailCategoryType category)
    {
        currentCategoryType = category;

        UpdateItemUI(category);
    }

    /// <summary>
    /// Requests the full mailbox. The loading icon shown here is hidden first thing in the reply
    /// handler. Unlike the claim requests, this one sends no session and does not set
    /// g_bPacketLoad.
    /// </summary>
    void Send_Packet_PostSelect()
    {
        DataLoadingIcon.ShowLoadingIcon(true);

        string sendUrl = "Packet_PostSelect";

        JSONObject jsonProtocol = new JSONObject();

        // USERKEY and USERDB identify the player. Recv_Packet_PostSelect parses the reply.
        jsonProtocol.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonProtocol.Add("USERDB", RecvGlobalValue.g_iUserDBID);

        string strProtocol = jsonProtocol.ToString();

        WebPacketModule.kInst.SendPacket(sendUrl, strProtocol, Recv_Packet_PostSelect, null, true, true);
    }

    /// <summary>
    /// Rebuilds mailInfoList from the reply's post and package arrays, then redraws. The list is
    /// cleared before parsing. A reply that fails to parse leaves the list empty; a reply missing
    /// the package array leaves only the posts. Both cases show the unknown-error message and skip
    /// the redraw.
    /// </summary>
    void Recv_Packet_PostSelect(string packet)
    {
        // Hidden before any parsing, so the icon also goes away when the reply turns out to be an
        // error.
        DataLoadingIcon.ShowLoadingIcon(false);

        mailInfoList.Clear();

        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            return;
        }

        // post
        JSONArray postArray = jsonObject.GetArray("post");
        if (postArray == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            return;
        }

        foreach (JSONValue jsonValue in postArray)
        {
            // Entries that are not JSON objects are skipped.
            JSONObject jsonPost = jsonValue.Obj;
            if (jsonPost == null)
                continue;

            MailInfo mailInfo = new MailInfo();

            // post_seq becomes the mail ID that claim requests send back. JSON numbers arrive as
            // doubles and are cast down.
            mailInfo.ID = (long)jsonPost.GetNumber("post_seq");
            mailInfo.senderID = (long)jsonPost.GetNumber("from_seq");

            string string64from;
            byte[] from_result;
            string from_utf8String;
            string string64nick;
            byte[] nickName_result;
            string nickName_utf8String;

            // from_id is read as Base64 of UTF-8 text. If it is not valid Base64, the raw string
            // is kept as the sender name.
            string64from = jsonPost.GetString("from_id");
            if (string64from != string.Empty)
            {
                try
                {
                    from_result = System.Convert.FromBase64String(string64from);
                    from_utf8String = System.Text.Encoding.UTF8.GetString(from_result);
                    mailInfo.senderName = from_utf8String;
                }
                catch (System.FormatException)
                {
                    mailInfo.senderName = string64from;
                }

                if (mailInfo.senderName.Length > 16)
                {
                    mailInfo.senderName = string.Empty;

                    if (null != RecvGlobalValue.g_listKakaoFriendRecvFriends)
                    {
                        foreach (var recvFriend in RecvGlobalValue.g_listKakaoFriendRecvFriends)
                        {
                            if (recvFriend.Value.KakaID == mailInfo.senderName)
                            {
                                mailInfo.senderName = recvFriend.Value.KakaID;
                                break;
                            }
                        }
                    }

                    if (null != RecvGlobalValue.g_listGameFriendRecvFriends)
                    {
                        foreach (var recvFriend in RecvGlobalValue.g_listGameFriendRecvFriends)
                        {
                            if (recvFriend.Value.KakaID == mailInfo.senderName)
                            {
                                mailInfo.senderName = recvFriend.Value.KakaID;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                mailInfo.senderName = string.Empty;
            }

            // The nickname goes through the same decode-or-keep-raw step. When a sender name
            // exists, the nickname is wrapped so it can follow the name; otherwise it stands
            // alone. Example: name A and nickname B give senderName A and senderNickName " (B)".
            string64nick = jsonPost.GetString("nick_name");
            if (string64nick != string.Empty)
            {
                try
                {
                    nickName_result = System.Convert.FromBase64String(string64nick);
                    nickName_utf8String = System.Text.Encoding.UTF8.GetString(nickName_result);

                    if (mailInfo.senderName != string.Empty)
                        mailInfo.senderNickName = " (" + nickName_utf8String + ")";
                    else
                        mailInfo.senderNickName = nickName_utf8String;
                }
                catch (System.FormatException)
                {
                    if (mailInfo.senderName != string.Empty)
                        mailInfo.senderNickName = " (" + string64nick + ")";
                    else
                        mailInfo.senderNickName = string64nick;
                }
            }
            else
            {
                mailInfo.senderNickName = string.Empty;
            }

            mailInfo.receiverID = (long)jsonPost.GetNumber("user_seq");
            mailInfo.resourceID = (int)jsonPost.GetNumber("post_id");
            // Enum values are cast straight from the numbers, so an unlisted number still becomes
            // an enum value without any check.
            mailInfo.categoryType = (MailCategoryType)(int)jsonPost.GetNumber("post_type");
            mailInfo.itemType = (MailItemType)(int)jsonPost.GetNumber("item_type");
            // content_index is kept for the cutscene count in DestroyThisObject and for the NPC
            // log call in the reply handlers.
            mailInfo.content_index = System.Convert.ToInt32(jsonPost.GetNumber("contents_index"));
            mailInfo.content = GlobalUtils.Base64Decoding(jsonPost.GetString("contents"));
            // DateTime.Parse uses the current culture and throws on text it cannot read, which
            // would end this handler partway through the list.
            mailInfo.postDate = DateTime.Parse(jsonPost.GetString("post_date"));
            mailInfo.expireDate = DateTime.Parse(jsonPost.GetString("expire_date"));
            // post_flag decides whether receive-all may take this mail; UpdateItemUI also reads it
            // to show the button.
            mailInfo.canReceiveAll = jsonPost.GetBoolean("post_flag");
            mailInfo.createtype = (int)jsonPost.GetNumber("createtype"); // 생성 타입

            // What post_values1 to post_values6 hold depends on item_type. For NPC mail they fill
            // NpcInfo and the count is fixed at 1. For Item and Discount, value 1 is the count and
            // values 2 and 3 fill ItemInfo. For Guild, value 3 goes to NameID. Every other type
            // reads only value 1, as the count.
            if (mailInfo.itemType == MailItemType.NPC)
            {
                MailInfo.NpcInfo npcInfo = new MailInfo.NpcInfo();
                npcInfo.exp = (long)jsonPost.GetNumber("post_values1");
                npcInfo.grade = (int)jsonPost.GetNumber("post_values2");
                npcInfo.skillID = (int)jsonPost.GetNumber("post_values3");
                npcInfo.skillLevel = (int)jsonPost.GetNumber("post_values4");
                npcInfo.maxLevel = (int)jsonPost.GetNumber("post_values5");
                npcInfo.propertyType = (PropertyType)(int)jsonPost.GetNumber("post_values6");

                mailInfo.npcInfo = npcInfo;
                // A fixed count of 1 means RecivePost's positive-count check always passes for NPC
                // mail.
                mailInfo.count = 1;
            }
            else if (mailInfo.itemType == MailItemType.Item || mailInfo.itemType == MailItemType.Discount)
            {
                //아이템 옵션 값이랑 옵션의 종류.
                MailInfo.ItemInfo itemInfo = new MailInfo.ItemInfo();
                //아이템 레벨을 통해서 성능이 다르다.
                itemInfo.propertyValue = (int)jsonPost.GetNumber("post_values2");
                itemInfo.propertyType = (PropertyType)(int)jsonPost.GetNumber("post_values3");
                mailInfo.itemInfo = itemInfo;
                mailInfo.count = (int)jsonPost.GetNumber("post_values1");
            }
            else if (mailInfo.itemType == MailItemType.Guild)
            {
                //길드 재화강령석
                mailInfo.count = (int)jsonPost.GetNumber("post_values1");
                mailInfo.NameID = (int)jsonPost.GetNumber("post_values3");  //재화강령석
            }
            else
            {
                mailInfo.count = (int)jsonPost.GetNumber("post_values1");
            }

            mailInfo.isPackage = false;


            mailInfoList.Add(mailInfo);

            // Tracks the lowest category value seen among posts, which becomes the default tab.
            if (currentCategoryType > mailInfo.categoryType)
            {
                currentCategoryType = mailInfo.categoryType;
            }
        }

        // package
        JSONArray packageArray = jsonObject.GetArray("package");
        if (packageArray == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            return;
        }

        // Packages are parsed the same way as posts, with package_ field names and create_date as
        // the post date, and GlobalUtils.Base64Decoding instead of the inline decode. Packages
        // have no Guild branch, so a guild package sets only its count.
        foreach (JSONValue jsonValue in packageArray)
        {
            JSONObject jsonPackage = jsonValue.Obj;
            if (jsonPackage == null)
                continue;

            MailInfo mailInfo = new MailInfo();

            // Package IDs go into the same list as post IDs, and FindMailInfo returns the first
            // entry with a given ID.
            mailInfo.ID = (long)jsonPackage.GetNumber("package_seq");
            mailInfo.senderID = (long)jsonPackage.GetNumber("from_seq");
            string string64from;
            string string64nick;
            string nickName_utf8String;

            string64from = jsonPackage.GetString("from_id");
            if (string64from != string.Empty)
            {
                mailInfo.senderName = GlobalUtils.Base64Decoding(string64from);

                if (mailInfo.senderName.Length > 16)
                {
                    mailInfo.senderName = string.Empty;

                    if (null != RecvGlobalValue.g_listKakaoFriendRecvFriends)
                    {
                        foreach (var recvFriend in RecvGlobalValue.g_listKakaoFriendRecvFriends)
                        {
                            if (recvFriend.Value.KakaID == mailInfo.senderName)
                            {
                                mailInfo.senderName = recvFriend.Value.KakaID;
                                break;
                            }
                        }
                    }

                    if (null != RecvGlobalValue.g_listGameFriendRecvFriends)
                    {
                        foreach (var recvFriend in RecvGlobalValue.g_listGameFriendRecvFriends)
                        {
                            if (recvFriend.Value.KakaID == mailInfo.senderName)
                            {
                                mailInfo.senderName = recvFriend.Value.KakaID;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                mailInfo.senderName = string.Empty;
            }

            string64nick = jsonPackage.GetString("nick_name");
            if (string64nick != string.Empty)
            {
                try
                {
                    nickName_utf8String = GlobalUtils.Base64Decoding(string64nick);

                    if (mailInfo.senderName != string.Empty)
                        mailInfo.senderNickName = " (" + nickName_utf8String + ")";
                    else
                        mailInfo.senderNickName = nickName_utf8String;
                }
                catch (System.FormatException)
                {
                    if (mailInfo.senderName != string.Empty)
                        mailInfo.senderNickName = " (" + string64nick + ")";
                    else
                        mailInfo.senderNickName = string64nick;
                }
            }
            else
            {
                mailInfo.senderNickName = string.Empty;
            }

            mailInfo.receiverID = (long)jsonPackage.GetNumber("user_seq");
            mailInfo.resourceID = (int)jsonPackage.GetNumber("package_id");
            mailInfo.categoryType = (MailCategoryType)(int)jsonPackage.GetNumber("package_type");
            mailInfo.itemType = (MailItemType)(int)jsonPackage.GetNumber("item_type");
            mailInfo.content_index = System.Convert.ToInt32(jsonPackage.GetNumber("contents_index"));
            mailInfo.content = GlobalUtils.Base64Decoding(jsonPackage.GetString("contents"));
            mailInfo.postDate = DateTime.Parse(jsonPackage.GetString("create_date"));
            mailInfo.expireDate = DateTime.Parse(jsonPackage.GetString("expire_date"));
            // package_flag plays the role of post_flag for receive-all.
            mailInfo.canReceiveAll = jsonPackage.GetBoolean("package_flag");

            if (mailInfo.itemType == MailItemType.NPC)
            {
                MailInfo.NpcInfo npcInfo = new MailInfo.NpcInfo();
                npcInfo.exp = (long)jsonPackage.GetNumber("package_value1");
                npcInfo.grade = (int)jsonPackage.GetNumber("package_value2");
                npcInfo.skillID = (int)jsonPackage.GetNumber("package_value3");
                npcInfo.skillLevel = (int)jsonPackage.GetNumber("package_value4");
                npcInfo.maxLevel = (int)jsonPackage.GetNumber("package_value5");
                npcInfo.propertyType = (PropertyType)(int)jsonPackage.GetNumber("package_value6");

                mailInfo.npcInfo = npcInfo;
                mailInfo.count = 1;
            }
            else if (mailInfo.itemType == MailItemType.Item || mailInfo.itemType == MailItemType.Discount)
            {
                //아이템 옵션 값이랑 옵션의 종류.
                MailInfo.ItemInfo itemInfo = new MailInfo.ItemInfo();
                //아이템 레벨을 통해서 성능이 다르다.
                itemInfo.propertyValue = (int)jsonPackage.GetNumber("package_value2");
                itemInfo.propertyType = (PropertyType)(int)jsonPackage.GetNumber("package_value3");
                mailInfo.itemInfo = itemInfo;
                mailInfo.count = (int)jsonPackage.GetNumber("package_value1");
            }
            else
            {
                mailInfo.count = (int)jsonPackage.GetNumber("package_value1");
            }

            // UpdateItemUI, HasCategoryMail and OnClickReceive all use isPackage to tell packages
            // from posts.
            mailInfo.isPackage = true;

            mailInfoList.Add(mailInfo);

            // With no posts, the Package tab becomes the default. Otherwise packages lower the
            // default category the same way posts do.
            if (postArray.Length <= 0)
            {
                currentCategoryType = MailCategoryType.Package;
            }
            else if (currentCategoryType > mailInfo.categoryType)
            {
                currentCategoryType = mailInfo.categoryType;
            }
        }

        // A pending startCategoryType wins over the computed default, and it is used up here.
        if (startCategoryType != MailCategoryType.Count)
        {
            currentCategoryType = startCategoryType;
            startCategoryType = MailCategoryType.Count;
        }

        // Redraws both the tab strip and the rows of the chosen tab.
        UpdateUI(currentCategoryType);
    }

    /// <summary>
    /// Sends one claim for the given post IDs and records them for the reply. It returns false
    /// without sending while another claim is pending or when the list is empty. In the empty case
    /// it shows the manual-receive notice (once, clearing its flag) or else the no-mail message.
    /// </summary>
    bool Send_Packet_ReceivePost(List<long> mailIDList)
    {
        if (isReceivingMail == true)
            return false;

        if (mailIDList == null || mailIDList.Count == 0)
        {
            if (DoNotReceiveAllMessage == true)
            {
                DoNotReceiveAllMessage = false;
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MAIL_MANUALRECEIVE, eMessageBox.MSG_TYPE_OK );
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MAIL_HAS_NO_MAIL, null, null);
            }
            return false;
        }

        // IDs are joined with commas and the trailing comma is removed. Example: 5, 7 and 9 give
        // "5,7,9". The list is known to be non-empty here, so Remove always has a comma to drop.
        string strMailIDList = string.Empty;
        foreach (long mailID in mailIDList)
        {
            strMailIDList += mailID.ToString() + ",";
        }
        strMailIDList = strMailIDList.Remove(strMailIDList.Length - 1);

        string sendUrl = "Packet_ReceivePost";

        JSONObject jsonProtocol = new JSONObject();

        jsonProtocol.Add("USERKEY", RecvGlobalValue.g_iUserID);
        // USERDB and CLASS are cast to long before being added to the JSON object. SESSION is sent
        // with the claim requests but not with the list request.
        jsonProtocol.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
        jsonProtocol.Add("SESSION", RecvGlobalValue.g_iSessionID);
        jsonProtocol.Add("CLASS", (long)RecvGlobalValue.g_iSelectClass);
        jsonProtocol.Add("POSTSEQS", strMailIDList);

        string strProtocol = jsonProtocol.ToString();

        // Recv_Packet_ReceivePost handles the reply.
        WebPacketModule.kInst.SendPacket(sendUrl, strProtocol, Recv_Packet_ReceivePost, null, true, true);

        // The pending state is recorded here. The reply coroutine clears the two flags at its
        // start and then walks receivingMailIDList.
        RecvGlobalValue.g_bPacketLoad = true;
        // Keeps a reference to the caller's list rather than a copy.
        receivingMailIDList = mailIDList;
        isReceivingMail = true;

        return true;
    }

    /// <summary>
    /// The coroutine body has no yield that waits, only yield break, so it runs to the end inside
    /// this StartCoroutine call.
    /// </summary>
    void Recv_Packet_ReceivePost(string packet)
    {
        StartCoroutine(Recv_Packet_ReceivePostCo(packet));
    }

    /// <summary>
    /// Applies the reply to a post claim. For each ID that was sent, the matching code is looked up
    /// in the results array. Code 1 applies the reward and removes the mail; 98 marks the
    /// friend-point cap; 2, 4 and 500 show a message and stop the whole handler; anything else,
    /// including an ID with no result, is skipped. After the loop it shows the summary, copies the
    /// server's totals and redraws.
    /// </summary>
    IEnumerator Recv_Packet_ReceivePostCo(string packet)
    {
        m_bGetMail = true;
        // Clearing these first lets a new claim go out after this reply, whichever branch it
        // takes.
        isReceivingMail = false;
        RecvGlobalValue.g_bPacketLoad = false;
        Debug.Log(packet);

        DataLoadingIcon.ShowLoadingIcon(false);

        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            yield break;
        }

        // receivingMailIDList is null only if no post or package claim has been sent from this
        // panel.
        if (receivingMailIDList == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            yield break;
        }

        // Top-level result: 1 is success. -1 and -100 go to the framework's exception handling,
        // and anything else shows an unknown error.
        int iResult = (int)jsonObject.GetNumber("result");
        if (iResult == 1)
        {
            // Discount claims lead to a character reload only when the request as a whole
            // succeeds.
            if( isReceiveNextCharDataCall == true )
            {
                isReceiveNextCharDataCall = false;
                RecvGlobalValue.g_bNeedRefreshInfo = true;
            }

            int iGetGearCount = 0;


            // The loop follows the IDs that were sent, so a result for any other ID is never read.
            foreach (long mailID in receivingMailIDList)
            {
                MailInfo mailInfo = FindMailInfo(mailID);
                if (mailInfo == null)
                {
                    continue;
                }
                // 정상 수령된 우편물 평가
                // 우편물별 수량 및 처리
                JSONArray results_Array = jsonObject.GetArray("results");

                // -1 means no result was found. The scan keeps the last entry holding this ID's
                // key. Example: results [{"5":1},{"7":2}] give 1 for ID 5, 2 for ID 7 and -1 for
                // ID 9.
                int results_Value = -1;

                for ( int i = 0 ; i < results_Array.Length ; ++i )
                {
                    if ( results_Array[i].Obj.ContainsKey( mailID.ToString() ) )
                    {
                        JSONObject m_resultsObj = results_Array[i].Obj;
                        results_Value = (int)m_resultsObj.GetNumber( mailID.ToString() );
                    }
                }

                // RecivePost runs before the type-specific handling, so the summary entry exists
                // even if a later step in the lottery path ends the handler.
                if (results_Value == 1)
                {
                    RecivePost(mailInfo);

                    switch (mailInfo.itemType)
                    {
                        // Life only restarts the top menu's timer here. The new life count comes
                        // from the totals copied after the loop.
                        case MailItemType.Life:
                            TopMenuPanel.instance.ResetLifeTimer();
                            break;
                        case MailItemType.Friend:
                            break;
                        case MailItemType.Lottery:
                            // gachaList is read from the top level of the reply, not per mail ID.
                            JSONArray gachaArray = jsonObject.GetArray("gachaList");

                            if (null != gachaArray && 0 < gachaArray.Length)
                            {
                                foreach (JSONValue jsonValue in gachaArray)
                                {
                                    JSONObject kJsonGacha = jsonValue.Obj;

                                    // npcresult 0 adds the drawn NPC. 4 shows the party-full
                                    // message and stops the handler. Any other value is ignored.
                                    int iNpcResult = (int)kJsonGacha.GetNumber("npcresult");

                                    if (0 == iNpcResult)
                                    {
                                        RecvNpcData recvNpcData = null;
                                        recvNpcData = new RecvNpcData();
                                        recvNpcData.iSeq = (long)kJsonGacha.GetNumber("seq");
                                        recvNpcData.iResID = (int)kJsonGacha.GetNumber("npcid");
                                        recvNpcData.iLevel = (int)kJsonGacha.GetNumber("npclevel");
                                        recvNpcData.iEquipClass = 0;
                                        recvNpcData.iEXP = 0;

                                        NPCData npcData;
                                        if (false == GameFramework.Instance._NPCTable.GetDataFromTableID(recvNpcData.iResID, out npcData))
                                        {
                                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
                                            yield break;
                                        }

                                        // A missing NPC row or missing unique data stops the
                                        // handler with an unknown error. Later mails in the
                                        // request are then left unprocessed, and the totals are
                                        // not copied.
                                        NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
                                        if (uniqueData == null)
                                        {
                                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
                                            yield break;
                                        }

                                        // max level : global data
                                        int maxLevelDefineIndex = (int)(GlobalContentsDefine.GLOBAL_FirstGrade_MaxLevel);
                                        // Max-level keys are laid out one per grade, starting at
                                        // the FirstGrade entry. Grade 1 maps to FirstGrade itself, and
                                        // grade 3 maps to FirstGrade + 2. If the key is missing from
                                        // the table, the cap defaults to 30.
                                        int gradeMaxLevelIndex = maxLevelDefineIndex + npcData.iGrade - 1;

                                        GlobalData maxLevel;
                                        if (GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)gradeMaxLevelIndex, out maxLevel))
                                        {
                                            recvNpcData.iMaxLevel = (int)maxLevel.Value;
                                        }
                                        else
                                        {
                                            recvNpcData.iMaxLevel = 30;
                                        }

                                        // 신규 획득
                                        recvNpcData.bIsNew = true;

                                        // The draw is logged through ServiceManager with the
                                        // mail's resource ID.
                                        ServiceManager.kInst.MarbleLog_NpcLottery(recvNpcData, 0, 0, 0, 0, mailInfo.resourceID);

                                        string  id          = recvNpcData.iResID.ToString();
                                        string  level       = id.Substring(id.Length - 2, 2);
                                        int     m_level     = Convert.ToInt32(level);

                                        // The mail's resourceID picks the grade passed to the
                                        // effect. The first two IDs pass 0; every other ID passes
                                        // the grade NPCUtil derives from the drawn NPC's table ID.
                                        if ( mailInfo.resourceID == 300080039 || mailInfo.resourceID == 300080023 )
                                        {
                                            //  마블 박스
                                            lotteryResultPanel.ShowEffect(recvNpcData, mailInfo.resourceID, 0);
                                        }
                                        else if ( mailInfo.resourceID == 300080040 || mailInfo.resourceID == 300080024 || mailInfo.resourceID == 300080116 )
                                        {
                                            //  매직 다이아

                                            lotteryResultPanel.ShowEffect(recvNpcData, mailInfo.resourceID, NPCUtil.GetGradeFromTableID(recvNpcData.iResID));
                                        }
                                        else
                                        {
                                            lotteryResultPanel.ShowEffect(recvNpcData, mailInfo.resourceID, NPCUtil.GetGradeFromTableID(recvNpcData.iResID));
                                        }

                                        // The NPC is added to local data and the troop button is
                                        // flagged as new. The main-scene button refresh runs only
                                        // when the current scene name contains SceneMain.
                                        RecvGlobalValue.AddRecvNpc(recvNpcData);
                                        SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;
                                        if (GameFramework.Instance.GetCurrSceneName().Contains("SceneMain"))
                                        {
                                            SceneMain.instance.SetNewIconInMainButton();
                                        }

                                        //  동료 획득시 등급에 따른 경고
                                        GlobalData DbData;
                                        // If the warning grade exists in the global table and the
                                        // NPC's grade is above it, a chat broadcast request is
                                        // sent with the NPC's name, grade, ID and level. Example:
                                        // with a threshold of 4, grade 5 sends it and grade 4 does
                                        // not.
                                        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_WarnningNpcGrade, out DbData))
                                        {
                                            if (npcData.iGrade > DbData.ValueInt)
                                            {
                                                TcpPacketSend.kInst.Send_ALL_CHATTING_REQ
                                                    (
                                                         NameStringTable.GetNameString(npcData.iNameCode),
                                                         1,
                                                         (short)npcData.iGrade,
                                                         2,
                                                         recvNpcData.iResID,
                                                         (short)recvNpcData.iLevel
                                                     );
                                            }
                                        }

                                        // An NPC ID missing from the collection list marks the
                                        // collection panel for refresh on close.
                                        if (false == RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey(recvNpcData.iResID))
                                        {
                                            m_bGetNewCollectionItem = true;
                                        }

                                        // Plays the get-troop action with the NPC's grade and the
                                        // property type from its unique data.
                                        ActionManager.kInst.Play(eGameEventAction.Action_GetTroop, npcData.iGrade, (int)uniqueData.ePropertyType);
                                    }
                                    else if (4 == iNpcResult)
                                    {
                                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12, null, null);
                                        yield break;
                                    }
                                }
                            }

                            // Set after the gacha loop whether or not any NPC was added.
                            RecvGlobalValue.g_bNeedRefreshInfo = true;
                            break;
                        case MailItemType.Gold:
                            ActionManager.kInst.Play(eGameEventAction.Action_GetGold, mailInfo.count);
                            break;
                        case MailItemType.Item:
                            int itemID = mailInfo.resourceID;
                            string str_itemID = itemID.ToString();
                            int itemLevel = Convert.ToInt32(str_itemID.Substring(str_itemID.Length - 1, 1));

                            // The hero button is flagged as new, and the character data is marked
                            // for reload.
                            SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Hero] = true;

                            if (GameFramework.Instance.GetCurrSceneName().Contains("SceneMain"))
                            {
                                SceneMain.instance.SetNewIconInMainButton();
                            }
                            RecvGlobalValue.g_bNeedRefreshInfo = true;

                            // With several Item mails in one reply, the last one's resource ID is
                            // the value left here.
                            DynamicSingleIconMsg.resoruceID = (uint)mailInfo.resourceID;

                            // The table type picks which gear table to read. A matching slot
                            // number adds one to iGetGearCount, and one gear event for the whole
                            // reply fires after the loop. Accessories count in slots 3 to 6, armor
                            // in slot 0, and weapons in slots 1 and 2. Example: a slot-1 weapon
                            // and a slot-0 armor give a count of 2.
                            TableType eMailGetItemType = GameFramework.Instance.GetTableType((uint)itemID);
                            switch (eMailGetItemType)
                            {
                                case TableType._Accesory:
                                    AccessoryData accessoryData;
                                    if (GameFramework.Instance._AccessoryTable.GetData((uint)itemID, out accessoryData))
                                    {
                                        if (accessoryData.SlotNo == 5 || accessoryData.SlotNo == 6 || accessoryData.SlotNo == 3 || accessoryData.SlotNo == 4)
                                        {
                                            iGetGearCount += 1;
                                        }
                                    }

                                    break;
                                case TableType._Armor:
                                    ArmorData armorData;
                                    if (GameFramework.Instance._ArmorTable.GetData((uint)itemID, out armorData))
                                    {
                                        if (armorData.SlotNo == 0)
                                        {
                                            iGetGearCount += 1;
                                        }
                                    }

                                    break;
                                case TableType._Weapon:
                                    WeaponData weaponData;
                                    if (GameFramework.Instance._WeaponTable.GetData((uint)itemID, out weaponData))
                                    {
                                        if (weaponData.SlotNo == 1 || weaponData.SlotNo == 2)
                                        {
                                            iGetGearCount += 1;
                                        }
                                    }
                                    break;
                            }

                            // The scan is skipped once an earlier reward has already marked a new
                            // collection entry. Otherwise every owned collection whose table lists
                            // this item's base ID is checked. The base ID is itemID minus
                            // GameUtil.GetLevel(itemID). The flag is set when that collection's
                            // ItemList lacks the exact itemID.
                            if (false == m_bGetNewCollectionItem)
                            {
                                foreach (var itemCollectionData in RecvGlobalValue.g_dicRecvCollectionItemList)
                                {
                                    CollectionData collectionItemData;
                                    if (GameFramework.Instance._CollectionTable.GetData((uint)itemCollectionData.Key, out collectionItemData))
                                    {
                                        int iItemTableID = itemID - GameUtil.GetLevel(itemID);
                                        for (int i = 0; i < collectionItemData.itemTableIDs.Length; ++i)
                                        {
                                            if (collectionItemData.itemTableIDs[i] == iItemTableID)
                                            {
                                                if (!itemCollectionData.Value.ItemList.ContainsKey(itemID))
                                                {
                                                    m_bGetNewCollectionItem = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (true == m_bGetNewCollectionItem)
                                        break;
                                }
                            }

                            break;
                        case MailItemType.Juwel:
                            break;
                        case MailItemType.MPPotion:
                            break;
                        case MailItemType.NPC:
                            // A direct NPC mail builds the NPC from the npcInfo parsed in the list
                            // reply, with iSeq set to 0. This path does not call AddRecvNpc; it
                            // checks the collection, logs, plays the action and marks character
                            // data for reload.
                            RecvNpcData newNpcData = null;
                            newNpcData = new RecvNpcData();
                            newNpcData.iSeq = 0;
                            newNpcData.iResID = mailInfo.resourceID;
                            newNpcData.iEquipSkillID = mailInfo.npcInfo.skillID;
                            newNpcData.iEquipClass = 0;
                            newNpcData.iEXP = (int)mailInfo.npcInfo.exp;
                            newNpcData.iMaxLevel = mailInfo.npcInfo.maxLevel;
                            newNpcData.iSkillLevel = mailInfo.npcInfo.skillLevel;

                            // 신규 획득
                            newNpcData.bIsNew = true;

                            if (false == RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey(newNpcData.iResID))
                            {
                                m_bGetNewCollectionItem = true;
                            }

                            // Logged with the mail's content_index.
                            ServiceManager.kInst.MarbleLog_NpcTake(newNpcData, mailInfo.content_index);

                            NpcUniqueData GetNpcUniqueData = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(newNpcData.iResID));

                            if (null != GetNpcUniqueData)
                            {
                                // The grade for the action comes from the table ID, and the
                                // property type from unique data. Without unique data, no action
                                // plays.
                                ActionManager.kInst.Play(eGameEventAction.Action_GetTroop, NPCUtil.GetGradeFromTableID(newNpcData.iResID), (int)GetNpcUniqueData.ePropertyType);
                            }


                            RecvGlobalValue.g_bNeedRefreshInfo = true;
                            break;
                        case MailItemType.PartyCost:
                            // These types are counters held on the client, and the mail's count is
                            // added directly. Example: iNpcExpansion of 10 and a mail of 5 give
                            // 15.
                            RecvGlobalValue.GetSelectClassData().iCostExpansion  += mailInfo.count;
                            break;
                        case MailItemType.ExpandNPC:
                            RecvGlobalValue.g_kRecvUserData.iNpcExpansion   += mailInfo.count;
                            break;
                        case MailItemType.ExpandItem:
                            RecvGlobalValue.g_kRecvUserData.iItemExpansion  += mailInfo.count;
                            break;
                        case MailItemType.SpecialPoint:
                            RecvGlobalValue.g_kRecvUserData.iSpecialPoint   += mailInfo.count;
                            break;
                        case MailItemType.Treasure:
                            // result_treasure is read from the top level of the reply. Only when
                            // it is true is the treasure box marked to reload. The selection
                            // request is sent only in the main scene while no game is running.
                            bool isTreasure = jsonObject.GetBoolean("result_treasure");
                            if (isTreasure == true)
                            {
                                RecvGlobalValue.g_bNeedRefreshInfo = true;
                                RecvGlobalValue.g_RecvTreasureBox.needLoad = true;

                                //  자원전 중이면 무시
                                if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName &&
                                    GameManager.g_bGameStart == false)
                                {
                                    SceneMain.instance.Send_Packet_TreasureSel(false);
                                }
                            }
                            break;
                        case MailItemType.Wing:
                            RecvGlobalValue.g_bNeedRefreshInfo = true;
                            // DestroyThisObject hands m_bNeedModelRefresh to
                            // SceneMain.ms_bUnitLoadRefresh on close.
                            m_bNeedModelRefresh = true;
                            break;
                        case MailItemType.PVPLife:                                          //  성역 입장권
                            // Adds the count to element 5 of g_PVPInfo.
                            RecvGlobalValue.g_PVPInfo[5]  += mailInfo.count;
                            break;

                        case MailItemType.GuildCoin:
                            // * 서버에서 주는걸로 변경
                            if (jsonObject.ContainsKey("guild_coin"))
                            {
                                if (RecvGlobalValue.g_kRecvUserData != null)
                                {
                                    if ((int)jsonObject.GetNumber("guild_coin") != 0)
                                        RecvGlobalValue.g_kRecvUserData.iGuildCoin = (int)jsonObject.GetNumber("guild_coin");
                                }
                            }

                            if( GuildMainPanel.instance )
                            {
                            //  길드 현황에 보이는 길드 재화 갱신
                            GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().UpdateGuildCoin();
                            }

                            break;
                    }

                    // Logged and then removed. RemoveMailInfo keeps the mail while
                    // recvPost_FriendPoint_Over is set.
                    ServiceManager.kInst.MarbleLog_MailBox_Present(mailInfo);

                    RemoveMailInfo(mailID);
                    continue;
                }
                else if (results_Value == 98)  // 친구 포인트 초과 메세지 처리
                {
                    // A friend-cap result sets the flag and leaves the mail in place; the summary
                    // later adds the cap notice.
                    recvPost_FriendPoint_Over = true;
                    continue;
                }
                else if (results_Value == 2)
                {
                    // Codes 2, 4 and 500 end the handler at once. No summary is shown, totals are
                    // not copied and the list is not redrawn, even for mails already applied
                    // above.
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE11, null, null);
                    yield break;
                }
                else if (results_Value == 4)
                {
                    // 유닛 공간이 모자른 경우 그 이상 수령할 수 없음.
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12, null, null);
                    yield break;
                }
                else if ( results_Value == 500 )
                {
                    DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_SHOP_CANNOT_EXPAND, null, null );
                    yield break;
                }
                else
                {
                    continue;
                }
            }

            // One gear event carrying the total count, raised after every mail has been handled.
            if (iGetGearCount > 0)
            {
                ActionManager.kInst.Play(eGameEventAction.Action_GetGearItem, iGetGearCount);
            }

            // Receive-all gets the text-only summary. A single claim gets the summary with an icon
            // for the last item type listed.
            if (isReceiveAll)
            {
                ViewRecivePostCount();
            }
            else
            {
                ViewRecivePostCountAndIcon();
            }

            // The manual-receive notice appears after the summary if receive-all skipped any mail.
            if (DoNotReceiveAllMessage == true)
            {
                DoNotReceiveAllMessage = false;
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MAIL_MANUALRECEIVE, eMessageBox.MSG_TYPE_OK );
            }

            // Gold, jewels, life and friend points are replaced by the server's totals rather than
            // adjusted locally, which is why the Gold and Friend cases above add nothing.
            RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonObject.GetNumber("gold");
            RecvGlobalValue.g_kRecvUserData.iJuwel = (int)jsonObject.GetNumber("juwel");
            RecvGlobalValue.g_kRecvUserData.iLifeCount = (int)jsonObject.GetNumber("lifecount");
            RecvGlobalValue.g_kRecvUserData.iFriendPoint = (int)jsonObject.GetNumber("friendpoint");

            // Receive-all reloads the whole mailbox from the server. A single claim redraws from
            // the local list, which has already lost the claimed mail.
            if (isReceiveAll)
            {
                isReceiveAll = false;
                Send_Packet_PostSelect();
            }
            else
            {
                UpdateUI(currentCategoryType);
            }

            // The top menu refreshes after the totals are copied, so it shows the new values.
            TopMenuPanel.UpdateUI();
        }
        else if (iResult == -1)
        {
            // -1 and -100 hand control to GameFramework.ExceptionCall, and the panel is not
            // redrawn.
            GameFramework.Instance.ExceptionCall();
            yield break;
        }
        else if (iResult == -100)
        {
            GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            yield break;
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            yield break;
        }
    }

    /// <summary>
    /// Uses the same guards and ID joining as Send_Packet_ReceivePost, but sends to
    /// Packet_ReceivePackage with the IDs under PACKAGESEQS. It shares isReceivingMail and
    /// receivingMailIDList with the post request, so only one claim of either kind can be pending.
    /// </summary>
    bool Send_Packet_ReceivePackage(List<long> mailIDList)
    {
        if (isReceivingMail == true)
            return false;

        if (mailIDList == null || mailIDList.Count == 0)
        {
            if (DoNotReceiveAllMessage == true)
            {
                DoNotReceiveAllMessage = false;
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MAIL_MANUALRECEIVE, eMessageBox.MSG_TYPE_OK);
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MAIL_HAS_NO_MAIL, null, null);
            }
            return false;
        }

        string strMailIDList = string.Empty;
        foreach (long mailID in mailIDList)
        {
            strMailIDList += mailID.ToString() + ",";
        }
        strMailIDList = strMailIDList.Remove(strMailIDList.Length - 1);

        string sendUrl = "Packet_ReceivePackage";

        JSONObject jsonProtocol = new JSONObject();

        jsonProtocol.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonProtocol.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
        jsonProtocol.Add("SESSION", RecvGlobalValue.g_iSessionID);
        jsonProtocol.Add("CLASS", (long)RecvGlobalValue.g_iSelectClass);
        jsonProtocol.Add("PACKAGESEQS", strMailIDList);

        string strProtocol = jsonProtocol.ToString();

        // The reply goes to Recv_Packet_ReceivePackage.
        WebPacketModule.kInst.SendPacket(sendUrl, strProtocol, Recv_Packet_ReceivePackage, null, true, true);

        RecvGlobalValue.g_bPacketLoad = true;
        receivingMailIDList = mailIDList;
        isReceivingMail = true;

        return true;
    }

    /// <summary>
    /// As with the post reply, the coroutine has no waiting yield, so it finishes inside
    /// StartCoroutine.
    /// </summary>
    void Recv_Packet_ReceivePackage(string packet)
    {
        StartCoroutine(Recv_Packet_ReceivePackageCo(packet));
    }

    /// <summary>
    /// Mirrors the post reply handler. Differences: no gear count event, and lottery effects use
    /// fixed grades 0 or 2.
    /// </summary>
    IEnumerator Recv_Packet_ReceivePackageCo(string packet)
    {
        // The same start as the post reply: the flags are cleared, the loading icon is hidden,
        // then the reply is parsed.
        m_bGetMail = true;

        isReceivingMail = false;
        RecvGlobalValue.g_bPacketLoad = false;

        DataLoadingIcon.ShowLoadingIcon(false);

        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            yield break;
        }

        if (receivingMailIDList == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            yield break;
        }

        int iResult = (int)jsonObject.GetNumber("result");
        if (iResult == 1)
        {
            if (isReceiveNextCharDataCall == true)
            {
                isReceiveNextCharDataCall = false;
                RecvGlobalValue.g_bNeedRefreshInfo = true;
            }

            // Per-ID lookup in the results array and handling of result codes work the same way as
            // in the post handler.
            foreach (long mailID in receivingMailIDList)
            {
                MailInfo mailInfo = FindMailInfo(mailID);
                if (mailInfo == null)
                {
                    continue;
                }

                // 정상 수령된 우편물 평가
                // 우편물별 수량 및 처리
                JSONArray results_Array = jsonObject.GetArray("results");

                int results_Value = -1;

                for ( int i = 0 ; i < results_Array.Length ; ++i )
                {
                    if ( results_Array[i].Obj.ContainsKey( mailID.ToString() ) )
                    {
                        JSONObject m_resultsObj = results_Array[i].Obj;
                        results_Value = (int)m_resultsObj.GetNumber( mailID.ToString() );
                    }
                }

                if (results_Value == 1)
                {
                    RecivePost(mailInfo);

                    switch (mailInfo.itemType)
                    {
                        case MailItemType.Life:
                            TopMenuPanel.instance.ResetLifeTimer();
                            break;
                        case MailItemType.Friend:
                            break;
                        case MailItemType.Lottery:
                            JSONArray gachaArray = jsonObject.GetArray("gachaList");

                            if (null != gachaArray && 0 < gachaArray.Length)
                            {
                                foreach (JSONValue jsonValue in gachaArray)
                                {
                                    JSONObject kJsonGacha = jsonValue.Obj;

                                    int iNpcResult = (int)kJsonGacha.GetNumber("npcresult");

                                    if (0 == iNpcResult)
                                    {
                                        RecvNpcData recvNpcData = null;
                                        recvNpcData = new RecvNpcData();
                                        recvNpcData.iSeq = (long)kJsonGacha.GetNumber("seq");
                                        recvNpcData.iResID = (int)kJsonGacha.GetNumber("npcid");
                                        recvNpcData.iLevel = (int)kJsonGacha.GetNumber("npclevel");
                                        recvNpcData.iEquipClass = 0;
                                        recvNpcData.iEXP = 0;

                                        NPCData npcData;
                                        if (false == GameFramework.Instance._NPCTable.GetDataFromTableID(recvNpcData.iResID, out npcData))
                                        {
                                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
                                            yield break;
                                        }

                                        NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
                                        // max level : global data
                                        int maxLevelDefineIndex = (int)(GlobalContentsDefine.GLOBAL_FirstGrade_MaxLevel);
                                        // Same grade-to-key mapping as in the post handler:
                                        // FirstGrade + grade - 1, with 30 as the fallback.
                                        int gradeMaxLevelIndex = maxLevelDefineIndex + npcData.iGrade - 1;

                                        GlobalData maxLevel;
                                        if (GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)gradeMaxLevelIndex, out maxLevel))
                                        {
                                            recvNpcData.iMaxLevel = (int)maxLevel.Value;
                                        }
                                        else
                                        {
                                            recvNpcData.iMaxLevel = 30;
                                        }

                                        // 신규 획득
                                        recvNpcData.bIsNew = true;

                                        // The first two resource IDs pass 0, and every other
                                        // resource ID passes 2.
                                        if (mailInfo.resourceID == 300080039 || mailInfo.resourceID == 300080023)
                                        {
                                            //  마블 박스
                                            lotteryResultPanel.ShowEffect(recvNpcData, mailInfo.resourceID, 0);
                                        }
                                        else if (mailInfo.resourceID == 300080040 || mailInfo.resourceID == 300080024 || mailInfo.resourceID == 300080116)
                                        {
                                            //  매직 다이아
                                            lotteryResultPanel.ShowEffect(recvNpcData, mailInfo.resourceID, 2);
                                        }
                                        else
                                        {
                                            lotteryResultPanel.ShowEffect(recvNpcData, mailInfo.resourceID, 2);
                                        }

                                        RecvGlobalValue.AddRecvNpc(recvNpcData);
                                        SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;
                                        if (GameFramework.Instance.GetCurrSceneName().Contains("SceneMain"))
                                        {
                                            SceneMain.instance.SetNewIconInMainButton();
                                        }

                                        //  동료 획득시 등급에 따른 경고
                                        GlobalData DbData;
                                        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_WarnningNpcGrade, out DbData))
                                        {
                                            if (npcData.iGrade > DbData.ValueInt)
                                            {
                                                TcpPacketSend.kInst.Send_ALL_CHATTING_REQ
                                                    (
                                                         NameStringTable.GetNameString(npcData.iNameCode),
                                                         1,
                                                         (short)npcData.iGrade,
                                                         2,
                                                         recvNpcData.iResID,
                                                         (short)recvNpcData.iLevel
                                                     );
                                            }
                                        }

                                        if (false == RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey(recvNpcData.iResID))
                                        {
                                            m_bGetNewCollectionItem = true;
                                        }

                                        ActionManager.kInst.Play(eGameEventAction.Action_GetTroop, npcData.iGrade, (int)uniqueData.ePropertyType);
                                    }
                                    else if (4 == iNpcResult)
                                    {
                                        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12, null, null);
                                        yield break;
                                    }
                                }
                            }

                            RecvGlobalValue.g_bNeedRefreshInfo = true;
                            break;
                        case MailItemType.Gold:
                            ActionManager.kInst.Play(eGameEventAction.Action_GetGold, mailInfo.count);
                            break;
                        case MailItemType.Item:
                            int itemID = mailInfo.resourceID;
                            string str_itemID = itemID.ToString();
                            int itemLevel = Convert.ToInt32(str_itemID.Substring(str_itemID.Length - 1, 1));

                            SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Hero] = true;

                            if (GameFramework.Instance.GetCurrSceneName().Contains("SceneMain"))
                            {
                                SceneMain.instance.SetNewIconInMainButton();
                            }
                            RecvGlobalValue.g_bNeedRefreshInfo = true;

                            DynamicSingleIconMsg.resoruceID = (uint)mailInfo.resourceID;

                            // The same collection scan as in the post handler; this path has no
                            // gear-table lookup.
                            if (false == m_bGetNewCollectionItem)
                            {
                                foreach (var itemCollectionData in RecvGlobalValue.g_dicRecvCollectionItemList)
                                {
                                    CollectionData collectionItemData;
                                    if (GameFramework.Instance._CollectionTable.GetData((uint)itemCollectionData.Key, out collectionItemData))
                                    {
                                        int iItemTableID = itemID - GameUtil.GetLevel(itemID);
                                        for (int i = 0; i < collectionItemData.itemTableIDs.Length; ++i)
                                        {
                                            if (collectionItemData.itemTableIDs[i] == iItemTableID)
                                            {
                                                if (!itemCollectionData.Value.ItemList.ContainsKey(itemID))
                                                {
                                                    m_bGetNewCollectionItem = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (true == m_bGetNewCollectionItem)
                                        break;
                                }
                            }

                            break;
                        case MailItemType.Juwel:
                            break;
                        case MailItemType.MPPotion:
                            break;
                        case MailItemType.NPC:
                            RecvNpcData newNpcData = null;
                            newNpcData = new RecvNpcData();
                            newNpcData.iSeq = 0;
                            newNpcData.iResID = mailInfo.resourceID;
                            newNpcData.iEquipSkillID = mailInfo.npcInfo.skillID;
                            newNpcData.iEquipClass = 0;
                            newNpcData.iEXP = (int)mailInfo.npcInfo.exp;
                            newNpcData.iMaxLevel = mailInfo.npcInfo.maxLevel;
                            newNpcData.iSkillLevel = mailInfo.npcInfo.skillLevel;

                            // 신규 획득
                            newNpcData.bIsNew = true;

                            if (false == RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey(newNpcData.iResID))
                            {
                                m_bGetNewCollectionItem = true;
                            }

                            ServiceManager.kInst.MarbleLog_NpcTake(newNpcData, mailInfo.content_index);

                            NpcUniqueData GetNpcUniqueData = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(newNpcData.iResID));

                            if (null != GetNpcUniqueData)
                            {
                                ActionManager.kInst.Play(eGameEventAction.Action_GetTroop, NPCUtil.GetGradeFromTableID(newNpcData.iResID), (int)GetNpcUniqueData.ePropertyType);
                            }


                            RecvGlobalValue.g_bNeedRefreshInfo = true;
                            break;
                        case MailItemType.PartyCost:
                            RecvGlobalValue.GetSelectClassData().iCostExpansion += mailInfo.count;
                            break;
                        case MailItemType.ExpandNPC:
                            RecvGlobalValue.g_kRecvUserData.iNpcExpansion += mailInfo.count;
                            break;
                        case MailItemType.ExpandItem:
                            RecvGlobalValue.g_kRecvUserData.iItemExpansion += mailInfo.count;
                            break;
                        case MailItemType.SpecialPoint:
                            RecvGlobalValue.g_kRecvUserData.iSpecialPoint += mailInfo.count;
                            break;
                        case MailItemType.Treasure:
                            bool isTreasure = jsonObject.GetBoolean("result_treasure");
                            if (isTreasure == true)
                            {
                                RecvGlobalValue.g_bNeedRefreshInfo = true;
                                RecvGlobalValue.g_RecvTreasureBox.needLoad = true;

                                //  자원전 중이면 무시
                                if (GameFramework.Instance.GetCurrSceneName() == SceneMain.sceneName &&
                                    GameManager.g_bGameStart == false)
                                {
                                    SceneMain.instance.Send_Packet_TreasureSel(false);
                                }
                            }
                            break;
                        case MailItemType.Wing:
                            RecvGlobalValue.g_bNeedRefreshInfo = true;
                            m_bNeedModelRefresh = true;
                            break;
                        case MailItemType.PVPLife:                                          //  성역 입장권
                            RecvGlobalValue.g_PVPInfo[5] += mailInfo.count;
                            break;

                        case MailItemType.GuildCoin:
                            // * 서버에서 주는걸로 변경
                            if (jsonObject.ContainsKey("guild_coin"))
                            {
                                if (RecvGlobalValue.g_kRecvUserData != null)
                                {
                                    if ((int)jsonObject.GetNumber("guild_coin") != 0)
                                        RecvGlobalValue.g_kRecvUserData.iGuildCoin = (int)jsonObject.GetNumber("guild_coin");
                                }
                            }

                            if( GuildMainPanel.instance )
                            {
                            //  길드 현황에 보이는 길드 재화 갱신
                            GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().UpdateGuildCoin();
                            }

                            break;
                    }

                    ServiceManager.kInst.MarbleLog_MailBox_Present(mailInfo);

                    RemoveMailInfo(mailID);
                    continue;
                }
                else if (results_Value == 98)  // 친구 포인트 초과 메세지 처리
                {
                    recvPost_FriendPoint_Over = true;
                    continue;
                }
                else if (results_Value == 2)
                {
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE11, null, null);
                    yield break;
                }
                else if (results_Value == 4)
                {
                    // 유닛 공간이 모자른 경우 그 이상 수령할 수 없음.
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE12, null, null);
                    yield break;
                }
                else if ( results_Value == 500 )
                {
                    DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_SHOP_CANNOT_EXPAND, null, null );
                    yield break;
                }
                else
                {
                    continue;
                }
            }

            // Up to here no summary has been shown; the branch below picks which one.
            if (DoNotReceiveAllMessage == true)
            {
                DoNotReceiveAllMessage = false;
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MAIL_MANUALRECEIVE, eMessageBox.MSG_TYPE_OK );
            }

            // Server totals overwrite local gold, jewels, life and friend points here too.
            RecvGlobalValue.g_kRecvUserData.iGold = (int)jsonObject.GetNumber("gold");
            RecvGlobalValue.g_kRecvUserData.iJuwel = (int)jsonObject.GetNumber("juwel");
            RecvGlobalValue.g_kRecvUserData.iLifeCount = (int)jsonObject.GetNumber("lifecount");
            RecvGlobalValue.g_kRecvUserData.iFriendPoint = (int)jsonObject.GetNumber("friendpoint");

            // For receive-all, the mailbox reload is requested before the summary is shown, and
            // the reload's reply rebuilds the UI. A single claim shows the icon summary and
            // redraws from the local list.
            if (isReceiveAll)
            {
                isReceiveAll = false;
                Send_Packet_PostSelect();
                ViewRecivePostCount();
            }
            else
            {
                ViewRecivePostCountAndIcon();
                UpdateUI(currentCategoryType);
            }

            TopMenuPanel.UpdateUI();
        }
        else if (iResult == -1)
        {
            GameFramework.Instance.ExceptionCall();
            yield break;
        }
        else if (iResult == -100)
        {
            GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            yield break;
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            yield break;
        }
    }
    #region Utility

    /// <summary>
    /// Uses the same split as UpdateItemUI. Package is true if any package exists; any other
    /// category needs a non-package mail of that category. An empty list gives false.
    /// </summary>
    private bool HasCategoryMail(MailCategoryType category)
    {
        foreach (MailInfo mailInfo in mailInfoList)
        {
            if (category != MailCategoryType.Package)
            {
                if (mailInfo.categoryType == category)
                {
                    if (mailInfo.isPackage == false)
                        return true;
                }
            }
            else
            {
                if (mailInfo.isPackage == true)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A linear search that returns the first entry with the ID, or null.
    /// </summary>
    private MailInfo FindMailInfo(long mailID)
    {
        foreach (MailInfo mailInfo in mailInfoList)
        {
            if (mailInfo.ID == mailID)
                return mailInfo;
        }

        return null;
    }

    /// <summary>
    /// Returns false and leaves the list unchanged when the ID is unknown or while
    /// recvPost_FriendPoint_Over is set. Otherwise it removes the entry and returns true.
    /// </summary>
    private bool RemoveMailInfo(long mailID)
    {
        MailInfo mailInfo = FindMailInfo(mailID);
        if (mailInfo == null)
        {
            return false;
        }

        if ( recvPost_FriendPoint_Over == true )
        {
            return false;
        }

        mailInfoList.Remove(mailInfo);

        return true;
    }

    //  우측 상단에 물음표 버튼
    private void OnButtonHelp()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

        // The two button captions come from UI strings. The balloon's second button opens the
        // growth guide through DynamicBallonMsg.ShowGrowGuide.
        string firstconfrim = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);    //  확인
        string secondconfrim = StringManager.GetUIString(eUIString.UISTRING_TO_STRONG); //  동료강화로 가기

        DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_BALLON_HELP_MAIL), firstconfrim, secondconfrim, UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide);
    }

    private void OnButtonShop()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
        // Leaves for the shop scene through GameFramework; this panel is not closed here.
        GameFramework.Instance.GotoScene("SceneShop", false);
    }
    #endregion

    // 수령한 우편물의 표시 정보를 모은다
    private void RecivePost(MailInfo mailInfo)
    {
        // Mails without a positive count add no summary line, and lottery rewards are shown by the
        // draw effect instead.
        if (mailInfo.count <= 0)
        {
            return;
        }

        if (mailInfo.itemType == MailItemType.Lottery)
        {
            return;
        }

        RecvMessageData messageData = new RecvMessageData();

        if (mailInfo.itemType == MailItemType.Lottery)
        {
            return;
        }
        else if (mailInfo.itemType == MailItemType.Friend && recvPost_FriendPoint_Over == true)
        {
            // While the friend cap is flagged, a Friend mail adds a zero-count entry only if none
            // exists yet. Both View methods skip zero-count entries.
            if (dic_Receive.ContainsKey(mailInfo.itemType))
            {
                RecvMessageData beforeMessageData = dic_Receive[mailInfo.itemType];

                beforeMessageData.count += 0;
            }
            else
            {
                messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15); //  메일 타입
                messageData.count = 0;
                messageData.measure = StringManager.GetUIString(eUIString.UISTRING_MAIL_MEASURE_POINT);//   단위 갯수

                dic_Receive.Add(mailInfo.itemType, messageData);
            }
            return;
        }
        else if (mailInfo.resourceID > 0)
        {
            // A positive resourceID is classified by table, and the NPC, weapon, armor and
            // accessory tables supply the display name. NPC, weapon and armor lines start at a
            // count of 1. Accessory lines start at the mail's count, except Discount, which uses
            // the discount value.
            TableType tabletype = GameFramework.Instance.GetTableType((uint)mailInfo.resourceID);
            switch (tabletype)
            {
                case TableType._NPC:
                    NPCData npcData;
                    if (GameFramework.Instance._NPCTable.GetDataFromTableID(mailInfo.resourceID, out npcData))
                    {
                        messageData.itemName = NameStringTable.GetNameString(npcData.iNameCode);
                        messageData.count = 1;

                        // Evolution NPCs use the NPC count unit; other NPCs use the item count
                        // unit.
                        if (npcData.eNpcExtraType == NPCExtraType.EvolutionNpc)
                        {
                            messageData.measure = StringManager.GetUIString(eUIString.UISTRING_MAIL_MEASURE_NPC_COUNT);
                        }
                        else
                        {
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString(eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT); //  메일 타입 갯수
                        }
                    }
                    break;
                case TableType._Weapon:
                    WeaponData weaponData;
                    if (GameFramework.Instance._WeaponTable.GetData((uint)mailInfo.resourceID, out weaponData))
                    {
                        messageData.itemName = weaponData.Name;
                        messageData.count = 1;
                        // 획득 - 아이템
                        messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                    }
                    break;
                case TableType._Armor:
                    ArmorData armorData;
                    if (GameFramework.Instance._ArmorTable.GetData((uint)mailInfo.resourceID, out armorData))
                    {
                        messageData.itemName = armorData.Name;
                        messageData.count = 1;
                        // 획득 - 아이템
                        messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                    }
                    break;
                case TableType._Accesory:
                    AccessoryData accessoryData;
                    if (GameFramework.Instance._AccessoryTable.GetData((uint)mailInfo.resourceID, out accessoryData))
                    {
                        if (mailInfo.itemType == MailItemType.Juwel)
                        {
                            messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1); //  메일 타입
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                        else if (mailInfo.itemType == MailItemType.Gold)
                        {
                            messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2);
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                        else if (mailInfo.itemType == MailItemType.Life)
                        {
                            messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_3);
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                        else if (mailInfo.itemType == MailItemType.Friend || mailInfo.itemType == MailItemType.DungeonWithFriend)
                        {
                            messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15);
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                        else if (mailInfo.itemType == MailItemType.Discount)
                        {
                            // The string id is 331 plus the count, and the rate text is filled
                            // only for counts 1 to 4. Example: count 2 with propertyValue 10 gives
                            // " (10" plus string 333 plus ")". Count 0 gives 331, which adds no
                            // suffix. Count 6 gives 337 with an empty rate.
                            int sumDiscountHundred = 331 + mailInfo.count;
                            string sDiscountValue;
                            if (mailInfo.count > 0 && mailInfo.count < 5)   //  1~4 일 경우
                            {
                                sDiscountValue = mailInfo.itemInfo.propertyValue.ToString();      //  할인율 %
                            }
                            else
                            {
                                sDiscountValue = string.Empty;
                            }

                            string sDiscountUnit = string.Empty;
                            if (sumDiscountHundred != 331) //  0은 할인은 아니니까 표시할 필요 없음
                            {
                                sDiscountUnit = " (" + sDiscountValue + StringManager.GetUIString( (eUIString)sumDiscountHundred ) + ")";       //  %
                            }

                            messageData.itemName = accessoryData.Name;
                            // The line's amount is the discount value from ItemInfo, not the mail
                            // count.
                            messageData.count = mailInfo.itemInfo.propertyValue;              //  할인율 %
                            messageData.measure = sDiscountUnit;    //  %
                        }
                        else if (mailInfo.itemType == MailItemType.Wing)
                        {
                            messageData.itemName = accessoryData.Name;
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                        else if (mailInfo.itemType == MailItemType.SpecialPoint)
                        {
                            messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_11);
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                        else if (mailInfo.itemType == MailItemType.PVPLife)
                        {
                            messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_12);
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                        else if (mailInfo.itemType == MailItemType.SpecialCoin)
                        {
                            messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_17);
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                        else
                        {
                            messageData.itemName = accessoryData.Name;
                            messageData.count = mailInfo.count;
                            // 획득 - 아이템
                            messageData.measure = StringManager.GetUIString( eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT ) ; //  메일 타입 갯수
                        }
                    }
                    break;
                // Tables other than the four above fall back to GuildCoin's string or to a name
                // taken from the item type.
                default:
                    if (mailInfo.itemType == MailItemType.GuildCoin)
                    {
                        //  길드 재화
                        messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_31);
                        messageData.count = mailInfo.count;
                        messageData.measure = string.Empty;
                    }
                    else
                    {
                        // The name string is found by offsetting from
                        // UISTRING_CASH_MAILITEM_TYPE_START_UIDIX by the item type value, so type n
                        // reads UISTRING_MAILITEM_n.
                        messageData.itemName = StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_CASH_MAILITEM_TYPE_START_UIDIX + (int)mailInfo.itemType));
                        messageData.count = mailInfo.count;
                        messageData.measure = StringManager.GetUIString(eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT);
                    }
                    break;
            }
        }
        else
        {
            // A zero or negative resourceID uses the same fallback as the default table case.
            if (mailInfo.itemType == MailItemType.GuildCoin)
            {
                //  길드 재화
                messageData.itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_31);
                messageData.count = mailInfo.count;
                messageData.measure = string.Empty;
            }
            else
            {
                messageData.itemName = StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_CASH_MAILITEM_TYPE_START_UIDIX + (int)mailInfo.itemType));
                messageData.count = mailInfo.count;
                messageData.measure = StringManager.GetUIString(eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT);
            }
        }

        // The first mail of a type stores its prepared entry; later mails of the same type add
        // their count to it. Example: Gold mails of 100 and 250 give one line of 350. If a table
        // lookup failed, the entry starts at count 0 with no name.
        if (dic_Receive.ContainsKey(mailInfo.itemType))
        {
            dic_Receive[mailInfo.itemType].count += mailInfo.count;
        }
        else
        {
            dic_Receive.Add(mailInfo.itemType, messageData);
        }
    }

    //  우편 수령 메세지창 표시
    private void ViewRecivePostCount()
    {
        // Builds the receive-all summary. If the summary is empty, only the friend-cap notice is
        // shown, and only when its flag is set; then the method returns.
        string totalmessage = null;
        if (dic_Receive.Count <= 0)
        {
            if ( recvPost_FriendPoint_Over == true )
            {
                string sMessage = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_MESSAGE20);
                recvPost_FriendPoint_Over = false;
                DynamicBallonMsg.ShowBallonBoxCenter( sMessage, null );
            }

            return;
        }

        foreach (KeyValuePair<MailItemType, RecvMessageData> pairData in dic_Receive)
        {
            // Zero-count entries are left out of the text.
            if (pairData.Value.count <= 0)
                continue;

            if (totalmessage != null)
            {
                // Lines are joined with the two characters backslash and n, and the whole text
                // goes through GameUtil.GetLineFeed before it is shown.
                totalmessage += "\\n";
            }

            string sRecivePostMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_RECIVEPOSTMESSAGE);
            string sItemName = pairData.Value.itemName;
            string sItemCount = string.Empty;

            if (pairData.Value.count > 0)
            {
                // The N0 format groups thousands by the current culture, so 1500 becomes "1,500"
                // under an English culture. The unit text follows the number.
                sItemCount = pairData.Value.count.ToString("N0") + pairData.Value.measure;
            }

            // MESSAGE_RECIVEPOSTMESSAGE is used as a format string, with the name as {0} and the
            // amount with its unit as {1}.
            totalmessage += string.Format(sRecivePostMessage, sItemName, sItemCount);
        }

        // 우정포인트 초과 메세지 표시 - MESSAGE_MESSAGE20
        if ( recvPost_FriendPoint_Over == true )
        {
            // The cap notice is separated from the item lines by a blank line and added only when
            // the flag is set; the flag is then cleared.
            if (totalmessage != null)
            {
                totalmessage += "\\n\\n";
            }
            totalmessage += StringManager.GetGameMessage(eGameMessage.MESSAGE_MESSAGE20);
            recvPost_FriendPoint_Over = false;
        }

        totalmessage        = GameUtil.GetLineFeed(totalmessage);
        // The summary is cleared after each display, so the next claim starts empty.
        dic_Receive.Clear();

        DynamicBallonMsg.ShowBallonBoxCenter(totalmessage, null);
    }

    //  우편 수령 메세지창 표시
    private void ViewRecivePostCountAndIcon()
    {
        string totalmessage = null;
        // itemType starts as Gold and ends as the key of the last positive-count entry enumerated.
        // That type decides the icon in the single-icon box.
        MailItemType itemType = MailItemType.Gold;
        // Unlike the receive-all summary, this version does not show the friend-cap notice, but it
        // still clears its flag.
        recvPost_FriendPoint_Over = false;
        // An empty summary shows nothing; the cap flag was already cleared above.
        if (dic_Receive.Count <= 0)
            return;

        foreach (KeyValuePair<MailItemType, RecvMessageData> pairData in dic_Receive)
        {
            if (pairData.Value.count <= 0)
                continue;

            if (totalmessage != null)
            {
                totalmessage += "\\n";
            }

            string sRecivePostMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_RECIVEPOSTMESSAGE);
            string sItemName = pairData.Value.itemName;
            string sItemCount = string.Empty;

            if (pairData.Value.count > 0)
            {
                sItemCount = pairData.Value.count.ToString("N0") + pairData.Value.measure;
            }

            totalmessage += string.Format(sRecivePostMessage, sItemName, sItemCount);
            itemType = pairData.Key;
        }

        totalmessage = GameUtil.GetLineFeed(totalmessage);

        dic_Receive.Clear();
        DynamicSingleIconMsg.ShowSingleIconBoxOneBtn(totalmessage, itemType);
    }

    // 라벨 String 관리
    private void SetLabelString()
    {
        // Label paths must match the prefab, and FindChildRecursiveType resolves them from this
        // transform.
        UILabel label_Info = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Label_Description");
        GameUtil.SetLabelText(label_Info, StringManager.GetUIString(eUIString.UISTRING_MAIL_INFO));

        UILabel label_RecieveAll = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Button_RecevieAll/Label_Receive");
        GameUtil.SetLabelText(label_RecieveAll, StringManager.GetUIString(eUIString.UISTRING_GET_ALL));
    }

    private void SetSpriteSize()
    {
        UISprite Sprite_Background = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Background/Sprite_Background");
        // Called from Awake, so the background height is set before Start runs.
        GlobalUtils.SetSpriteHeightFromDefaultScreenGap(Sprite_Background);
    }

    // 길드우편
    bool Send_Packet_GuildPostReceive(long mailID)
    {
        // Claims one guild mail by ID and sets g_bPacketLoad. The reply handler works only from
        // fields of the reply, including mail_id, so no pending ID list is stored.
        string sendUrl = "Packet_GuildPostReceive";

        JSONObject jsonProtocol = new JSONObject();

        jsonProtocol.Add("USERKEY", RecvGlobalValue.g_iUserID);
        jsonProtocol.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
        // A guild claim sends a single POSTSEQ number rather than a joined string.
        jsonProtocol.Add("POSTSEQ", mailID);
        jsonProtocol.Add("SESSION", RecvGlobalValue.g_iSessionID);

        string strProtocol = jsonProtocol.ToString();

        WebPacketModule.kInst.SendPacket(sendUrl, strProtocol, Recv_Packet_GuildPostReceive, null, true, true);

        RecvGlobalValue.g_bPacketLoad = true;

        return true;
    }

    void Recv_Packet_GuildPostReceive(string packet)
    {
        StartCoroutine(Recv_Packet_GuildPostReceiveCo(packet));
    }

    /// <summary>
    /// Applies a guild reward. The reward type from the reply drives three switches in turn: the
    /// state change, then the display name and unit, then the log call. A summary balloon follows
    /// unless the type is ExpandNPC. Here rewards are added to local totals, and m_bGetMail is not
    /// set, so closing does not refresh missions for guild-only claims.
    /// </summary>
    IEnumerator Recv_Packet_GuildPostReceiveCo(string packet)
    {
        // Both flags are cleared before parsing, so a failed reply still allows the next claim.
        isReceivingMail = false;
        RecvGlobalValue.g_bPacketLoad = false;
        Debug.Log(packet);

        DataLoadingIcon.ShowLoadingIcon(false);

        JSONObject jsonObject = JSONObject.Parse(packet);
        if (jsonObject == null)
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            yield break;
        }

        long iResID = -1;

        // Result codes: 1 applies the reward, -24 and -25 show guild battle messages, -100 goes to
        // ExceptionCall with the reconnect message, and anything else shows an unknown error.
        int iResult = (int)jsonObject.GetNumber("result");
        if (iResult == 1)
        {
            // reward_box_type is compared with MailGuildItemType values. An unlisted type changes
            // nothing and leaves the name and unit empty. It still shows a balloon with the count,
            // and the mail is still removed.
            int reward_box_type = (int)jsonObject.GetNumber("reward_box_type");
            int reward_box_count = (int)jsonObject.GetNumber("reward_box_count");

            // Recv Post 처리

            RecvNpcData recvNpcData = null;


            switch (reward_box_type)
            {
                case (int)MailGuildItemType.Gold:
                    {
                        // Gold, jewels, special points, life, element 5 of g_PVPInfo, friend
                        // points and guild coins all grow locally by reward_box_count.
                        RecvGlobalValue.g_kRecvUserData.iGold += reward_box_count;
                        ActionManager.kInst.Play(eGameEventAction.Action_GetGold, reward_box_count);
                    }
                    break;
                case (int)MailGuildItemType.Juwel:
                    RecvGlobalValue.g_kRecvUserData.iJuwel += reward_box_count;
                    ActionManager.kInst.Play(eGameEventAction.Action_GetGarnet, reward_box_count);
                    break;
                case (int)MailGuildItemType.SpecialPoint:
                    RecvGlobalValue.g_kRecvUserData.iSpecialPoint += reward_box_count;
                    break;
                case (int)MailGuildItemType.Life:
                    // Life restarts the top menu timer and adds to the local life count.
                    TopMenuPanel.instance.ResetLifeTimer();
                    RecvGlobalValue.g_kRecvUserData.iLifeCount += reward_box_count;
                    break;
                case (int)MailGuildItemType.PVPLife:
                    RecvGlobalValue.g_PVPInfo[5] += reward_box_count;
                    break;
                case (int)MailGuildItemType.Friend:
                    RecvGlobalValue.g_kRecvUserData.iFriendPoint += reward_box_count;
                    break;
                // Follows the same NPC creation, max-level and warning steps as the lottery path.
                // Here the NPC comes from top-level reply fields and no collection check is made.
                case (int)MailGuildItemType.Gacha:
                    {
                        recvNpcData = null;
                        recvNpcData = new RecvNpcData();
                        recvNpcData.iSeq = (long)jsonObject.GetNumber("seq");
                        recvNpcData.iResID = (int)jsonObject.GetNumber("npcid");
                        recvNpcData.iLevel = (int)jsonObject.GetNumber("npclevel");
                        recvNpcData.iEquipClass = 0;
                        recvNpcData.iEXP = 0;

                        iResID = recvNpcData.iResID;

                        NPCData npcData;
                        if (false == GameFramework.Instance._NPCTable.GetDataFromTableID(recvNpcData.iResID, out npcData))
                        {
                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
                            yield break;
                        }

                        NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
                        if (uniqueData == null)
                        {
                            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
                            yield break;
                        }

                        // max level : global data
                        int maxLevelDefineIndex = (int)(GlobalContentsDefine.GLOBAL_FirstGrade_MaxLevel);
                        // Same grade offset into the global table: a grade 2 NPC reads the entry
                        // right after FirstGrade.
                        int gradeMaxLevelIndex = maxLevelDefineIndex + npcData.iGrade - 1;

                        GlobalData maxLevel;
                        if (GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)gradeMaxLevelIndex, out maxLevel))
                        {
                            recvNpcData.iMaxLevel = (int)maxLevel.Value;
                        }
                        else
                        {
                            recvNpcData.iMaxLevel = 30;
                        }

                        // 신규 획득
                        recvNpcData.bIsNew = true;

                        string id = recvNpcData.iResID.ToString();
                        string level = id.Substring(id.Length - 2, 2);
                        int m_level = Convert.ToInt32(level);

                        if (recvNpcData.iResID == 300080039 || recvNpcData.iResID == 300080023)
                        {
                            //  마블 박스
                            lotteryResultPanel.ShowEffect(recvNpcData, recvNpcData.iResID, 0);
                        }
                        else if (recvNpcData.iResID == 300080040 || recvNpcData.iResID == 300080024 || recvNpcData.iResID == 300080116)
                        {
                            //  매직 다이아
                            lotteryResultPanel.ShowEffect(recvNpcData, recvNpcData.iResID, NPCUtil.GetGradeFromTableID(recvNpcData.iResID));
                        }
                        else
                        {
                            lotteryResultPanel.ShowEffect(recvNpcData, recvNpcData.iResID, NPCUtil.GetGradeFromTableID(recvNpcData.iResID));
                        }

                        RecvGlobalValue.AddRecvNpc(recvNpcData);
                        SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;
                        if (GameFramework.Instance.GetCurrSceneName().Contains("SceneMain"))
                        {
                            SceneMain.instance.SetNewIconInMainButton();
                        }

                        //  동료 획득시 등급에 따른 경고
                        GlobalData DbData;
                        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_WarnningNpcGrade, out DbData))
                        {
                            if (npcData.iGrade > DbData.ValueInt)
                            {
                                TcpPacketSend.kInst.Send_ALL_CHATTING_REQ
                                    (
                                         NameStringTable.GetNameString(npcData.iNameCode),
                                         1,
                                         (short)npcData.iGrade,
                                         2,
                                         recvNpcData.iResID,
                                         (short)recvNpcData.iLevel
                                     );
                            }
                        }

                        ActionManager.kInst.Play(eGameEventAction.Action_GetTroop, npcData.iGrade, (int)uniqueData.ePropertyType);

                        // Marks character data for reload so the new NPC is fetched on close.
                        RecvGlobalValue.g_bNeedRefreshInfo = true;
                    }
                    break;
                // Stone and Acc only flag the hero button and mark character data for reload. The
                // item name is looked up from item_id further down.
                case (int)MailGuildItemType.Stone:
                case (int)MailGuildItemType.Acc:
                    SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Hero] = true;
                    RecvGlobalValue.g_bNeedRefreshInfo = true;
                    break;
                case (int)MailGuildItemType.GuildCoin:
                    RecvGlobalValue.g_kRecvUserData.iGuildCoin += reward_box_count;

                    //  길드 현황에 보이는 길드 재화 갱신
                    //  길드 페널이 로비에서는 없다.
                    if( GuildMainPanel.instance )
                    {
                        GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().UpdateGuildCoin();
                    }
                    break;
            }

            string itemName = string.Empty;
            string strCount = string.Empty;

            switch (reward_box_type)
            {
                case (int)MailGuildItemType.Gold:
                    itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2);
                    break;
                case (int)MailGuildItemType.Juwel:
                    itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_1);
                    break;
                case (int)MailGuildItemType.SpecialPoint:
                    itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_11);
                    break;
                case (int)MailGuildItemType.Life:
                    itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_3);
                    break;
                case (int)MailGuildItemType.PVPLife:
                    itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_12);
                    break;
                case (int)MailGuildItemType.Friend:
                    itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15);
                    break;
                case (int)MailGuildItemType.Stone:
                case (int)MailGuildItemType.Acc:
                    // item_id is looked up in the accessory table; if the lookup fails, the name
                    // stays empty.
                    int item_id = (int)jsonObject.GetNumber("item_id");
                    AccessoryData accessoryData;

                    if (GameFramework.Instance._AccessoryTable.GetData((uint)item_id, out accessoryData))
                    {
                        itemName = accessoryData.Name;
                    }
                    break;
                case (int)MailGuildItemType.GuildCoin:
                    itemName = StringManager.GetUIString(eUIString.UISTRING_MAILITEM_31);
                    break;
            }

            // Unit text per type: Acc uses the guild post word, Gold its own suffix, and the rest
            // the item count unit. Gacha and ExpandNPC get no unit.
            switch (reward_box_type)
            {
                case (int)MailGuildItemType.Acc:
                    strCount = StringManager.GetUIString(eUIString.UISTRING_GUILD_POSTWORD);
                    break;
                case (int)MailGuildItemType.Gold:
                    strCount = StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_SUFFIX);
                    break;
                case (int)MailGuildItemType.Juwel:
                case (int)MailGuildItemType.SpecialPoint:
                case (int)MailGuildItemType.Life:
                case (int)MailGuildItemType.PVPLife:
                case (int)MailGuildItemType.Friend:
                case (int)MailGuildItemType.Stone:
                case (int)MailGuildItemType.GuildCoin:
                    strCount = StringManager.GetUIString(eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT);
                    break;
            }

            // ExpandNPC shows no balloon; every other type does, including unlisted ones.
            if ((MailGuildItemType)reward_box_type != MailGuildItemType.ExpandNPC)
            {
                string str_msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_RECIVEPOSTMESSAGE);
                string str_count = String.Empty;

                // For Acc, the name and unit are joined into the amount slot and the name slot is
                // emptied. Other types show the amount only when it is positive. Example: Gold 500
                // gives the UISTRING_MAILITEM_2 name and "500" followed by the suffix.
                if (reward_box_type == (int)MailGuildItemType.Acc)
                {
                    str_count = itemName + strCount;
                    itemName = String.Empty;
                }
                else if (reward_box_count > 0)
                {
                    str_count = reward_box_count.ToString("N0") + strCount;
                }

                string message = string.Format(str_msg, itemName, str_count);

                DynamicBallonMsg.ShowBallonBoxCenter(message, null);
            }


            // guild_battle_reward_type is passed on to the log call. The reward count goes into
            // the argument position that matches its type, and recvNpcData stays null unless the
            // reward was a gacha.
            int guild_battle_reward_type = (int)jsonObject.GetNumber("guild_battle_reward_type");

            switch (reward_box_type)
            {
                case (int)MailGuildItemType.Gold:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, reward_box_count, 0, 0, 0, 0, 0);
                    break;
                case (int)MailGuildItemType.Juwel:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, reward_box_count, 0, 0, 0, 0, 0, 0);
                    break;
                case (int)MailGuildItemType.SpecialPoint:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, 0, 0, reward_box_count, 0, 0, 0);
                    break;
                case (int)MailGuildItemType.Life:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, 0, 0, 0, reward_box_count, 0, 0);
                    break;
                case (int)MailGuildItemType.PVPLife:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, 0, 0, 0, 0, reward_box_count, 0);
                    break;
                case (int)MailGuildItemType.Friend:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, 0, reward_box_count, 0, 0, 0, 0);
                    break;
                case (int)MailGuildItemType.Gacha:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, 0, 0, 0, 0, 0, 0);
                    break;
                case (int)MailGuildItemType.Stone:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, 0, 0, 0, 0, 0, 0);
                    break;
                case (int)MailGuildItemType.Acc:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, 0, 0, 0, 0, 0, 0);
                    break;
                case (int)MailGuildItemType.GuildCoin:
                    ServiceManager.kInst.MarbleLog_GuildPostReceive(guild_battle_reward_type, recvNpcData, 0, 0, 0, 0, 0, 0, reward_box_count);
                    break;
            }

            // The ID to remove comes from the reply's mail_id field, not from the ID that was
            // sent. RemoveMailInfo ignores an unknown ID.
            RemoveMailInfo((long)jsonObject.GetNumber("mail_id"));

            // The same choice between reload and redraw as in the post handler.
            if (isReceiveAll)
            {
                isReceiveAll = false;
                Send_Packet_PostSelect();
            }
            else
            {
                UpdateUI(currentCategoryType);
            }

            // The top menu refreshes after local totals change.
            TopMenuPanel.UpdateUI();
        }
        else if (iResult == -24)
        {
            // 길드배틀 시간 만료
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleRewardPostReceive_24, null, null);
            yield break;
        }
        else if (iResult == -25)
        {
            // 길드 배틀 미참여
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_Packet_GuildBattleRewardPostReceive_25, null, null);
            yield break;
        }
        else if (iResult == -100)
        {
            GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            yield break;
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            yield break;
        }
    }
}
