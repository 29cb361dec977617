/*
 * Drives one row of the friend dialog's scrolling lists. A caller fills the public fields and
 * m_grid, then calls setItem, which picks the buttons and labels for the row's tab, places the row
 * in the grid by ListID and starts the LoadImg coroutine. Clicks reach onButtonClick, which checks
 * local limits and then sends a Packet_FriendCall JSON request with a FLAG value, or a visit
 * request. Each reply handler parses the JSON result code, updates the shared RecvGlobalValue
 * dictionaries and Dialog_Friend, shows messages and hides the loading icon. Awake must have
 * cached the child objects before setItem runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class FriendListItem : MonoBehaviour
{
   /// <summary>
   /// Selects the list this row belongs to. setItem handles tabs 0, 2, 3 and 4, while LoadImg,
   /// ActiveByClipping and the click handlers also branch on these values and on 1.
   /// </summary>
   public int tab;
  /// <summary>
  /// Set by setItem to the shared RecvGlobalValue dictionary for the tab. Reply handlers write
  /// expireTime into it and remove userKey from it. It stays null for any tab setItem has no case
  /// for.
  /// </summary>
  private Dictionary<long, RecvFriendData> friendList;
  public Texture2D defaultTexture;
  /// <summary>
  /// Row index. setItem multiplies it by the negative grid cell height to get the y position, and
  /// on tab 1 LoadImg uses it as the key into the static profile texture cache.
  /// </summary>
  public int ListID;
  /// <summary>
  /// Key into the RecvGlobalValue dictionaries, sent as FRIENDKEY in every request. On tab 0, a
  /// value of zero or less makes setItem show the buttons but disable them all.
  /// </summary>
  public long userKey;
  public string userName;
  public string ImgURL;
  public bool messageBlocking;
  public bool IsSend;
  public string message;
  public string KakaoID;
  /// <summary>
  /// End of the friendship-point send lock. SendTime compares it with the current time, and a
  /// successful send sets it one day ahead.
  /// </summary>
  public DateTime expireTime;
  public int userClass;
  public int troopTableID;
  public int troopNpcGread;
  public int friendType;
  public int level;
  public long friendDB;
  public int gamefriendstate;
  /// <summary>
  /// End of the GiftPlease lock. SendTimeState reads it and the GiftPlease reply overwrites it with
  /// the server's pester_expire_time.
  /// </summary>
  public DateTime giftpleaseTime;
  public long GuildID;
  public int guildRank;
  /// <summary>
  /// Sprite names indexed by userClass. Index 0 holds an empty string, and a userClass outside 0 to
  /// 3 throws when LoadImg indexes this array.
  /// </summary>
  private string[] class_sprite = new string[4]{ string.Empty, "Player_Knight", "Player_Ranger", "Player_Cleric" };
  public bool isSupportedDevice = true;
  private Transform infoGroup;
  private UILabel username;
  private GameObject messageblock;
  private UITexture userImg;
  private UISprite classImg;
  private UISprite guildRankImg;
  private UILabel usermessage;
  public Transform m_grid;
  private Vector3 ImgPosition;
  private Vector3 InfoPosition;
  private GameObject Button_SendDagger;
  private GameObject Button_InviteMessage;
  private GameObject Button_Group_Agree;
  private GameObject Button_FriendDelete;
  private GameObject Button_Visit;
  private GameObject Button_VisitGuild;
  private GameObject Button_KaKaoInvite;
  private GameObject Button_GiftPlease;
  private string KaKaoChannelId = string.Empty;
  private Texture imageTexture;
  public string kakaoNickname = string.Empty;
  private UILabel nextSendTime;
  private UILabel GiftPlease_nextSendTime;
  /// <summary>
  /// Remaining send-lock time. SendTime writes it as a side effect and setItem reads it right after
  /// to fill the timer label.
  /// </summary>
  private TimeSpan CompareTime;
  /// <summary>
  /// Remaining GiftPlease lock time. SendTimeState writes it and setItem formats it for the
  /// GiftPlease timer label.
  /// </summary>
  private TimeSpan afterTime;
  /// <summary>
  /// Set by the Agree or Disagree click before its request is sent. The shared reply handler reads
  /// it on tab 4 to choose between moving the entry into the game-friend list and only dropping it.
  /// </summary>
  private bool agreement;
  /// <summary>
  /// True while a download coroutine is waiting on a request. LoadImg will not start a second
  /// download while it is set.
  /// </summary>
  public bool imageLoading;
  /// <summary>
  /// Once true, LoadImg returns at its first check. OnEnable retries only while this is false.
  /// </summary>
  public bool imageLoadOk;
  private FriendItem_Active parentActive;
  private GameObject BlockString;
  /// <summary>
  /// Set at the end of setItem, so OnEnable starts no image load before the row has been set up
  /// once.
  /// </summary>
  private bool isFirstLoadOk;
  /// <summary>
  /// Set when a GiftPlease message is attempted with a channel id. The next Send_OK call consumes
  /// it and skips disabling the send button that one time.
  /// </summary>
  private bool bGiftPleaseKaKaoMsgFail;
  /// <summary>
  /// Cleared by SendInvite. The -17 and -16 branches of Kakao_Invite_fail test it to choose which
  /// message to show.
  /// </summary>
  private bool bGameSendInvite;
  public int iOptionOpen = 63;
  private ClippingScrollItem clippingScrollItem;
  private static Dictionary<string, int> ur;
  private static Dictionary<string, int> us;

  private void Awake()
  {
    // Required children are found by fixed names and paths, so a prefab missing any of them throws
    // here. Button_KaKaoInvite, Button_GiftPlease and Label_Block are optional and are
    // null-checked below.
    this.infoGroup = this.transform.FindChild("Group_FriendInfo");
    this.username = this.infoGroup.FindChild("Label_FriendName").GetComponent<UILabel>();
    this.messageblock = this.transform.FindChild("Button_SendDagger").FindChild("Sprite_X").gameObject;
    this.userImg = this.transform.FindChild("Group_ProfileImg").FindChild("FriendProfileImg").GetComponent<UITexture>();
    this.classImg = this.transform.FindChild("Group_ProfileImg").FindChild("FriendClassImg").GetComponent<UISprite>();
    this.guildRankImg = this.transform.FindChild("Group_ProfileImg").FindChild("FriendGuildRankImg").GetComponent<UISprite>();
    this.usermessage = this.infoGroup.FindChild("Label_FriendMessage").GetComponent<UILabel>();
    this.Button_SendDagger = this.transform.FindChild("Button_SendDagger").gameObject;
    this.Button_InviteMessage = this.transform.FindChild("Button_InviteMessage").gameObject;
    this.Button_Group_Agree = this.transform.FindChild("Button_Group_Agree").gameObject;
    this.Button_FriendDelete = this.transform.FindChild("Button_FriendDelete").gameObject;
    this.Button_Visit = this.transform.FindChild("Button_Visit").gameObject;
    this.Button_VisitGuild = this.transform.FindChild("Button_VisitGuild").gameObject;
    this.nextSendTime = this.transform.FindChild("Button_SendDagger").FindChild("Label_Timer").GetComponent<UILabel>();
    // The invite and GiftPlease buttons are searched recursively and start hidden until setItem
    // decides whether the tab shows them.
    UnityEngine.Transform childRecursival1 = GameUtil.FindChildRecursiveType<UnityEngine.Transform>(this.transform, "Button_KaKaoInvite");
    if ((UnityEngine.Object) childRecursival1 != (UnityEngine.Object) null)
    {
      this.Button_KaKaoInvite = childRecursival1.gameObject;
      this.Button_KaKaoInvite.SetActive(false);
    }
    UnityEngine.Transform childRecursival2 = GameUtil.FindChildRecursiveType<UnityEngine.Transform>(this.transform, "Button_GiftPlease");
    if ((UnityEngine.Object) childRecursival2 != (UnityEngine.Object) null)
    {
      this.Button_GiftPlease = childRecursival2.gameObject;
      this.GiftPlease_nextSendTime = GameUtil.FindChildRecursiveType<UILabel>(childRecursival2, "Label_Timer");
      this.Button_GiftPlease.SetActive(false);
    }
    UnityEngine.Transform transform = this.Button_InviteMessage.transform.FindChild("Label_Block");
    if ((UnityEngine.Object) transform != (UnityEngine.Object) null)
      this.BlockString = transform.gameObject;
    // May be null. LoadImg then skips its on-panel visibility check and loads the image anyway.
    this.clippingScrollItem = this.transform.GetComponent<ClippingScrollItem>();
    this.bGiftPleaseKaKaoMsgFail = false;
    this.bGameSendInvite = false;
    // Runs last, after every child has been located, and fills the button captions from the UI
    // string table.
    this.SetLabelString();
  }

  private void OnEnable()
  {
    // Unity stops a GameObject's coroutines when it is deactivated, so a download can be cut off
    // with imageLoading left true. Resetting the flag here lets the restarted LoadImg begin a new
    // request instead of waiting forever.
    if (!this.isFirstLoadOk || this.imageLoadOk)
      return;
    if (this.imageLoading)
      this.imageLoading = false;
    this.StartCoroutine(this.LoadImg(this.ImgURL));
  }

  public void setItem()
  {
    // m_grid must be assigned before this call. If the grid has no FriendItem_Active, parentActive
    // is null: ActiveByClipping then does nothing, and tab 1 image loading takes its non-cached
    // branch.
    this.parentActive = this.m_grid.GetComponent<FriendItem_Active>();
    Vector3 zero = Vector3.zero;
    this.username.text = this.userName;
    this.messageblock.SetActive(!this.messageBlocking);
    this.usermessage.text = this.message;
    // The guild rank icon shows only for a positive GuildID, but its sprite name is set in every
    // case.
    this.guildRankImg.gameObject.SetActive(this.GuildID > 0L);
    this.guildRankImg.spriteName = GameUtil.GetGuildRankGrade(this.guildRank);
    // Every button and timer is hidden first, so a row set up again (as the friendship-point reply
    // does) shows only what the current tab turns on.
    this.Button_SendDagger.SetActive(false);
    this.Button_InviteMessage.SetActive(false);
    this.Button_Group_Agree.SetActive(false);
    this.Button_FriendDelete.SetActive(false);
    this.Button_Visit.SetActive(false);
    this.Button_VisitGuild.SetActive(false);
    this.nextSendTime.gameObject.SetActive(false);
    if ((UnityEngine.Object) this.Button_KaKaoInvite != (UnityEngine.Object) null)
      this.Button_KaKaoInvite.SetActive(false);
    if ((UnityEngine.Object) this.Button_GiftPlease != (UnityEngine.Object) null)
      this.Button_GiftPlease.SetActive(false);
    if ((UnityEngine.Object) this.BlockString != (UnityEngine.Object) null)
      this.BlockString.SetActive(false);
    // SendTime returns true while expireTime is still ahead and fills CompareTime, which the timer
    // text below is built from.
    this.IsSend = this.SendTime();
    switch (this.tab)
    {
      case 0:
        this.friendList = RecvGlobalValue.g_listKakaoFriendRecvFriends;
        // With a positive userKey, the row gets a level label and a Visit button. The invite
        // button is shown but enabled only when gamefriendstate is 0.
        if (this.userKey > 0L)
        {
          if (this.IsSend)
          {
            GameUtil.NGUI_Button_Enable(this.Button_SendDagger.transform, false);
            this.nextSendTime.gameObject.SetActive(true);
            this.nextSendTime.text = this.SetTimerString(eUIString.UISTRING_FRIENDSHIP_POINTTIMER, this.CompareTime);
          }
          this.infoGroup.FindChild("Label_Level").GetComponent<UILabel>().text = GameUtil.GetLevelString(this.level, false);
          // The send button's visibility follows the global g_bFriendShip flag. When IsSend is
          // true it stays visible but disabled, with the countdown label shown.
          this.Button_SendDagger.SetActive(RecvGlobalValue.g_bFriendShip);
          this.Button_Visit.SetActive(true);
          this.userImg.gameObject.SetActive(true);
          this.classImg.gameObject.SetActive(false);
          if ((UnityEngine.Object) this.Button_KaKaoInvite != (UnityEngine.Object) null)
          {
            this.Button_KaKaoInvite.SetActive(true);
            if (this.gamefriendstate == 0)
              GameUtil.NGUI_Button_Enable(this.Button_KaKaoInvite.transform, true);
            else
              GameUtil.NGUI_Button_Enable(this.Button_KaKaoInvite.transform, false);
          }
        }
        else
        {
          this.infoGroup.FindChild("Label_Level").GetComponent<UILabel>().text = string.Empty;
          this.Button_KaKaoInvite.SetActive(true);
          this.Button_SendDagger.SetActive(RecvGlobalValue.g_bFriendShip);
          this.Button_Visit.SetActive(true);
          GameUtil.NGUI_Button_Enable(this.Button_KaKaoInvite.transform, false);
          GameUtil.NGUI_Button_Enable(this.Button_SendDagger.transform, false);
          GameUtil.NGUI_Button_Enable(this.Button_Visit.transform, false);
          break;
        }
        break;
      case 2:
        this.friendList = RecvGlobalValue.g_listGameFriendRecvFriends;
        this.Button_SendDagger.SetActive(RecvGlobalValue.g_bFriendShip);
        this.Button_FriendDelete.SetActive(true);
        this.Button_Visit.SetActive(true);
        this.Button_GiftPlease.SetActive(RecvGlobalValue.g_bGiftPlease);
        if (this.IsSend)
        {
          GameUtil.NGUI_Button_Enable(this.Button_SendDagger.transform, false);
          this.nextSendTime.gameObject.SetActive(true);
          this.nextSendTime.text = this.SetTimerString(eUIString.UISTRING_FRIENDSHIP_POINTTIMER, this.CompareTime);
        }
        this.infoGroup.FindChild("Label_Level").GetComponent<UILabel>().text = GameUtil.GetLevelString(this.level, false);
        this.userImg.gameObject.SetActive(true);
        this.classImg.gameObject.SetActive(true);
        // SendTimeState returns true while giftpleaseTime is in the future; only then is the timer
        // shown. The button is enabled only when no lock is running and g_pester_cnt is below 10.
        // Reaching 10 disables it whatever the lock says.
        bool active = this.SendTimeState(this.giftpleaseTime);
        this.GiftPlease_nextSendTime.gameObject.SetActive(active);
        this.GiftPlease_nextSendTime.text = this.SetTimerString(eUIString.UISTRING_FRIENDSHIP_POINTTIMER, this.afterTime);
        if (RecvGlobalValue.g_pester_cnt >= 10)
          GameUtil.NGUI_Button_Enable(this.Button_GiftPlease, false);
        else
          GameUtil.NGUI_Button_Enable(this.Button_GiftPlease, !active);
        break;
      // Tabs 3 and 4 hide the profile picture and show the class sprite, and they never show a
      // send timer.
      case 3:
        this.infoGroup.FindChild("Label_Level").GetComponent<UILabel>().text = GameUtil.GetLevelString(this.level, false);
        this.friendList = RecvGlobalValue.g_listRecvRecommendFriends;
        this.Button_InviteMessage.SetActive(true);
        this.Button_Visit.SetActive(true);
        Vector3 localPosition2 = this.Button_Visit.transform.localPosition;
        this.Button_Visit.transform.localPosition = localPosition2;
        this.userImg.gameObject.SetActive(false);
        this.classImg.gameObject.SetActive(true);
        this.nextSendTime.gameObject.SetActive(false);
        break;
      case 4:
        this.infoGroup.FindChild("Label_Level").GetComponent<UILabel>().text = GameUtil.GetLevelString(this.level, false);
        this.friendList = RecvGlobalValue.g_listRecvAgreeWaitFriends;
        this.Button_Group_Agree.SetActive(true);
        this.Button_Visit.SetActive(true);
        this.userImg.gameObject.SetActive(false);
        this.classImg.gameObject.SetActive(true);
        this.nextSendTime.gameObject.SetActive(false);
        break;
    }
    // The row is moved under the grid and placed by index. For example, ListID 3 with cellHeight
    // 120 gives y = -360; without a UIGrid the fallback of -100 per row gives -300. z is -1 and
    // the scale is reset to one.
    this.transform.parent = this.m_grid;
    float num = -100f;
    UIGrid component = this.m_grid.GetComponent<UIGrid>();
    if ((UnityEngine.Object) component != (UnityEngine.Object) null)
      num = component.cellHeight * -1f;
    zero.y = (float) this.ListID * num;
    zero.z = -1f;
    this.transform.localPosition = zero;
    this.transform.localScale = Vector3.one;
    // isFirstLoadOk is set after the load starts, which from now on lets OnEnable restart an
    // unfinished load.
    this.StartCoroutine(this.LoadImg(this.ImgURL));
    this.isFirstLoadOk = true;
  }

  /// <summary>
  /// Returns true while time is still ahead. CompareTo greater than -1 means now is at or past
  /// time, which leaves afterTime at TimeSpan.Zero. Otherwise afterTime is the gap to
  /// giftpleaseTime, falling back to time minus now if that gap is negative. Example: now 10:00,
  /// lock until 13:30, so afterTime is 3h30m and the result is true.
  /// </summary>
  private bool SendTimeState(DateTime time)
  {
    DateTime nowTime = GlobalUtils.GetNowTime(false);
    if (nowTime.CompareTo(time) > -1)
    {
      this.afterTime = nowTime - nowTime;
      return false;
    }
    this.afterTime = this.giftpleaseTime - nowTime;
    if (this.afterTime.Ticks < 0L)
      this.afterTime = time - nowTime;
    return true;
  }

  /// <summary>
  /// Same test as SendTimeState, but against expireTime and writing CompareTime. A lock that ended
  /// exactly now already counts as expired.
  /// </summary>
  private bool SendTime()
  {
    DateTime nowTime = GlobalUtils.GetNowTime(false);
    if (nowTime.CompareTo(this.expireTime) > -1)
    {
      this.CompareTime = nowTime - nowTime;
      return false;
    }
    this.CompareTime = this.expireTime - nowTime;
    return true;
  }

  /// <summary>
  /// Acts only on tab 1 rows that have a parentActive. It tells the parent which way the row has
  /// left the visible band (1 above, -1 below) and does nothing while the row is inside it.
  /// </summary>
  public void ActiveByClipping()
  {
    if (this.tab != 1 || (UnityEngine.Object) this.parentActive == (UnityEngine.Object) null)
      return;
    int num = this.IsClippingByPanel();
    if (num == 0)
      return;
    this.parentActive.SetItemData(this, num, 1);
  }

  /// <summary>
  /// Returns 0 when the parent has no clipping UIPanel. The panel's topPos and bottomPos are
  /// shifted by how far m_grid has scrolled from FirstPositionY. Example: topPos 200 with the grid
  /// at y 150 from a start of 0 gives a threshold of 50, so a row at y 60 returns 1.
  /// </summary>
  private int IsClippingByPanel()
  {
    UIPanel component = this.transform.parent.GetComponent<UIPanel>();
    if ((UnityEngine.Object) component == (UnityEngine.Object) null || component.clipping == UIDrawCall.Clipping.None)
      return 0;
    if ((double) this.transform.localPosition.y > (double) this.parentActive.topPos - ((double) this.m_grid.transform.localPosition.y - (double) this.parentActive.FirstPositionY))
      return 1;
    return (double) this.transform.localPosition.y < (double) this.parentActive.bottomPos - ((double) this.m_grid.transform.localPosition.y - (double) this.parentActive.FirstPositionY) ? -1 : 0;
  }

  /// <summary>
  /// Dispatches on the clicked object's name, so renaming a button in the prefab removes its action
  /// without any error. Most cases also check the tab, so a button shown on another tab does
  /// nothing.
  /// </summary>
  private void onButtonClick(GameObject button)
  {
    string name = button.name;
    switch (name)
    {
      case "Button_InviteMessage":
        this.SendInvite();
        break;
      case "Button_FriendDelete":
        if (this.tab == 2)
        {
          // The daily delete cap is checked only while FriendLoad.ingameDayReset returns false.
          // Example: with a table maximum of 5 and 5 deletes already made today, the limit message
          // shows and no confirmation follows.
          if (!FriendLoad.ingameDayReset())
          {
            GlobalData Global_info;
            GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GameFriend_DailyDelete_Max, out Global_info);
            if ((int) Global_info.Value <= FriendLoad.iDailyGameFriendDeleteCount)
            {
              string str = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIEND_GAMEFRIEND_MAXDELETECOUNT_OVER), (object) ((int) Global_info.Value).ToString());
              DynamicUIManager.ShowMessageBox(str, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
              return;
            }
          }
          string str1 = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_DELETE), (object) this.userName);
          // The confirmation box routes Yes to GameFriend_delete. No goes to OnButtonCancel, which
          // only hides the loading icon.
          DynamicUIManager.ShowMessageBox(str1, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(this.GameFriend_delete), new OkButtonCallbackFun(this.OnButtonCancel), new int?(), (string) null, (string) null);
          break;
        }
        break;
      // The invite button and Button_InviteMessage share SendInvite, which acts only on tabs 0 and
      // 3.
      case "Button_KaKaoInvite":
        this.SendInvite();
        break;
      case "Button_GiftPlease":
        if (this.tab == 2)
        {
          this.SendGiftPlease();
          break;
        }
        break;
      case "Button_SendDagger":
        if (this.tab == 0 || this.tab == 2)
        {
          this.SendDaggerMsg();
          break;
        }
        break;
      case "Button_Agree":
        if (this.tab == 4)
        {
          GlobalData Global_info;
          GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_GameFriend_Count_Max, out Global_info);
          // Accepting is refused locally once the game-friend count has reached the table maximum,
          // so no request is sent and agreement stays unchanged.
          if (FriendLoad.getGameFriendCount() >= (int) Global_info.Value)
          {
            string str1 = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIEND_GAMEFRIEND_MAX);
            string str2 = string.Format(str1, (object) ((int) Global_info.Value).ToString());
            DynamicUIManager.ShowMessageBox(str2, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
            return;
          }
          // Agreement is recorded before sending because the shared reply handler reads it to
          // decide what the accepted entry becomes.
          this.agreement = true;
          if (GlobalVersionDefine.g_bIsNetwork)
          {
            string kPacketName = "Packet_FriendCall";
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("USERKEY", (JSONValue) RecvGlobalValue.g_iUserID);
            jsonObject.Add("FRIENDKEY", (JSONValue) this.userKey);
            jsonObject.Add("USERDB", (JSONValue) RecvGlobalValue.g_iUserDBID);
            jsonObject.Add("SESSION", (JSONValue) RecvGlobalValue.g_iSessionID);
            // Agree sends FLAG 1 and Disagree sends FLAG 2 with otherwise identical fields. Both
            // replies end in Recv_Packet_Packet_FriendCall.
            jsonObject.Add("FLAG", (JSONValue) 1);
            jsonObject.Add("FRIENDDB", (JSONValue) this.friendDB);
            string str = jsonObject.ToString();
            WebPacketModule.kInst.SendPacket(kPacketName, str, new RecvCallbackFun(this.Recv_Packet_Packet_FriendCall_InviteGameFriend_Ack), (RecvCallbackFun) null, true, true);
            break;
          }
          break;
        }
        break;
      case "Button_Disagree":
        if (this.tab == 4)
        {
          this.agreement = false;
          if (GlobalVersionDefine.g_bIsNetwork)
          {
            string kPacketName = "Packet_FriendCall";
            JSONObject jsonObject = new JSONObject();
            jsonObject.Add("USERKEY", (JSONValue) RecvGlobalValue.g_iUserID);
            jsonObject.Add("FRIENDKEY", (JSONValue) this.userKey);
            jsonObject.Add("USERDB", (JSONValue) RecvGlobalValue.g_iUserDBID);
            jsonObject.Add("SESSION", (JSONValue) RecvGlobalValue.g_iSessionID);
            jsonObject.Add("FLAG", (JSONValue) 2);
            jsonObject.Add("FRIENDDB", (JSONValue) this.friendDB);
            string str = jsonObject.ToString();
            WebPacketModule.kInst.SendPacket(kPacketName, str, new RecvCallbackFun(this.Recv_Packet_Packet_FriendCall_Delete_Req), (RecvCallbackFun) null, true, true);
            break;
          }
          break;
        }
        break;
      // Visit needs only FRIENDKEY and FRIENDDB. The reply carries the friend's items, npcs and
      // profile, which Recv_Packet_FriendVisitSelect turns into a viewed unit.
      case "Button_Visit":
        if (GlobalVersionDefine.g_bIsNetwork)
        {
          string kPacketName = "Packet_FriendVisitSelect";
          JSONObject jsonObject = new JSONObject();
          jsonObject.Add("FRIENDKEY", (JSONValue) this.userKey);
          jsonObject.Add("FRIENDDB", (JSONValue) this.friendDB);
          string str = jsonObject.ToString();
          WebPacketModule.kInst.SendPacket(kPacketName, str, new RecvCallbackFun(this.Recv_Packet_FriendVisitSelect), (RecvCallbackFun) null, true, true);
          break;
        }
        break;
      case "Button_VisitGuild":
        // No request is sent for a guild visit. The target is passed through the static
        // GuildVisitData, with MemberVisitBack as the close callback, before the Guild panel is
        // opened.
        GuildMainPanel.reservVisitData = new GuildVisitData()
        {
          guild_seq = this.GuildID,
          FromMainScene = true,
          VisitCloseNextFunc = new GuildVisitCloseFunc(Dialog_Friend.instance.MemberVisitBack)
        };
        Dialog_Friend.instance.MemberVisit();
        SceneMain.OpenPanel(PanelType.Guild);
        Dialog_Friend.isGuildVisit = true;
        break;
    }
  }

  /// <summary>
  /// Records KakaoID through FriendLoad.KakaoInviteAdd and then reports the invite with FLAG 5. The
  /// reply goes to Recv_Packet_Packet_FriendCall_KakaoInvite.
  /// </summary>
  private void Kakao_Invite_Complete()
  {
    FriendLoad.KakaoInviteAdd(this.KakaoID, false);
    string kPacketName = "Packet_FriendCall";
    JSONObject jsonObject = new JSONObject();
    jsonObject.Add("USERKEY", (JSONValue) RecvGlobalValue.g_iUserID);
    jsonObject.Add("FRIENDKEY", (JSONValue) this.userKey);
    jsonObject.Add("USERDB", (JSONValue) RecvGlobalValue.g_iUserDBID);
    jsonObject.Add("SESSION", (JSONValue) RecvGlobalValue.g_iSessionID);
    jsonObject.Add("FLAG", (JSONValue) 5);
    jsonObject.Add("FRIENDDB", (JSONValue) this.friendDB);
    string str = jsonObject.ToString();
    WebPacketModule.kInst.SendPacket(kPacketName, str, new RecvCallbackFun(this.Recv_Packet_Packet_FriendCall_KakaoInvite), (RecvCallbackFun) null, true, true);
  }

  /// <summary>
  /// Maps an error code string to a message. Codes 8, -451, -11, -17 and -16 then call
  /// Send_OK(true), which shows the block label; -31 and -14 call Send_OK(false), which disables
  /// the invite button. -500 and unknown codes show kakao_error_message as given, and the loading
  /// icon is hidden after every case.
  /// </summary>
  private void Kakao_Invite_fail(string error_code, string kakao_error_message)
  {
    string format = string.Empty;
    string linfeedMessage = string.Empty;
    switch (error_code)
    {
      case "8":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_8);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        this.Send_OK(true);
        break;
      case "10":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_10);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-9798":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M9798);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-500":
        linfeedMessage = kakao_error_message;
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-451":
        format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M451);
        linfeedMessage = string.Format(format, (object) this.userName);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        this.Send_OK(true);
        break;
      case "-400":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M400);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-200":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M200);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-100":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M100);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-32":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M32);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-31":
        format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M31);
        linfeedMessage = string.Format(format, (object) this.userName);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        this.Send_OK(false);
        break;
      // While bGameSendInvite is false, the code-specific message is shown. Otherwise the flag is
      // set again and the blocked-invite message is shown. Both branches end with Send_OK(true).
      case "-17":
        if (!this.bGameSendInvite)
        {
          format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M17);
          linfeedMessage = string.Format(format, (object) this.userName);
          DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
          this.Send_OK(true);
          break;
        }
        this.bGameSendInvite = true;
        format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAOTALK_MESSAGE_BLOCKED_INVITE);
        linfeedMessage = string.Format(format, (object) this.userName);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        this.Send_OK(true);
        break;
      case "-16":
        if (!this.bGameSendInvite)
        {
          format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M16);
          linfeedMessage = string.Format(format, (object) this.userName);
          DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
          this.Send_OK(true);
          break;
        }
        this.bGameSendInvite = true;
        format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAOTALK_MESSAGE_BLOCKED_INVITE);
        linfeedMessage = string.Format(format, (object) this.userName);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        this.Send_OK(true);
        break;
      case "-15":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M15);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-14":
        format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M14);
        linfeedMessage = string.Format(format, (object) this.userName);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        this.Send_OK(false);
        break;
      case "-13":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M13);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-12":
        linfeedMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M12);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      case "-11":
        format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M11);
        linfeedMessage = string.Format(format, (object) this.userName);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        this.Send_OK(true);
        break;
      case "-10":
        format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M10);
        linfeedMessage = string.Format(format, (object) this.userName);
        DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(linfeedMessage), eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
      default:
        DynamicUIManager.ShowMessageBox(kakao_error_message, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        break;
    }
    DataLoadingIcon.ShowLoadingIcon(false, -100);
  }

  /// <summary>
  /// FriendLoad.GameFriendDelete runs before the network check, so it happens even when no request
  /// follows. The FLAG 3 reply removes the row on tab 2.
  /// </summary>
  private void GameFriend_delete()
  {
    FriendLoad.GameFriendDelete();
    if (!GlobalVersionDefine.g_bIsNetwork)
      return;
    string kPacketName = "Packet_FriendCall";
    JSONObject jsonObject = new JSONObject();
    jsonObject.Add("USERKEY", (JSONValue) RecvGlobalValue.g_iUserID);
    jsonObject.Add("FRIENDKEY", (JSONValue) this.userKey);
    jsonObject.Add("USERDB", (JSONValue) RecvGlobalValue.g_iUserDBID);
    jsonObject.Add("SESSION", (JSONValue) RecvGlobalValue.g_iSessionID);
    jsonObject.Add("FLAG", (JSONValue) 3);
    jsonObject.Add("FRIENDDB", (JSONValue) this.friendDB);
    string str = jsonObject.ToString();
    WebPacketModule.kInst.SendPacket(kPacketName, str, new RecvCallbackFun(this.Recv_Packet_Packet_FriendCall_Delete_Ack), (RecvCallbackFun) null, true, true);
  }

  private void OnButtonCancel()
  {
    DataLoadingIcon.ShowLoadingIcon(false, -100);
  }

  /// <summary>
  /// Result 1 locks sending for a day, copies the lock into the other friend list, rebuilds the row
  /// and offers a message. Result 50 shows the not-yet message and calls Send_OK(false). -1 and
  /// -100 go to ExceptionCall, and unparseable JSON shows the unknown-error box. Any other result
  /// only hides the loading icon.
  /// </summary>
  private void Recv_Packet_Packet_FriendCall_FriendShipPoint(string packet)
  {
    Debug.Log((object) packet);
    JSONObject json = JSONObject.Parse(packet);
    // Cleared first, so a failed reply leaves no stale channel id for SendDaggerKaKaoMessage or
    // the GiftPlease prompts.
    this.KaKaoChannelId = string.Empty;
    if (json != null)
    {
      if (json.ContainsKey("result"))
      {
        double number = json.GetNumber("result");
        if (number == 1.0)
        {
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDSHIP_POINT_SEND);
          string str = string.Format(format, (object) this.userName);
          DateTime now = GlobalUtils.GetNowTime(false);
          // Example: a send at 18:00 locks until 18:00 the next day. The setItem call below then
          // gets about 24 hours from SendTime, which SetTimerString caps to 23.
          DateTime dateTime1 = now.AddDays(1.0);
          this.expireTime = dateTime1;
          if (this.friendList != null)
            this.friendList[this.userKey].expireTime = dateTime1;
          if (this.tab == 0)
          {
            // A tab 0 send is copied into the game-friend list and a tab 2 send into the other
            // list. The matching SetEmptyList entry is set to true, and added if it is missing.
            if (RecvGlobalValue.g_listGameFriendRecvFriends.ContainsKey(this.userKey))
            {
              RecvGlobalValue.g_listGameFriendRecvFriends[this.userKey].expireTime = dateTime1;
              if (Dialog_Friend.SetEmptyList.ContainsKey(FriendType.GameFriend))
                Dialog_Friend.SetEmptyList[FriendType.GameFriend] = true;
              else
                Dialog_Friend.SetEmptyList.Add(FriendType.GameFriend, true);
            }
          }
          else if (this.tab == 2 && RecvGlobalValue.g_listKakaoFriendRecvFriends.ContainsKey(this.userKey))
          {
            RecvGlobalValue.g_listKakaoFriendRecvFriends[this.userKey].expireTime = dateTime1;
            if (Dialog_Friend.SetEmptyList.ContainsKey(FriendType.SocialFriend))
              Dialog_Friend.SetEmptyList[FriendType.SocialFriend] = true;
            else
              Dialog_Friend.SetEmptyList.Add(FriendType.SocialFriend, true);
          }
          // Cleared so that the LoadImg started again by setItem gets past its imageLoadOk check.
          this.imageLoadOk = false;
          this.setItem();
          ActionManager.kInst.Play(eGameEventAction.Action_SendFriendShip, 0, 0, 0U, 0);
          string string1 = json.GetString("friend_channel_id");
          this.KaKaoChannelId = string1;
          ServiceManager.kInst.MarbleLog_TicketSend(string1);
          // Must follow the KaKaoChannelId assignment above, because SendDaggerKaKaoMessage
          // decides everything from that field.
          this.SendDaggerKaKaoMessage();
        }
        else if (number == -1.0)
          GameFramework.Instance.ExceptionCall();
        else if (number == -100.0)
          GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
        else if (number == 50.0)
        {
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDSHIP_POINT_SEND_NOTYET);
          this.message = string.Format(format, (object) this.userName);
          DynamicUIManager.ShowMessageBox(this.message, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
          this.Send_OK(false);
        }
      }
    }
    else
    {
      string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_UNKNOWN_ERROR);
      DynamicUIManager.ShowMessageBox(gameMessage, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
    }
    DataLoadingIcon.ShowLoadingIcon(false, -100);
  }

  /// <summary>
  /// Result 1 stores the invite counters from the reply, shows the invite-complete message, lights
  /// the mail icon and calls Send_OK(false). Result 50 parses expiredate and starts
  /// buttonActiveTimer for the remaining seconds; for example, an expiry 90 seconds ahead
  /// re-enables the buttons after 90 seconds.
  /// </summary>
  private void Recv_Packet_Packet_FriendCall_KakaoInvite(string packet)
  {
    Debug.Log((object) packet);
    JSONObject json = JSONObject.Parse(packet);
    if (json != null)
    {
      if (json.ContainsKey("result"))
      {
        double number = json.GetNumber("result");
        if (number == 1.0)
        {
          RecvGlobalValue.g_iKakaoInviteCount = (int) json.GetNumber("invite");
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_INVITE_COMPLETE);
          this.message = string.Format(format, (object) this.userName, (object) StringManager.GetUIString(eUIString.UISTRING_MAILITEM_3));
          DynamicUIManager.ShowMessageBox(this.message, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
          TopMenuPanel.ShowMailNewIcon(true);
          RecvGlobalValue.g_iDailyInviteCount = (int) json.GetNumber("invitedaily");
          TopMenuPanel.UpdateUI();
          ServiceManager.kInst.MarbleLog_InviteFriend(RecvGlobalValue.g_iDailyInviteCount, this.KakaoID);
          this.Send_OK(false);
        }
        else if (number == -1.0)
          GameFramework.Instance.ExceptionCall();
        else if (number == -100.0)
          GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
        else if (number == 50.0)
        {
          DateTime time = DateTime.Parse(json.GetString("expiredate"));
          TimeSpan timeSpan = time - GlobalUtils.GetNowTime(false);
          this.StartCoroutine(this.buttonActiveTimer((float) timeSpan.TotalSeconds));
          TopMenuPanel.UpdateUI();
          this.Send_OK(false);
        }
      }
    }
    else
    {
      string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_UNKNOWN_ERROR);
      DynamicUIManager.ShowMessageBox(gameMessage, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
    }
    DataLoadingIcon.ShowLoadingIcon(false, -100);
  }

  /// <summary>
  /// With isBlock true, the Label_Block text is shown and the invite button stays usable. With
  /// false, the button is disabled and the label hidden. The send button is disabled unless
  /// bGiftPleaseKaKaoMsgFail was set, and that flag is consumed here.
  /// </summary>
  private void Send_OK(bool isBlock = false)
  {
    if (this.Button_InviteMessage.activeInHierarchy)
    {
      if (isBlock)
      {
        this.BlockString.SetActive(true);
      }
      else
      {
        GameUtil.NGUI_Button_Enable(this.Button_InviteMessage.transform, false);
        this.BlockString.SetActive(false);
      }
    }
    if (this.Button_SendDagger.activeInHierarchy)
    {
      if (this.bGiftPleaseKaKaoMsgFail)
        this.bGiftPleaseKaKaoMsgFail = false;
      else
        GameUtil.NGUI_Button_Enable(this.Button_SendDagger.transform, false);
    }
    DataLoadingIcon.ShowLoadingIcon(false, -100);
  }

  /// <summary>
  /// Runs the shared handler first, which shows messages, edits the lists and hides the loading
  /// icon. Then, on result 1 with a friend_channel_id present, it logs the invite and plays the
  /// invite action.
  /// </summary>
  private void Recv_Packet_Packet_FriendCall_InviteGameFriend_Req(string packet)
  {
    JSONObject json = this.Recv_Packet_Packet_FriendCall(packet);
    if (json == null || !json.ContainsKey("result"))
      return;
    double number = json.GetNumber("result");
    if (number == 1.0)
    {
      if (json.GetString("friend_channel_id") == null)
        return;
      ServiceManager.kInst.MarbleLog_InviteFriend(RecvGlobalValue.g_iDailyInviteCount, this.KakaoID);
      ActionManager.kInst.Play(eGameEventAction.Action_FriendInvite, 0, 0, 0U, 0);
    }
    else
    {
      if (number != -100.0)
        return;
      GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
    }
  }

  /// <summary>
  /// This handler and the two below only run the shared handler and discard the parsed JSON it
  /// returns.
  /// </summary>
  private void Recv_Packet_Packet_FriendCall_InviteGameFriend_Ack(string packet)
  {
    this.Recv_Packet_Packet_FriendCall(packet);
  }

  private void Recv_Packet_Packet_FriendCall_Delete_Req(string packet)
  {
    this.Recv_Packet_Packet_FriendCall(packet);
  }

  private void Recv_Packet_Packet_FriendCall_Delete_Ack(string packet)
  {
    this.Recv_Packet_Packet_FriendCall(packet);
  }

  /// <summary>
  /// Shared reply for Packet_FriendCall. Result 1 is handled per tab, other results map to
  /// messages, and the parsed object is returned to callers. It is null when parsing fails, and in
  /// that case only the loading icon is hidden.
  /// </summary>
  private JSONObject Recv_Packet_Packet_FriendCall(string packet)
  {
    JSONObject jsonObject = JSONObject.Parse(packet);
    if (jsonObject != null && jsonObject.ContainsKey("result"))
    {
      double number = jsonObject.GetNumber("result");
      if (number == 1.0)
      {
        switch (this.tab)
        {
          case 0:
            string format1 = StringManager.GetGameMessage(eGameMessage.MESSAGE_RECOMMEND_INVITE_COMPLETE);
            string text1 = string.Format(format1, (object) this.userName);
            DynamicUIManager.ShowMessageBox(text1, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
            break;
          case 3:
            string format2 = StringManager.GetGameMessage(eGameMessage.MESSAGE_RECOMMEND_INVITE_COMPLETE);
            string text2 = string.Format(format2, (object) this.userName);
            DynamicUIManager.ShowMessageBox(text2, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
            // Unity's Destroy takes effect after the current frame, so the lines after it still
            // run on this row's fields.
            UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
            Dialog_Friend.instance.recommend_list.Remove(this.userKey);
            Dialog_Friend.instance.refresh_Item(this.tab);
            if (RecvGlobalValue.g_listRecvRecommendFriends.ContainsKey(this.userKey))
            {
              RecvGlobalValue.g_listRecvRecommendFriends.Remove(this.userKey);
              break;
            }
            break;
          case 2:
            string format3 = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_DELETE_COMPLETE);
            string text3 = string.Format(format3, (object) this.userName);
            DynamicUIManager.ShowMessageBox(text3, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
            this.friendList.Remove(this.userKey);
            UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
            Dialog_Friend.instance.refresh_Item(this.tab);
            break;
          case 4:
            if (this.agreement)
            {
              RecvFriendData g_listRecvAgreeWaitFriend = RecvGlobalValue.g_listRecvAgreeWaitFriends[this.userKey];
              // The indexer needs userKey to be in the agree-wait list. lastPartyTime is pushed
              // one hour further back than the cooltime value; for example, a cooltime of 12 sets
              // it 13 hours before now.
              g_listRecvAgreeWaitFriend.lastPartyTime = GlobalUtils.GetNowTime(false).AddHours(-(GameUtil.GetGlobalValue(GlobalContentsDefine.GLOBAL_FRIEND_PARTY_ENABLE_COOLTIME) + 1.0));
              // The entry is retyped as 2 and added to the game-friend list under its userid only
              // if that key is absent, so a repeated accept adds no duplicate.
              g_listRecvAgreeWaitFriend.friendtype = 2;
              if (!RecvGlobalValue.g_listGameFriendRecvFriends.ContainsKey(g_listRecvAgreeWaitFriend.userid))
                RecvGlobalValue.g_listGameFriendRecvFriends.Add(g_listRecvAgreeWaitFriend.userid, g_listRecvAgreeWaitFriend);
              Dialog_Friend.instance.newSprite_GameFriend.SetActive(true);
              string format4 = StringManager.GetGameMessage(eGameMessage.MESSAGE_WAIT_AGREE);
              string text4 = string.Format(format4, (object) this.userName);
              DynamicUIManager.ShowMessageBox(text4, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
            }
            else
            {
              string format4 = StringManager.GetGameMessage(eGameMessage.MESSAGE_WAIT_DISAGREE);
              string text4 = string.Format(format4, (object) this.userName);
              DynamicUIManager.ShowMessageBox(text4, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
            }
            UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
            // On tab 4, friendList is the agree-wait dictionary, so this removal is what the Count
            // check below sees. The new-icon sprite turns off once the list is empty.
            this.friendList.Remove(this.userKey);
            Dialog_Friend.instance.refresh_Item(this.tab);
            if (RecvGlobalValue.g_listRecvAgreeWaitFriends.Count <= 0)
            {
              Dialog_Friend.instance.newSprite_AgreeWait.SetActive(false);
              break;
            }
            break;
        }
      }
      else if (number == -1.0)
        GameFramework.Instance.ExceptionCall();
      else if (number == -100.0)
      {
        GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
      }
      else
      {
        if (number == 20.0)
        {
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_AGREEWAIT_MAX);
          this.message = string.Format(format, (object) this.userName);
          DynamicUIManager.ShowMessageBox(this.message, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        }
        else if (number == 30.0)
        {
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_BERORE_SEND);
          DynamicUIManager.ShowMessageBox(format, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
          // Result 30 shows the already-sent message and disables the button matching friendType:
          // the invite button for 0, Button_InviteMessage for 3.
          if (this.friendType == 0)
          {
            GameUtil.NGUI_Button_Enable(this.Button_KaKaoInvite.transform, false);
          }
          else if (this.friendType == 3)
          {
            GameUtil.NGUI_Button_Enable(this.Button_InviteMessage.transform, false);
          }
        }
        else if (number == 40.0)
        {
          // Result 40 also drops the entry from the recommend list for friendType 3 and reloads
          // the friend lists through FriendLoad.FriendLoadAll with 2.
          if (this.friendType == 0)
          {
            GameUtil.NGUI_Button_Enable(this.Button_KaKaoInvite.transform, false);
          }
          else if (this.friendType == 3)
          {
            GameUtil.NGUI_Button_Enable(this.Button_InviteMessage.transform, false);
            if (RecvGlobalValue.g_listRecvRecommendFriends.ContainsKey(this.userKey))
              RecvGlobalValue.g_listRecvRecommendFriends.Remove(this.userKey);
          }
          FriendLoad.FriendLoadAll(2, (FriendLoadFunc) null, string.Empty);
          DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GAMEFRIEND_ALREADY, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null);
        }
        else if (number == 60.0)
        {
          // Results 60 and 70 share one message text. 60 fills it with the local player's nickname
          // and 70 with this friend's userName.
          string format5 = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDSHIP_AGREEWAIT_ERROR_60);
          this.message = string.Format(format5, (object) RecvGlobalValue.g_strUserNickName);
          DynamicUIManager.ShowMessageBox(this.message, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        }
        else if (number == 70.0)
        {
          string format5 = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDSHIP_AGREEWAIT_ERROR_60);
          this.message = string.Format(format5, (object) this.userName);
          DynamicUIManager.ShowMessageBox(this.message, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        }
        else if (number == 80.0)
        {
          DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_FRIENDSHIP_AGREEWAIT_ERROR_80, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null);
        }
      }
    }
    DataLoadingIcon.ShowLoadingIcon(false, -100);
    return jsonObject;
  }

  /// <summary>
  /// The items and npcs dictionaries stay null when their keys are missing, and playerid defaults
  /// to 0. nickname and profile_url arrive Base64-encoded. The profile path is used only when
  /// iOptionOpen allows ProfileImg. MemberVisitBack is registered as viewNextFunc before the unit
  /// is loaded.
  /// </summary>
  private void Recv_Packet_FriendVisitSelect(string packet)
  {
    Debug.Log((object) packet);
    JSONObject jsonObject = JSONObject.Parse(packet);
    if (jsonObject != null)
    {
      Dictionary<long, RecvItemData> recvItemData = (Dictionary<long, RecvItemData>) null;
      if (jsonObject.ContainsKey("items"))
      {
        recvItemData = new Dictionary<long, RecvItemData>();
        JSONArray jsonArray = jsonObject.GetArray("items");
        RecvGlobalValue.SetRecvItemData(jsonArray, recvItemData);
      }
      Dictionary<long, RecvNpcData> recvNpcData = (Dictionary<long, RecvNpcData>) null;
      if (jsonObject.ContainsKey("npcs"))
      {
        recvNpcData = new Dictionary<long, RecvNpcData>();
        JSONArray jsonArray = jsonObject.GetArray("npcs");
        RecvGlobalValue.SetRecvNpcData(jsonArray, recvNpcData);
      }
      string oriString = (string) null;
      if (jsonObject.ContainsKey("nickname"))
        oriString = GlobalUtils.Base64Decoding(jsonObject.GetString("nickname"));
      double num = 0.0;
      if (jsonObject.ContainsKey("playerid"))
        num = jsonObject.GetNumber("playerid");
      string strPath = string.Empty;
      if (jsonObject.ContainsKey("profile_url") && LocalDataUtil.OpenOptionCheck(this.iOptionOpen, OpenOptionType.ProfileImg))
        strPath = GlobalUtils.Base64Decoding(jsonObject.GetString("profile_url"));
      Dialog_Friend.instance.MemberVisit();
      SceneMain.instance.viewNextFunc = new ViewModeNextFunc(Dialog_Friend.instance.MemberVisitBack);
      SceneMain.instance.LoadUnitFromRecvData(oriString, (int) num, recvItemData, recvNpcData, strPath);
    }
    DataLoadingIcon.ShowLoadingIcon(false, -100);
  }

  /// <summary>
  /// Result 1 stores send_pester_cnt, parses pester_expire_time into giftpleaseTime and into the
  /// game-friend entry (the indexer needs userKey to be present), disables the button and shows the
  /// countdown. It stores the channel id before SendGiftPleaseKaKaoMessage reads it. Result 200
  /// shows the daily cap from the table, or 50 when the table has no entry, formatted with N0.
  /// Results 300 and 400 have their own messages.
  /// </summary>
  private void Recv_Packet_FriendCall_GiftPlease(string packet)
  {
    Debug.Log((object) packet);
    JSONObject jsonObject = JSONObject.Parse(packet);
    if (jsonObject != null)
    {
      if (jsonObject.ContainsKey("result"))
      {
        double number = jsonObject.GetNumber("result");
        if (number == 1.0)
        {
          RecvGlobalValue.g_send_pester_cnt = (int) jsonObject.GetNumber("send_pester_cnt");
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_GIRFTPLEASE);
          string str = string.Format(format, (object) this.userName);
          string rhs = jsonObject.GetString("pester_expire_time");
          this.giftpleaseTime = DateTime.Parse(rhs);
          RecvGlobalValue.g_listGameFriendRecvFriends[this.userKey].GiftPleaseTime = this.giftpleaseTime;
          TimeSpan timeSpan = this.giftpleaseTime - GlobalUtils.GetNowTime(false);
          GameUtil.NGUI_Button_Enable(this.Button_GiftPlease.transform, false);
          this.GiftPlease_nextSendTime.gameObject.SetActive(true);
          this.GiftPlease_nextSendTime.text = this.SetTimerString(eUIString.UISTRING_FRIENDSHIP_POINTTIMER, timeSpan);
          string string1 = jsonObject.GetString("friend_channel_id");
          this.KaKaoChannelId = string1;
          this.SendGiftPleaseKaKaoMessage();
          ServiceManager.kInst.MarbleLog_Request(this.KaKaoChannelId);
        }
        else if (number == 200.0)
        {
          int num = 0;
          GlobalData Global_info;
          if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Pester_Request_Daily_SendCount_Max, out Global_info))
            num = (int) Global_info.Value;
          else
            num = 50;
          string str1 = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_GIRFTPLEASE_DAILY_MAXCOUNT_OVER), (object) num.ToString("N0"));
          string str2 = GameUtil.GetLineFeed(str1);
          DynamicUIManager.ShowMessageBox(str2, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        }
        else if (number == 300.0)
        {
          string str1 = string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_GIRFTPLEASE_FRIEND_LIST_MAX), (object) this.userName);
          string str2 = GameUtil.GetLineFeed(str1);
          DynamicUIManager.ShowMessageBox(str2, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        }
        else if (number == 400.0)
        {
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_GIRFTPLEASE_TIME_LIMIT);
          string str = string.Format(format, (object) this.userName);
          DynamicUIManager.ShowMessageBox(str, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
        }
        else if (number == -1.0)
          GameFramework.Instance.ExceptionCall();
        else if (number == -100.0)
          GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
      }
    }
    else
    {
      string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_UNKNOWN_ERROR);
      DynamicUIManager.ShowMessageBox(gameMessage, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
    }
    DataLoadingIcon.ShowLoadingIcon(false, -100);
  }

  /// <summary>
  /// After the wait, it re-enables only the invite and send buttons that are still active in the
  /// hierarchy. The wait is lost if the row is deactivated first, because that stops the coroutine.
  /// </summary>
  private IEnumerator buttonActiveTimer(float seconds)
  {
    yield return (object) new WaitForSeconds(seconds);
    if (this.Button_InviteMessage.activeInHierarchy)
      GameUtil.NGUI_Button_Enable(this.Button_InviteMessage.transform, true);
    if (this.Button_SendDagger.activeInHierarchy)
      GameUtil.NGUI_Button_Enable(this.Button_SendDagger.transform, true);
  }

  /// <summary>
  /// Tab 0 and tab 2 rows skip loading while clippingScrollItem reports they are off the panel. On
  /// tab 0, a failed download shows defaultTexture but leaves imageLoadOk false, so OnEnable tries
  /// again. On tab 2, a failure clears the picture and sets the class sprite. Tabs without a case
  /// show only the class sprite.
  /// </summary>
  private IEnumerator LoadImg(string url)
  {
    GameFramework.Instance.SDK_Warring("FriendListItem URL = " + url, true);
    if (this.imageLoadOk)
      yield break;
    switch (this.tab)
    {
      case 0:
        if ((UnityEngine.Object) this.clippingScrollItem != (UnityEngine.Object) null && !this.clippingScrollItem.IsClippingByPanel())
          yield break;
        if (url != string.Empty && (UnityEngine.Object) this.imageTexture == (UnityEngine.Object) null && !this.imageLoading)
        {
          this.imageLoading = true;
          WWW socialRequest = new WWW(url);
          yield return (object) socialRequest;
          if (socialRequest.error == null)
          {
            this.imageTexture = (Texture) socialRequest.texture;
            this.imageLoadOk = true;
          }
          else
          {
            Debug.Log((object) socialRequest.error);
            this.imageTexture = (Texture) this.defaultTexture;
          }
          this.imageLoading = false;
          this.userImg.mainTexture = this.imageTexture;
        }
        break;
      case 1:
        // On tab 1, defaultTexture is shown first so the row never sits empty during a download.
        // An empty URL keeps the default and marks the load finished.
        string imgURL = url;
        if (imgURL != string.Empty)
        {
          this.userImg.mainTexture = (Texture) this.defaultTexture;
          if ((UnityEngine.Object) this.parentActive != (UnityEngine.Object) null)
          {
            if (FriendItem_Active.dic_profile == null)
              FriendItem_Active.dic_profile = new Dictionary<int, Texture>();
            // The index is captured before the yield. After the download the cache is read by the
            // current ListID, so a row whose ListID changed meanwhile shows the texture cached for
            // its new index, or the default.
            int loadImageListID = this.ListID;
            if (FriendItem_Active.dic_profile.ContainsKey(loadImageListID))
            {
              this.imageTexture = FriendItem_Active.dic_profile[loadImageListID];
              this.imageLoadOk = true;
            }
            else
            {
              this.imageLoading = true;
              WWW profileRequest = new WWW(imgURL);
              yield return (object) profileRequest;
              if (profileRequest.error == null)
              {
                // Checked again after the yield because the static cache can be filled while this
                // row waits, and Dictionary.Add throws on a duplicate key. Failures are cached as
                // defaultTexture, so a failed URL is not requested again for that index.
                if (!FriendItem_Active.dic_profile.ContainsKey(loadImageListID))
                  FriendItem_Active.dic_profile.Add(loadImageListID, (Texture) profileRequest.texture);
              }
              else if (!FriendItem_Active.dic_profile.ContainsKey(loadImageListID))
                FriendItem_Active.dic_profile.Add(loadImageListID, (Texture) this.defaultTexture);
              if (FriendItem_Active.dic_profile.ContainsKey(this.ListID))
                this.imageTexture = FriendItem_Active.dic_profile[this.ListID];
              else
                this.imageTexture = (Texture) this.defaultTexture;
              this.imageLoadOk = true;
              this.imageLoading = false;
            }
            this.userImg.mainTexture = this.imageTexture;
          }
          else if ((UnityEngine.Object) this.imageTexture == (UnityEngine.Object) null && !this.imageLoading)
          {
            this.imageLoading = true;
            WWW recommendRequest = new WWW(imgURL);
            yield return (object) recommendRequest;
            if (recommendRequest.error == null)
            {
              this.imageTexture = (Texture) recommendRequest.texture;
              this.imageLoadOk = true;
            }
            else
            {
              this.imageTexture = (Texture) this.defaultTexture;
              this.imageLoadOk = true;
            }
            this.imageLoading = false;
            this.userImg.mainTexture = this.imageTexture;
          }
        }
        else
        {
          this.userImg.mainTexture = (Texture) this.defaultTexture;
          this.imageLoadOk = true;
        }
        break;
      case 2:
        if ((UnityEngine.Object) this.clippingScrollItem != (UnityEngine.Object) null && !this.clippingScrollItem.IsClippingByPanel())
          yield break;
        if (url != string.Empty)
        {
          if ((UnityEngine.Object) this.imageTexture == (UnityEngine.Object) null && !this.imageLoading)
          {
            this.imageLoading = true;
            WWW gameFriendRequest = new WWW(url);
            yield return (object) gameFriendRequest;
            if (gameFriendRequest.error == null)
            {
              this.imageTexture = (Texture) gameFriendRequest.texture;
              this.imageLoadOk = true;
            }
            else
            {
              this.imageTexture = (Texture) null;
              this.classImg.spriteName = this.class_sprite[this.userClass];
            }
            this.imageLoading = false;
            this.userImg.mainTexture = this.imageTexture;
          }
        }
        else
        {
          this.imageLoadOk = true;
          this.userImg.gameObject.SetActive(false);
          this.classImg.gameObject.SetActive(true);
          this.classImg.spriteName = this.class_sprite[this.userClass];
        }
        break;
      default:
        this.imageLoadOk = true;
        this.userImg.gameObject.SetActive(false);
        this.classImg.spriteName = this.class_sprite[this.userClass];
        break;
    }
  }

  /// <summary>
  /// bGameSendInvite is reset for every invite before the tab check. If the user is already a game
  /// friend, the button matching friendType is disabled, the entry leaves the recommend list, and a
  /// message replaces the request. Otherwise FLAG 0 is sent.
  /// </summary>
  private void SendInvite()
  {
    this.bGameSendInvite = false;
    if (this.tab != 3 && this.tab != 0)
      return;
    if (RecvGlobalValue.g_listGameFriendRecvFriends.ContainsKey(this.userKey))
    {
      if (this.friendType == 0)
      {
        GameUtil.NGUI_Button_Enable(this.Button_KaKaoInvite.transform, false);
      }
      else if (this.friendType == 3)
      {
        GameUtil.NGUI_Button_Enable(this.Button_InviteMessage.transform, false);
        if (RecvGlobalValue.g_listRecvRecommendFriends.ContainsKey(this.userKey))
          RecvGlobalValue.g_listRecvRecommendFriends.Remove(this.userKey);
      }
      DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GAMEFRIEND_ALREADY, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null);
      DataLoadingIcon.ShowLoadingIcon(false, -100);
      return;
    }
    if (!GlobalVersionDefine.g_bIsNetwork)
      return;
    string kPacketName = "Packet_FriendCall";
    JSONObject jsonObject = new JSONObject();
    jsonObject.Add("USERKEY", (JSONValue) RecvGlobalValue.g_iUserID);
    jsonObject.Add("FRIENDKEY", (JSONValue) this.userKey);
    jsonObject.Add("USERDB", (JSONValue) RecvGlobalValue.g_iUserDBID);
    jsonObject.Add("SESSION", (JSONValue) RecvGlobalValue.g_iSessionID);
    jsonObject.Add("FLAG", (JSONValue) 0);
    jsonObject.Add("FRIENDDB", (JSONValue) this.friendDB);
    string str = jsonObject.ToString();
    WebPacketModule.kInst.SendPacket(kPacketName, str, new RecvCallbackFun(this.Recv_Packet_Packet_FriendCall_InviteGameFriend_Req), (RecvCallbackFun) null, true, true);
  }

  private void SendKakaoInviteMessage()
  {
    if (!GlobalVersionDefine.g_bIsNetwork)
      return;
    string uiString = StringManager.GetUIString(eUIString.UISTRING_KAKAO_INVITE_MESSAGE);
    string kakaoId = this.KakaoID;
    GameFramework.Instance.SDK_Warring("SDK Delete SendKakaoInviteMessage() ServiceManager.kInst.InviteMessage() ", true);
  }

  private void NotSendKakaoInviteMessage()
  {
    DataLoadingIcon.ShowLoadingIcon(false, -100);
  }

  /// <summary>
  /// Whole hours are truncated and capped at 23. Examples: 5h40m shows 5, 26h shows 23, and 30
  /// minutes shows "1" followed by the UNDER string. Zero or negative time returns an empty string,
  /// which empties the label.
  /// </summary>
  private string SetTimerString(eUIString msgFormat, TimeSpan time)
  {
    string uiString = string.Empty;
    string format = string.Empty;
    if (time.TotalHours >= 1.0)
    {
      int num = (int) time.TotalHours;
      if (num >= 24)
        num = 23;
      uiString = StringManager.GetUIString(msgFormat);
      format = string.Format(uiString, (object) num);
    }
    else if (time.Ticks > 0L)
    {
      uiString = StringManager.GetUIString(msgFormat);
      format = string.Format(uiString, (object) "1") + StringManager.GetUIString(eUIString.UISTRING_UNDER);
    }
    return format;
  }

  /// <summary>
  /// The click sound plays even when no request is sent. FLAG 4 carries the local user's userId as
  /// KAKAOID only when kakaoNickname is non-empty, and an empty string otherwise.
  /// </summary>
  private void SendDaggerMsg()
  {
    SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
    if (!GlobalVersionDefine.g_bIsNetwork)
      return;
    string kPacketName = "Packet_FriendCall";
    JSONObject jsonObject = new JSONObject();
    jsonObject.Add("USERKEY", (JSONValue) RecvGlobalValue.g_iUserID);
    jsonObject.Add("FRIENDKEY", (JSONValue) this.userKey);
    jsonObject.Add("USERDB", (JSONValue) RecvGlobalValue.g_iUserDBID);
    jsonObject.Add("SESSION", (JSONValue) RecvGlobalValue.g_iSessionID);
    jsonObject.Add("FLAG", (JSONValue) 4);
    if (this.kakaoNickname.Length > 0)
      jsonObject.Add("KAKAOID", (JSONValue) RecvGlobalValue.g_kKakaoLocalData.userId);
    else
      jsonObject.Add("KAKAOID", (JSONValue) string.Empty);
    jsonObject.Add("FRIENDDB", (JSONValue) this.friendDB);
    string str = jsonObject.ToString();
    WebPacketModule.kInst.SendPacket(kPacketName, str, new RecvCallbackFun(this.Recv_Packet_Packet_FriendCall_FriendShipPoint), (RecvCallbackFun) null, true, true);
  }

  /// <summary>
  /// The daily GiftPlease limit comes from the global table, or 50 when the table has no entry.
  /// Example: with 50 already sent this session count, the over-limit message shows and no FLAG 6
  /// request is made.
  /// </summary>
  private void SendGiftPlease()
  {
    if (this.tab != 2)
      return;
    GlobalData data;
    int num;
    if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Pester_Request_Daily_SendCount_Max, out data))
    {
      num = (int) data.Value;
    }
    else
    {
      num = 50;
    }
    if (RecvGlobalValue.g_send_pester_cnt >= num)
    {
      string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_GIFTPLEASE_SEND_OVER);
      DynamicUIManager.ShowMessageBox(gameMessage, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
      DataLoadingIcon.ShowLoadingIcon(false, -100);
    }
    else
    {
      if (!GlobalVersionDefine.g_bIsNetwork)
        return;
      string kPacketName = "Packet_FriendCall";
      JSONObject jsonObject = new JSONObject();
      jsonObject.Add("USERKEY", (JSONValue) RecvGlobalValue.g_iUserID);
      jsonObject.Add("FRIENDKEY", (JSONValue) this.userKey);
      jsonObject.Add("USERDB", (JSONValue) RecvGlobalValue.g_iUserDBID);
      jsonObject.Add("SESSION", (JSONValue) RecvGlobalValue.g_iSessionID);
      jsonObject.Add("FLAG", (JSONValue) 6);
      jsonObject.Add("FRIENDDB", (JSONValue) this.friendDB);
      string str = jsonObject.ToString();
      WebPacketModule.kInst.SendPacket(kPacketName, str, new RecvCallbackFun(this.Recv_Packet_FriendCall_GiftPlease), (RecvCallbackFun) null, true, true);
    }
  }

  /// <summary>
  /// Hides any balloon left by the two-button prompt before showing the GiftPlease confirmation
  /// box.
  /// </summary>
  private void GiftSucces()
  {
    DynamicBallonMsg.HideBallonBox();
    string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_GAMEFRIEND_GIRFTPLEASE);
    string str = string.Format(format, (object) this.userName);
    DynamicUIManager.ShowMessageBox(str, eMessageBox.MSG_TYPE_OK, (OkButtonCallbackFun) null, (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
  }

  /// <summary>
  /// Reads iOpenOption from the entry for userKey in the other friend list; a missing key throws.
  /// When the KakaoMessage option is open and a channel id exists, bGiftPleaseKaKaoMsgFail is set
  /// before GiftSucces. When the option is closed, a blocked message is shown and its OK runs
  /// GiftSucces.
  /// </summary>
  private void SendGiftPleaseWithKaKao()
  {
    if (LocalDataUtil.OpenOptionCheck(RecvGlobalValue.g_listKakaoFriendRecvFriends[this.userKey].iOpenOption, OpenOptionType.KakaoMessage))
    {
      if (this.KaKaoChannelId.Length > 0)
      {
        this.bGiftPleaseKaKaoMsgFail = true;
        GameFramework.Instance.SDK_Warring("SDK Delete FriendListItem SendGiftPleaseWithKaKao() ServiceManager.kInst.InviteMessage() ", true);
      }
      this.GiftSucces();
    }
    else
    {
      string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAOTALK_MESSAGE_BLOCKED);
      string str = string.Format(format, (object) this.userName);
      DynamicUIManager.ShowMessageBox(str, eMessageBox.MSG_TYPE_OK, new OkButtonCallbackFun(this.GiftSucces), (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
    }
  }

  /// <summary>
  /// Without a channel id or a matching KakaoFriends entry, GiftSucces runs directly. A found
  /// friend whose userKey is missing from the other list gets DiggerSucces. A listed friend with a
  /// nickname gets a Yes/No balloon (No runs GiftSucces, Yes runs SendGiftPleaseWithKaKao), and an
  /// empty nickname shows nothing.
  /// </summary>
  private void SendGiftPleaseKaKaoMessage()
  {
    if (this.KaKaoChannelId.Length > 0)
    {
      KakaoFriends.Friend friend = KakaoFriends.Instance.FindFriend(this.KaKaoChannelId);
      if (friend != null)
      {
        if (!RecvGlobalValue.g_listKakaoFriendRecvFriends.ContainsKey(this.userKey))
        {
          this.DiggerSucces();
        }
        else
        {
          if (friend.nickname == null || friend.nickname.Length <= 0)
            return;
          string uiString = StringManager.GetUIString(eUIString.UISTRING_NO);
          string confirmButtonText = StringManager.GetUIString(eUIString.UISTRING_YES);
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_SENDDAGGERGIFTMSG);
          string linfeedMessage = GameUtil.GetLineFeed(string.Format(format, (object) friend.nickname));
          DynamicBallonMsg.ShowBallonBoxTwoBtn(linfeedMessage, uiString, confirmButtonText, new ButtonCallbackFun(this.GiftSucces), new ButtonCallbackFun(this.SendGiftPleaseWithKaKao));
        }
      }
      else
        this.GiftSucces();
    }
    else
      this.GiftSucces();
  }

  /// <summary>
  /// Like SendGiftPleaseWithKaKao but ends in DiggerSucces. It reads iOpenOption the same way and
  /// needs userKey to be present in that list.
  /// </summary>
  private void SendDaggerWithKaKao()
  {
    if (LocalDataUtil.OpenOptionCheck(RecvGlobalValue.g_listKakaoFriendRecvFriends[this.userKey].iOpenOption, OpenOptionType.KakaoMessage))
    {
      if (this.KaKaoChannelId.Length > 0)
        GameFramework.Instance.SDK_Warring("SDK Delete FriendListItem SendDaggerWithKaKao() ServiceManager.kInst.InviteMessage() ", true);
      this.DiggerSucces();
    }
    else
    {
      string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAOTALK_MESSAGE_BLOCKED);
      string str = string.Format(format, (object) this.userName);
      DynamicUIManager.ShowMessageBox(str, eMessageBox.MSG_TYPE_OK, new OkButtonCallbackFun(this.DiggerSucces), (OkButtonCallbackFun) null, new int?(), (string) null, (string) null);
    }
  }

  /// <summary>
  /// Same decision path as SendGiftPleaseKaKaoMessage, driven by the channel id stored from the
  /// friendship-point reply. Every outcome other than the balloon's Yes ends in DiggerSucces, and
  /// an empty nickname shows nothing.
  /// </summary>
  private void SendDaggerKaKaoMessage()
  {
    if (this.KaKaoChannelId.Length > 0)
    {
      KakaoFriends.Friend friend = KakaoFriends.Instance.FindFriend(this.KaKaoChannelId);
      if (friend != null)
      {
        if (!RecvGlobalValue.g_listKakaoFriendRecvFriends.ContainsKey(this.userKey))
        {
          this.DiggerSucces();
        }
        else
        {
          if (friend.nickname == null || friend.nickname.Length <= 0)
            return;
          string uiString = StringManager.GetUIString(eUIString.UISTRING_NO);
          string confirmButtonText = StringManager.GetUIString(eUIString.UISTRING_YES);
          string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_SENDDAGGERMSG);
          string linfeedMessage = GameUtil.GetLineFeed(string.Format(format, (object) friend.nickname));
          DynamicBallonMsg.ShowBallonBoxTwoBtn(linfeedMessage, uiString, confirmButtonText, new ButtonCallbackFun(this.DiggerSucces), new ButtonCallbackFun(this.SendDaggerWithKaKao));
        }
      }
      else
        this.DiggerSucces();
    }
    else
      this.DiggerSucces();
  }

  /// <summary>
  /// Hides the balloon and shows the sent message as a top-of-screen notice rather than a message
  /// box.
  /// </summary>
  private void DiggerSucces()
  {
    DynamicBallonMsg.HideBallonBox();
    string format = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDSHIP_POINT_SEND);
    string str = string.Format(format, (object) this.userName);
    GameUtil.MessageTopView(str);
  }

  /// <summary>
  /// Captions are found by recursive paths under this row, so renaming any of these children in the
  /// prefab leaves that caption unset.
  /// </summary>
  private void SetLabelString()
  {
    UILabel childRecursival1 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_Group_Agree/Button_Agree/Label");
    GameUtil.SetLabelText(childRecursival1, StringManager.GetUIString(eUIString.UISTRING_AGREE));
    UILabel childRecursival2 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_Group_Agree/Button_Disagree/Label");
    GameUtil.SetLabelText(childRecursival2, StringManager.GetUIString(eUIString.UISTRING_DISAGREE));
    UILabel childRecursival3 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_VisitGuild/Label");
    GameUtil.SetLabelText(childRecursival3, StringManager.GetUIString(eUIString.UISTRING_GUILD_VISIT));
    UILabel childRecursival4 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_FriendDelete/Label");
    GameUtil.SetLabelText(childRecursival4, StringManager.GetUIString(eUIString.UISTRING_REMOVE));
    UILabel childRecursival5 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_Visit/Label");
    GameUtil.SetLabelText(childRecursival5, StringManager.GetUIString(eUIString.UISTRING_VISIT));
    UILabel childRecursival6 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_GiftPlease/Label");
    GameUtil.SetLabelText(childRecursival6, StringManager.GetUIString(eUIString.UISTRING_PESTER));
    UILabel childRecursival7 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_InviteMessage/Label");
    GameUtil.SetLabelText(childRecursival7, StringManager.GetUIString(eUIString.UISTRING_FRIEND_REQUEST));
    UILabel childRecursival8 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_KaKaoInvite/Label");
    GameUtil.SetLabelText(childRecursival8, StringManager.GetUIString(eUIString.UISTRING_INVITE));
  }
}
