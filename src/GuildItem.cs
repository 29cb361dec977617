/*
 * Renders one row of the guild screens in one of three layouts (a guild member, a hall-of-fame
 * ranking entry, or a recommended or searched guild) and handles that row's button clicks. Awake
 * caches the child objects and sets the fixed label texts, so it has to run before SetItem.
 * SetItem stores the guild and member records that the click handlers read later. Most actions
 * send a web packet or call a GuildMainPanel update, then chain callbacks that reload guild data,
 * reload the member list and switch tabs. The join and visit requests set the global
 * RecvGlobalValue.g_bPacketLoad flag while they wait, and their receive handlers clear it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GuildItem : MonoBehaviour
{
    /// <summary>
    /// Set from the "friend_channel_id" field after a successful friendship send, and reset to
    /// empty at the start of every friend-call response. When it is empty, the messenger steps skip
    /// the friend lookup and go straight to the success notice.
    /// </summary>
    private string KaKaoChannelId = string.Empty;

    /// <summary>
    /// Guild record from the last SetItem. The join, invite, visit and ranking code reads it.
    /// Member rows may leave it null, because the friend-call response re-renders with a null
    /// guild.
    /// </summary>
    private RecvGuildData GuildData;
    /// <summary>
    /// Member record from the last SetItem. After a successful friendship send,
    /// Recv_Packet_FriendCall replaces it with the matching entry from the global member list.
    /// </summary>
    private RecvGuildMemberData MemberData;

    /// <summary>
    /// The three layout roots. SetItem hides all three and then shows the one that fits the
    /// requested item kind.
    /// </summary>
    private GameObject Group_Member;
    private GameObject Group_Ranking;
    private GameObject Group_Guild;
    
    /// <summary>
    /// Container for the send and visit buttons used in the regular member view. AdminMode hides
    /// it.
    /// </summary>
    private Transform   Member_GuildShip;
    private Transform   Member_SendFriendShipPoint;
    private Transform   Member_MemberVisit;
    /// <summary>
    /// Accept and reject pair for a pending join request. AdminMode shows it only for members who
    /// have not joined.
    /// </summary>
    private GameObject  Member_Button_Agreement;
    private GameObject  Member_Admin;
    private GameObject  Member_SignUpRequest;
    /// <summary>
    /// Online indicator. SetIsLogin sets its value to on or off.
    /// </summary>
    private UIToggle    Member_Login;
    private UISprite    Member_Troop_Sprite;
    private UISprite    Member_Troop_Property_Sprite;
    /// <summary>
    /// Shows how long ago the member last logged in. SetItemMember clears it first, so a reused row
    /// never keeps older text.
    /// </summary>
    private UILabel     m_labelLastLoginTime;

    /// <summary>
    /// Controls of the ranking layout. SetItemRanking shows or hides them based on the viewer's own
    /// guild state.
    /// </summary>
    private Transform Ranking_Button_GuildVisit;
    private UILabel   UILabel_Ranking_Button_Join;
    private GameObject Ranking_Button_Join;

    /// <summary>
    /// Controls of the recommend and search layout. SetItemGuild picks among them by the current
    /// tab and the viewer's join flag.
    /// </summary>
    private UILabel    UILabel_Guild_Button_Join;
    private GameObject Guild_Button_Join;
    private GameObject Guild_Button_Agreement;
    private GameObject Guild_Button_Cancel;
    private GameObject Guild_Button_GuildVisit;

    
    /// <summary>
    /// The layout group filled most recently. LoadImg looks up the profile image and class icon
    /// under it.
    /// </summary>
    private GameObject currObject;

    /// <summary>
    /// Written by SendTime: the time left until the member's MemberExpireTime, or a zero span once
    /// that time has passed.
    /// </summary>
    private System.TimeSpan CompareTime;

    /// <summary>
    /// Name and level group for joined members, and a second group for members who are waiting for
    /// approval. The join flag decides which one is shown.
    /// </summary>
    private Transform Group_MemberName;
    private Transform Group_WaitMemberName;

    /// <summary>
    /// Badges for the guild master and the sub-master, found recursively under the member group.
    /// </summary>
    private Transform Master;
    private Transform MasterSub;


    /// <summary>
    /// Caches every child the row needs. The prefab must contain each named child; if FindChild
    /// returns null, the .gameObject access here throws.
    /// </summary>
    void Awake()
    {
       Group_Member  = transform.FindChild("Group_Member").gameObject;
       Group_Ranking = transform.FindChild("Group_Ranking").gameObject;
       Group_Guild   = transform.FindChild("Group_Guild").gameObject;

       // 멤버 리스트 텝 UI
       {
            // The send button (Button_SendDagger) and the visit button both live inside
            // Group_GuildShip, so MemberMode and AdminMode toggle them as one unit.
            Member_GuildShip = Group_Member.transform.FindChild("Group_GuildShip");
            Member_SendFriendShipPoint = Member_GuildShip.FindChild("Button_SendDagger");
            Member_MemberVisit = Member_GuildShip.FindChild("Button_Visit");
            Member_Button_Agreement   = Group_Member.transform.FindChild("Button_Agreement").gameObject;
            Member_Admin              = Group_Member.transform.FindChild("Button_Admin").gameObject;
            Member_SignUpRequest      = Group_Member.transform.FindChild("SignUpRequest").gameObject;
            Member_Login              = Group_Member.transform.FindChild("Toggle_IsLogin").GetComponent<UIToggle>();
            Member_Troop_Sprite       = Group_Member.transform.FindChild("Sprite_TroopImage").GetComponent<UISprite>();
            Member_Troop_Property_Sprite = Member_Troop_Sprite.transform.FindChild("Sprite_TroopPropertyImage").GetComponent<UISprite>();
            // The recursive lookup also finds the last-login label when it is nested below the
            // direct children.
            m_labelLastLoginTime      = GameUtil.FindChildRecursiveType< UILabel >( Group_Member.transform, "Label_LastLogin" ); 
        }

       // 길드 명예의 전당 텝 UI
       {
            Ranking_Button_GuildVisit   = Group_Ranking.transform.FindChild("Button_GuildVisit");
            UILabel_Ranking_Button_Join = GameUtil.FindChildRecursiveType< UILabel >( Group_Ranking.transform, "Button_Join/Label" ); 
            Ranking_Button_Join         = Group_Ranking.transform.FindChild("Button_Join").gameObject;
        }

       // 추천 & 찾기 텝 UI
       {
            UILabel_Guild_Button_Join   = GameUtil.FindChildRecursiveType< UILabel >( Group_Guild.transform, "Button_Join/Label" );
            Guild_Button_Join           = Group_Guild.transform.FindChild("Button_Join").gameObject;
            Guild_Button_Agreement      = Group_Guild.transform.FindChild("Button_Agreement").gameObject;
            Guild_Button_Cancel         = Group_Guild.transform.FindChild("Button_JoinCancel").gameObject;
            Guild_Button_GuildVisit     = Group_Guild.transform.FindChild("Button_GuildVisit").gameObject;
        }

        Group_MemberName = Group_Member.transform.FindChild("Group_MemberName");
        Group_WaitMemberName = Group_Member.transform.FindChild("Group_WaitMemberName");

        Master = GameUtil.FindChildRecursiveType<Transform>(Group_Member.transform, "Master");
        MasterSub = GameUtil.FindChildRecursiveType<Transform>(Group_Member.transform, "MasterSUB");

        // Each of the ranking and guild layouts has two member-count labels: one for viewers who
        // belong to a guild and one for viewers who do not.
        Ranking_MemberCount        = GameUtil.FindChildRecursiveType<UILabel>(Group_Ranking.transform, "Label_MemberCount");
        Ranking_MemberCountNoGuild = GameUtil.FindChildRecursiveType<UILabel>(Group_Ranking.transform, "Label_MemberCount_NoGuild");
        Guild_MemberCount          = GameUtil.FindChildRecursiveType<UILabel>(Group_Guild.transform, "Label_MemberCount");
        Guild_MemberCountNoGuild   = GameUtil.FindChildRecursiveType<UILabel>(Group_Guild.transform, "Label_MemberCount_NoGuild");

        // Fills time_name. GetLastLoginTimeString reads it by index 0–2, so this must run before
        // any member row is set.
        SetLabelString();
    }

    /// <summary>
    /// Entry point for every layout. Both records are stored as they are; each layout reads only
    /// the one it needs.
    /// </summary>
    public void SetItem( GuildListItem item, RecvGuildData guild_data, RecvGuildMemberData member_data )
    {
        GuildData  = guild_data;
        MemberData = member_data;
        
        // Hides all three groups first, so a row reused for a different kind never shows two
        // layouts. An item value outside the three cases leaves the row empty.
        GameUtil.SetActive(Group_Member, false);
        GameUtil.SetActive(Group_Ranking, false);
        GameUtil.SetActive(Group_Guild, false);

        switch (item)
        {
            case GuildListItem.Member:
                SetItemMember(member_data);
                break;
            case GuildListItem.Ranking:
                SetItemRanking(guild_data);
                break;
            case GuildListItem.Guild:
                SetItemGuild(guild_data);
                break;
        }
    }
    
    /// <summary>
    /// Branches first on the member's join flag, then on admin or user view. After that it fills
    /// name, level, troop icons and the profile image, in the same way for both states.
    /// </summary>
    private void SetItemMember( RecvGuildMemberData member_data )
    {
        GameUtil.SetActive(Group_Member, true);
        // Hidden by default. It is shown again only through AdminMode, for a pending member.
        GameUtil.SetActive(Member_Button_Agreement, false);
        
        // The send button exists only while the global friendship switch is on. Later calls change
        // only its enabled state.
        GameUtil.SetActive(Member_SendFriendShipPoint.gameObject, RecvGlobalValue.g_bFriendShip);

        string lastLoginTime  = string.Empty;
        // Seconds since the member's last login, measured from GlobalUtils.GetNowTime(false).
        double m_beforeSecond = 0f;
        // Starts empty. For the viewer's own row it stays empty, because only other members get a
        // time string.
        GameUtil.SetLabelText(m_labelLastLoginTime, lastLoginTime);
        
        if (MemberData.MemberJoinFlag == (int)eGuildMemberJoinFlag.Join)  // 유저가 참여중인 상태일때
        {
            // Admin view requires the AdminOption panel to be active in the hierarchy and no
            // PVPInfoPanel instance. Otherwise the regular member view is used.
            if (GuildMainPanel.instance.AdminOption.gameObject.activeInHierarchy && PVPInfoPanel.m_kInst == null)   // 운영진 모드 일때
            {
                // For a joined member this hides the send and visit buttons and shows the admin
                // button. Its enabled state is set just below.
                AdminMode();

                // The kick button is enabled only for members whose grade value is greater than
                // the viewer's. This compares raw grade numbers, so the order of GuildGridType
                // matters.
                if (RecvGlobalValue.g_lMyGuildMemberData.MemberGrade < MemberData.MemberGrade)
                {
                    // 운영진 모드 - 추방 버튼
                    GameUtil.NGUI_Button_Enable(Member_Admin.transform, true, true);
                }
                else
                {
                    // 운영진 모드 - 추방 버튼 비활성화
                    GameUtil.NGUI_Button_Enable(Member_Admin.transform, false, true);
                }

                // 운영진 모드 - 불빛 on/off 처리
                if (MemberData.MemberSeq != RecvGlobalValue.g_iUserID)
                {
                    // For example, a login 1800 seconds ago turns the indicator on, since that is
                    // under 3600. A login 5400 seconds ago turns it off and produces a label such
                    // as "1 hour 30 minutes".
                    m_beforeSecond = (GlobalUtils.GetNowTime(false) - member_data.MemberLastLoginDate).TotalSeconds;
                    SetIsLogin(m_beforeSecond < 3600f);
                    lastLoginTime = GetLastLoginTimeString(m_beforeSecond);
                }
                else
                {
                    // The viewer's own row always counts as online and gets no time text.
                    SetIsLogin(true);
                }
                GameUtil.SetLabelText(m_labelLastLoginTime, lastLoginTime);
            }
            else                                                                                               // 유저 모드 일때
            {
                // MemberMode shows this same group again and then sets which of its buttons are
                // enabled.
                GameUtil.SetActive(Member_GuildShip.gameObject, true);

                MemberMode();

                // While the viewer is visiting another guild, the send button is disabled and its
                // timer is hidden, whatever the cooldown.
                if(GuildMainPanel.instance.IsVisitGuild)
                {
                    GameUtil.NGUI_Button_Enable(Member_SendFriendShipPoint, false, true);
                    GameUtil.SetActive(Member_SendFriendShipPoint.FindChild("Label_Timer").gameObject, false);
                }
                else
                {
                    // SendTime returns true while the cooldown is still running, and it also
                    // updates CompareTime, which is read below.
                    bool active_send_time = SendTime();
                    
                    // Worked example: if the expiry is 5 h 30 min away, CompareTime.Hours is 5, so
                    // the timer reads the format with 5. If it is 40 min away, Hours is 0, so the
                    // text uses "1" plus the "under" suffix.
                    if (active_send_time)
                    {
                        GameUtil.SetActive(Member_SendFriendShipPoint.FindChild("Label_Timer").gameObject, true);

                        string str;
                        // Hours is the hours component of the TimeSpan (0–23), not the total
                        // number of hours.
                        if( CompareTime.Hours >= 1 )
                        {
                            str = StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_POINTTIMER);
                            str = string.Format(str, CompareTime.Hours);
                        }
                        else  
                        {
                            str = StringManager.GetUIString(eUIString.UISTRING_FRIENDSHIP_POINTTIMER);
                            str = string.Format(str, "1") + StringManager.GetUIString(eUIString.UISTRING_UNDER);
                        }

                        // The button stays disabled while the timer shows. When there is no
                        // cooldown, it keeps the enabled state MemberMode gave it.
                        GameUtil.NGUI_Button_Enable(Member_SendFriendShipPoint, false, true);
                        GameUtil.SetLabelText( GameUtil.FindChildRecursiveType< UILabel >( Member_SendFriendShipPoint, "Label_Timer" ), str );
                    }
                    else
                    {
                        GameUtil.SetActive(Member_SendFriendShipPoint.FindChild("Label_Timer").gameObject, false);
                    }
                }

                // Same online and last-login logic as the admin branch.
                if (MemberData.MemberSeq != RecvGlobalValue.g_iUserID)
                {
                    m_beforeSecond = (GlobalUtils.GetNowTime(false) - member_data.MemberLastLoginDate).TotalSeconds;
                    SetIsLogin(m_beforeSecond < 3600f);
                    lastLoginTime = GetLastLoginTimeString(m_beforeSecond);
                }
                else
                {
                    SetIsLogin(true);
                }
                GameUtil.SetLabelText(m_labelLastLoginTime, lastLoginTime);
            }

            // 멤버 그레이드
            if( member_data.MemberGrade == (int)GuildGridType.Master )
            {
                // Badge follows the grade: master shows Master, sub-master shows MasterSub, and
                // any other grade shows neither.
                GameUtil.SetActive(Master, true);
                GameUtil.SetActive(MasterSub, false);
            }
            else if( member_data.MemberGrade == (int)GuildGridType.SubMaster )
            {
                GameUtil.SetActive(Master, false);
                GameUtil.SetActive(MasterSub, true);
            }
            else 
            {
                GameUtil.SetActive(Master, false);
                GameUtil.SetActive(MasterSub, false);
            }

            // The "awaiting approval" tag applies only to members who have not joined, so it is
            // cleared here.
            GameUtil.SetActive(Member_SignUpRequest, false);
        }
        else
        {                                                                                                      // 유저의 가입요청을 운영진에게 미승인된 상태일때
            // Member who has not joined yet. The label is updated only for other users; for the
            // viewer it stays empty.
            if (MemberData.MemberSeq != RecvGlobalValue.g_iUserID)
            {
                m_beforeSecond = (GlobalUtils.GetNowTime(false) - member_data.MemberLastLoginDate).TotalSeconds;
                SetIsLogin(m_beforeSecond < 3600f);
                lastLoginTime = GetLastLoginTimeString(m_beforeSecond);
                GameUtil.SetLabelText(m_labelLastLoginTime, lastLoginTime);
            }
            else
            {
                SetIsLogin(true);
            }

            // Runs in both admin and user view, so a pending row always gets the accept and reject
            // buttons and the waiting tag.
            AdminMode();
        }


        // The level text is formatted once and goes into whichever name group is active.
        string levelString = GameUtil.GetLevelString((int)member_data.MemberLevel);

        // Joined members use Group_MemberName and pending members use Group_WaitMemberName.
        // Exactly one of the two stays active.
        if ( member_data.MemberJoinFlag == (int)eGuildMemberJoinFlag.Join ) // join 된 멤버
        {
            GameUtil.SetActive(Group_MemberName, true);
            GameUtil.SetActive(Group_WaitMemberName, false);

            GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(Group_MemberName, "Label_Level"), levelString);
            GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(Group_MemberName, "Label_Name"), member_data.MemberNickName);
        }
        else // 가입 요청중인 멤버
        {
            GameUtil.SetActive(Group_MemberName, false);
            GameUtil.SetActive(Group_WaitMemberName, true);

            GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(Group_WaitMemberName, "Label_Level"), levelString);
            GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(Group_WaitMemberName, "Label_Name"), member_data.MemberNickName);
        }

        // Both sprite names default to empty. If the table lookup fails or no unique data is
        // found, the troop sprite stays active but gets empty names.
        string troopSprite = string.Empty;
        string propertySprite = string.Empty; 
        // A delegate NPC id of zero or less means the member has no troop to show, so the troop
        // sprite is hidden.
        if ( member_data.MemberDelegateNpcTableID > 0 )
        {
            GameUtil.SetActive(Member_Troop_Sprite.gameObject, true);

            NPCData troopNPCData = null;
            // Looks up the NPC by table id and then its unique data. Both lookups must succeed
            // before the sprite names are taken.
            if (GameFramework.Instance._NPCTable.GetDataFromTableID(member_data.MemberDelegateNpcTableID, out troopNPCData))
            {
                NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(troopNPCData.iUnique);
            
                if ( npcUniqueData != null )
                {
                    // The first prefab name of the NPC is used as the troop sprite name. The
                    // property icon comes from the NPC's property type.
                    troopSprite    = troopNPCData.GetPrefabs(0);
                    propertySprite = TypeUtil.GetPropertySpriteSmall(npcUniqueData.ePropertyType);
                }
            }
        }
        else
        {
            GameUtil.SetActive(Member_Troop_Sprite.gameObject, false);
        }

        GameUtil.SetUISprite(Member_Troop_Sprite, troopSprite);
        GameUtil.SetUISprite(Member_Troop_Property_Sprite, propertySprite);

        // Set before the coroutine starts, so LoadImg finds the profile children under the member
        // group.
        currObject = Group_Member;

        // Starts the profile image download. The class number gives the fallback icon when the
        // image is missing or fails.
        StartCoroutine(LoadImg(member_data.MemberProfileImg, member_data.MemberClass));
    }
    /// <summary>
    /// Resets the count labels, join button and visit button, then enables them according to the
    /// viewer's own guild membership.
    /// </summary>
    private void SetItemRanking( RecvGuildData guild_data )
    {
        GameUtil.SetActive(Ranking_MemberCount.gameObject, false);
        GameUtil.SetActive(Ranking_MemberCountNoGuild.gameObject, false);
        GameUtil.SetActive(Ranking_Button_Join, false);
        GameUtil.SetActive(Ranking_Button_GuildVisit.gameObject, false);

        // The ranking group is shown before its labels are filled. The hidden children stay hidden
        // until the branches below enable them.
        GameUtil.SetActive(Group_Ranking, true);

        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(Group_Ranking.transform, "Label_Name"), guild_data.GuildName);
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(Group_Ranking.transform, "Label_Lv"), String.Format( StringManager.GetUIString(eUIString.UISTRING_LEVEL_TEXT), guild_data.guild_level.ToString() ) );

        string str = StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT);

        // 순위매겨지지 않은 길드 - 하이픈 처리
        string rankValString = string.Format(str, guild_data.GuildWarRanking != 0 ? guild_data.GuildWarRanking.ToString() : "-");
        // A rank of 0 counts as unranked and shows "-"; rank 12 shows "12" inside the rank format.
        // Here only exactly 0 becomes a hyphen.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(Group_Ranking.transform, "Label_Ranking"), rankValString);

        string guildJoin = StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_JOIN);
        string personcnt = StringManager.GetUIString(eUIString.UISTRING_HUMAN_COUNT);

        currObject = Group_Ranking;

        // GuildMarkNum is used directly as an index into the panel's MarkName collection, so it
        // must be a valid index there.
        GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>( currObject.transform, "Sprite_Mark" ),      GuildMainPanel.instance.MarkName[guild_data.GuildMarkNum]);
        GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>( currObject.transform, "Sprite_Mark_Wing" ), guild_data.guild_mark_wing);

        // The join button reads "join immediately" when the guild's auto-join flag is set, and
        // "request to join" otherwise.
        if (GameUtil.Getbool(guild_data.GuildAutoJoinFlag) == true)
        {
            GameUtil.SetLabelText(UILabel_Ranking_Button_Join, StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_JOIN_IMMEDIATELY));
        }
        else
        {
            GameUtil.SetLabelText(UILabel_Ranking_Button_Join, StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_JOIN_REQUEST));
        }

        // Three cases by the viewer's own state: in a guild and joined; in a guild but not joined
        // (pending or invited); or in no guild. The first two render the same way. Only the third
        // shows the join button and the no-guild count label.
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == (int)eGuildMemberJoinFlag.Join)
        {
            GameUtil.SetActive(Ranking_Button_GuildVisit.gameObject, true);

            // The visit button is disabled on the viewer's own guild, compared through
            // g_fUserGuildData.GuildSeq.
            if (GuildData.GuildSeq != RecvGlobalValue.g_fUserGuildData.GuildSeq)
            {
                GameUtil.NGUI_Button_Enable(Ranking_Button_GuildVisit, true, true);
            }
            else
            {
                GameUtil.NGUI_Button_Enable(Ranking_Button_GuildVisit, false, true);
            }

            GameUtil.SetActive(Ranking_MemberCount.gameObject, true);
            // Example: with 23 members and a maximum of 30, the label reads the join prefix, then
            // "23/30", then the people unit.
            GameUtil.SetLabelText( Ranking_MemberCount, guildJoin + guild_data.GuildMemberCount.ToString() + "/" + GuildMainPanel.instance.maxMemberCount + personcnt ); // 길드 최대 인원수
        }
        else if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag != (int)eGuildMemberJoinFlag.Join)
        {
            // Pending or invited viewer: visit and count behave the same as for a joined member.
            GameUtil.SetActive(Ranking_Button_GuildVisit.gameObject, true);

            if (GuildData.GuildSeq != RecvGlobalValue.g_fUserGuildData.GuildSeq)
            {
                GameUtil.NGUI_Button_Enable(Ranking_Button_GuildVisit, true, true);
            }
            else
            {
                GameUtil.NGUI_Button_Enable(Ranking_Button_GuildVisit, false, true);
            }

            GameUtil.SetActive(Ranking_MemberCount.gameObject, true);
            GameUtil.SetLabelText( Ranking_MemberCount, guildJoin + guild_data.GuildMemberCount.ToString() + "/" + GuildMainPanel.instance.maxMemberCount + personcnt ); // 길드 최대 인원수
        }
        else
        {
            // A viewer with no guild gets both the visit and join buttons, and the count goes into
            // the no-guild label.
            GameUtil.SetActive(Ranking_Button_GuildVisit.gameObject, true);
            GameUtil.SetActive(Ranking_Button_Join, true);

            GameUtil.SetActive(Ranking_MemberCountNoGuild.gameObject, true);
            GameUtil.SetLabelText( Ranking_MemberCountNoGuild, guildJoin + guild_data.GuildMemberCount.ToString() + "/" + GuildMainPanel.instance.maxMemberCount + personcnt ); // 길드 최대 인원수
        }
    }
    /// <summary>
    /// Hides every button and count label, then enables them based on GuildMainPanel.currTab and
    /// the viewer's membership.
    /// </summary>
    private void SetItemGuild( RecvGuildData guild_data )
    {
        GameUtil.SetActive(Guild_MemberCount.gameObject, false);
        GameUtil.SetActive(Guild_MemberCountNoGuild.gameObject, false);
        GameUtil.SetActive(Group_Guild, true);
        GameUtil.SetActive(Guild_Button_Join, false);
        GameUtil.SetActive(Guild_Button_Agreement, false);
        GameUtil.SetActive(Guild_Button_Cancel, false);
        GameUtil.SetActive(Guild_Button_GuildVisit, false);

        // Guild buff tab: only the visit button, enabled.
        if ( GuildMainPanel.currTab == GuildTab.GuildBuff )
        {
            GameUtil.SetActive(Guild_Button_GuildVisit, true);
            GameUtil.NGUI_Button_Enable(Guild_Button_GuildVisit, true, true);
        } 
        else if ( GuildMainPanel.currTab == GuildTab.GuildRecommend )
        {
            // Recommend tab, viewer has a guild seq: a None join flag (request sent) shows cancel,
            // and Invite shows accept/reject. A joined viewer gets none of the three.
            if ( RecvGlobalValue.g_fUserGuildData.GuildSeq > 0 )
            {
                if ( RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == (int)eGuildMemberJoinFlag.None )
                {
                    GameUtil.SetActive(Guild_Button_Cancel, true);
                }
                else if ( RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == (int)eGuildMemberJoinFlag.Invite )
                {
                    GameUtil.SetActive(Guild_Button_Agreement, true);
                }
            }
            else
            {
                // Recommend tab with no guild seq: only visit.
                GameUtil.SetActive(Guild_Button_GuildVisit, true);
                GameUtil.NGUI_Button_Enable(Guild_Button_GuildVisit, true, true);
            }
        }
        else if ( GuildMainPanel.currTab == 0 )
        {
            // currTab equal to the enum's zero value also gets the visit button.
            GameUtil.SetActive(Guild_Button_GuildVisit, true);
            GameUtil.NGUI_Button_Enable(Guild_Button_GuildVisit, true, true);
        }

        // Same auto-join label rule as the ranking layout.
        if(GameUtil.Getbool(guild_data.GuildAutoJoinFlag))
        {
            GameUtil.SetLabelText( UILabel_Guild_Button_Join, StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_JOIN_IMMEDIATELY) );
        }
        else
        {
            GameUtil.SetLabelText( UILabel_Guild_Button_Join, StringManager.GetUIString(eUIString.UISTRING_GUILD_MANAGE_JOIN_REQUEST) );
        }

        GameUtil.SetLabelText( GameUtil.FindChildRecursiveType< UILabel >( Group_Guild.transform, "Label_Name" ),    guild_data.GuildName );
        // This layout builds the level text with a fixed "Lv." prefix, unlike the localized format
        // used in the ranking layout.
        GameUtil.SetLabelText( GameUtil.FindChildRecursiveType< UILabel >( Group_Guild.transform, "Label_Lv" ),      "Lv." + guild_data.guild_level.ToString() );

        string strFormat = StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT);
        
        // 순위매겨지지 않은 길드 - 하이픈 처리
        string rankValString = string.Format(strFormat, guild_data.GuildWarRanking > 0 ? guild_data.GuildWarRanking.ToString() : "-");
        // Here any rank of 0 or less shows as "-".
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(Group_Guild.transform, "Label_Ranking"), rankValString);

        string guildJoin = StringManager.GetUIString( eUIString.UISTRING_GUILD_MANAGE_JOIN );
        string personcnt = StringManager.GetUIString( eUIString.UISTRING_HUMAN_COUNT );

        // The mark sprites are looked up under the guild group. They use the same MarkName
        // indexing as the ranking layout.
        currObject = Group_Guild;

        GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>( currObject.transform, "Sprite_Mark" ),      GuildMainPanel.instance.MarkName[guild_data.GuildMarkNum]);
        GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>( currObject.transform, "Sprite_Mark_Wing" ), guild_data.guild_mark_wing);

        // Same three-way split by the viewer's membership. The join button appears only for a
        // viewer whose MemberGuildSeq is 0 or less.
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == (int)eGuildMemberJoinFlag.Join)
        {
            GameUtil.SetActive(Guild_MemberCount.gameObject, true);
            GameUtil.SetLabelText( Guild_MemberCount, guildJoin + guild_data.GuildMemberCount.ToString() + "/" + GuildMainPanel.instance.maxMemberCount + personcnt ); // 길드 최대 인원수
        }
        else if ( RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq > 0 && RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag != (int)eGuildMemberJoinFlag.Join )
        {
            GameUtil.SetActive(Guild_MemberCount.gameObject, true);
            GameUtil.SetLabelText( Guild_MemberCount, guildJoin + guild_data.GuildMemberCount.ToString() + "/" + GuildMainPanel.instance.maxMemberCount + personcnt ); // 길드 최대 인원수
        }
        else
        {
            GameUtil.SetActive(Guild_Button_Join, true);

            GameUtil.SetActive(Guild_MemberCountNoGuild.gameObject, true);
            GameUtil.SetLabelText(Guild_MemberCountNoGuild, guildJoin + guild_data.GuildMemberCount.ToString() + "/" + GuildMainPanel.instance.maxMemberCount + personcnt); // 길드 최대 인원수
        }
    }

    /// <summary>
    /// Three unit strings (days, hours, minutes), each with a trailing space, added in that order
    /// by SetLabelString. Slot k pairs with index[k].
    /// </summary>
    private List<string> time_name = new List<string>();
    /// <summary>
    /// Splits the elapsed seconds into days, hours and minutes in the index array. The loop's last
    /// assignment, or the first that breaks, decides the text. That text is wrapped in the
    /// connect-time format.
    /// </summary>
    private string GetLastLoginTimeString(double m_beforeTotalSecond)
    {
        double m_beforeSecond = m_beforeTotalSecond;
        string m_lastLoginTimeLabel;

        // More than 604800 seconds (7 days) returns "..." without the format. Exactly 604800 still
        // takes the else branch and reads "7 days 0 hours".
        if (m_beforeSecond > 604800f)
        {
            m_lastLoginTimeLabel = "...";
        }
        else
        {
            m_lastLoginTimeLabel = string.Empty;
            // index is a shared field that every call overwrites. Days come first, then the
            // remainder is reduced before hours and minutes are taken.
            index[0] = (int)(m_beforeSecond / 86400d);
            m_beforeSecond -= index[0] * 86400;
            // The cast comes before the division, so this is integer division of whole seconds.
            // For example, 5400 gives 1 hour with 1800 left over.
            index[1] = (int)m_beforeSecond / 3600;
            m_beforeSecond -= index[1] * 3600;
            // Minutes are truncated, and leftover seconds are dropped.
            index[2] = (int)(m_beforeSecond / 60d);

            // Traces: 90061 s gives days=1, so the text is "1 day 1 hour" and the loop stops. 5400
            // s sets "1 day" at k=0, then "1 hour 30 minutes" at k=1 and stops. 1800 s ends as "30
            // minutes". 30 s ends as "1 minute".
            for (int count = 0; count < index.Length; count++)
            {
                // A non-zero day or hour count pairs itself with the next unit and stops, so at
                // most two units appear. Slot 2 (minutes) has no next slot.
                if (index[count] > 0 && count != 2)
                {
                    m_lastLoginTimeLabel = index[count].ToString() + time_name[count] + index[count + 1].ToString() + time_name[count + 1];
                    break;
                }
                else if (index[count] > 0)
                {
                    m_lastLoginTimeLabel = index[count].ToString() + time_name[count];
                }
                else
                {
                    // A zero unit writes "1" plus that unit. Later slots overwrite it, so it
                    // survives only when minutes is also zero, which gives "1 minute" for anything
                    // under 60 seconds.
                    m_lastLoginTimeLabel = "1" + time_name[count];
                }
            }

            // The connect-time string is expected to hold a {0} slot for the duration text.
            string time = StringManager.GetUIString(eUIString.UISTRING_CONNECT_TIME);
            string result = string.Format(time, m_lastLoginTimeLabel);
            m_lastLoginTimeLabel = result;
        }

        return m_lastLoginTimeLabel;
    }

    /// <summary>
    /// Copies the flag into the online toggle.
    /// </summary>
    void SetIsLogin( bool isLogin )
    {
        if( isLogin )
        {
            Member_Login.value = true;
        }
        else
        {
            Member_Login.value = false;
        }
    }

    /// <summary>
    /// Reports whether the friendship send is still on cooldown and stores the remaining time in
    /// CompareTime.
    /// </summary>
    bool SendTime()
    {
        DateTime NowTime = GlobalUtils.GetNowTime();
        
        // CompareTo returns 0 or more once now has reached the expiry, so the cooldown is over.
        if (NowTime.CompareTo(MemberData.MemberExpireTime) > -1)
        {
            // Subtracting a time from itself gives a zero TimeSpan, the value used for "no time
            // left".
            CompareTime = NowTime - NowTime;
            return false;
        }
        else
        {
            // Remaining time. For example, an expiry 2 h ahead gives CompareTime.Hours = 2.
            CompareTime = MemberData.MemberExpireTime - NowTime;
            return true;
        }
    }

    /// <summary>
    /// A tap on the row body opens the member popup menu. It plays the click sound first, then
    /// returns quietly unless no packet is pending, the member is someone else, has joined, and
    /// belongs to the viewer's guild.
    /// </summary>
    void OnButtonItemBody()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad)
        {
            return;
        }

        if (MemberData.MemberSeq == RecvGlobalValue.g_lMyGuildMemberData.MemberSeq)
        {
            return;
        }

        if (MemberData.MemberJoinFlag != (int)eGuildMemberJoinFlag.Join)
        {
            return;
        }

        if (MemberData.MemberGuildSeq != RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq)
        {
            return;
        }

        // The popup is created under GuildMainPanel. Setting transform.parent keeps the world
        // scale, so the local scale is reset to one.
        GameObject goGuildPopupMenu = (GameObject)Instantiate(GuildMainPanel.instance.PopupMenuPrefab);
        goGuildPopupMenu.transform.parent = GuildMainPanel.instance.transform;
        goGuildPopupMenu.transform.localScale = Vector3.one;

        // 운영진 탭과 길드탭이 동시에 활성화된 경우
        if (Member_Admin.transform.parent.parent.parent.GetChild(0) == Member_Admin.transform.parent.parent)
        {
            // When the row's grandparent is the first child of its parent, the popup is placed 0.5
            // world units below the admin button. Otherwise it is placed exactly at the button.
            goGuildPopupMenu.transform.position = new Vector3(Member_Admin.transform.position.x, Member_Admin.transform.position.y - 0.5f, Member_Admin.transform.position.z);
        }
        else
        {
            goGuildPopupMenu.transform.position = Member_Admin.transform.position;
        }
        // The selected member record is assigned to the popup before its Set method is called.
        goGuildPopupMenu.GetComponent<GuildPopupMenu>().SelectData = MemberData;
        goGuildPopupMenu.GetComponent<GuildPopupMenu>().Set();
    }

    #region 길드 가입하기 버튼

    /// <summary>
    /// Asks for confirmation with the guild's name. Only the Yes choice goes on to OnButtonJoin.
    /// </summary>
    void OnClickJoin()
    {
        string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILDJOINMESSAGE);
        string Final = String.Format(message, GuildData.GuildName);

        DynamicUIManager.ShowMessageBox(Final, eMessageBox.MSG_TYPE_YES_NO, OnButtonJoin);
    }

    /// <summary>
    /// Sends the join request for GuildData. The loading icon and the packet flag stay on until
    /// Recv_Packet_GuildUserJoin runs.
    /// </summary>
    void OnButtonJoin()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        // Another request is in progress, so the click is ignored.
        if (RecvGlobalValue.g_bPacketLoad) return;
        
        DataLoadingIcon.ShowLoadingIcon(true);

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            // The request carries the session fields plus the target guild seq and that guild's
            // auto-join flag.
            string requestPath = "Packet_GuildUserJoin";
            JSONObject root = new JSONObject();
            
            root.Add("USERKEY",   RecvGlobalValue.g_iUserID);
            root.Add("USERDB",    (long)RecvGlobalValue.g_iUserDBID);
            root.Add("SESSION",   RecvGlobalValue.g_iSessionID);
            root.Add("GUILDSEQ",  (long)GuildData.GuildSeq);
            root.Add("AUTOJOIN",  GuildData.GuildAutoJoinFlag);
            
            string parameters = root.ToString();
            WebPacketModule.kInst.SendPacket(requestPath, parameters, Recv_Packet_GuildUserJoin);

            // Set after sending, so every other row action that checks g_bPacketLoad is blocked
            // until the response clears it.
            RecvGlobalValue.g_bPacketLoad = true;
        }
    }
    /// <summary>
    /// Handles the join result codes and hides the loading icon on every path, including an
    /// unparsable response.
    /// </summary>
    void Recv_Packet_GuildUserJoin(string packet)
    {
        // Cleared first, so every result, including errors, unblocks further clicks.
        RecvGlobalValue.g_bPacketLoad = false;

        JSONObject root = JSONObject.Parse(packet);

        if (root != null)
        {
            // The result is read as a number and cast to int before the code checks below.
            int result  = (int)root.GetNumber("result");

            // Result 1: the viewer is marked as in this guild with a None flag, then guild data
            // and the member list are reloaded. JoinCompleteCallBack then reads the refreshed join
            // flag.
            if (result == 1)                 // 길드 가입 성공
            {
                RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = GuildData.GuildSeq;
                RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = (int)eGuildMemberJoinFlag.None;

                // The tab is set to guild info now. JoinCompleteCallBack may switch it to
                // Recommend if the join still needs approval.
                GuildMainPanel.currTab = GuildTab.GuildInfo;
                // First step of the chain: reload the guild, then JoinGuildDataLoadCallBack loads
                // the members, then JoinCompleteCallBack runs.
                GuildMainPanel.instance.Send_Packet_GuildSelect(GuildData.GuildSeq, false, JoinGuildDataLoadCallBack);
            }
            else if (result == -1)              // 오류 발생
            {
                // -1 and -100 are handed to GameFramework.ExceptionCall; -100 also passes the
                // new-connection message.
                GameFramework.Instance.ExceptionCall();
            }
            else if (result == -100)        // 재 접속
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else if (result == 2)           // 길드 가입 신청중
            {
                // Result 2 is a pending request. Only when the server returns guild_seq does the
                // panel reset its guild data and set both global seqs with a None flag. The
                // waiting message is shown either way.
                if (root.ContainsKey("guild_seq"))
                {
                    GuildMainPanel.instance.GuildDataInit();

                    RecvGlobalValue.g_fUserGuildData.GuildSeq           = (long)root.GetNumber("guild_seq");
                    RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq = (long)root.GetNumber("guild_seq");
                    RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag = (int)eGuildMemberJoinFlag.None;

                    GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().SetButton();
                }
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_CREATE_STATUS_AGREEWAITING, null, null);
            }
            else if (result == 4)               // 최대 길드원 수 초과
            {
                // Results 4, 5 and 15 each show a different message and change no state.
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_UPDATE_MEMBERFULL, null, null);
            }
            else if (result == 5)        // 블랙리스트때문에 가입 불가능
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_JOIN_REQUEST_WARNING1, null, null);
            }
            else if (result == 15)          // 블랙리스트
            {
                GameUtil.MessageTopView(eGameMessage.MESSAGE_GUILD_CREATE_NOTENOUGH_DAY);
            }
            else
            {
                // Any other code shows the unknown-error box.
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
            }
        }

        DataLoadingIcon.ShowLoadingIcon(false);
    }
    /// <summary>
    /// Second step of the join chain: loads the member list of the joined guild with the argument
    /// 1, then JoinCompleteCallBack runs.
    /// </summary>
    void JoinGuildDataLoadCallBack()
    {
        GuildMainPanel.instance.Send_Packet_GuildUserSelect(GuildData.GuildSeq, 1, false, JoinCompleteCallBack);
    }
    /// <summary>
    /// Last step of the join chain. The refreshed join flag decides between the info tab (joined)
    /// and the recommend tab (still awaiting approval).
    /// </summary>
    void JoinCompleteCallBack()
    {
        if (RecvGlobalValue.g_lMyGuildMemberData.MemberJoinFlag == (int)eGuildMemberJoinFlag.Join)
        {
            GuildMainPanel.currTab = GuildTab.GuildInfo;

            ActionManager.kInst.Play(eGameEventAction.Action_GuildCreateOrJoin);
            // Fires only for an actual join. It plays the create-or-join event action and sends
            // the join log with the viewer's user id.
            ServiceManager.kInst.MarbleLog_GuildJoin(RecvGlobalValue.g_fUserGuildData, RecvGlobalValue.g_kKakaoLocalData.userId);
        }
        else // 아직 승인 안한경우
        {
            GuildMainPanel.currTab = GuildTab.GuildRecommend;
        }

        // The bottom buttons are refreshed in both cases, so they match the new membership.
        GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().SetButton();
    }

    #endregion

    #region 길드초대 동의
    /// <summary>
    /// Accepting an invitation from this row's guild, after a confirmation naming the guild.
    /// </summary>
    void OnButtonInviteAgree()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad) return;

        string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_GUILDINVITE_AGREE);
        string Final = String.Format(message, GuildData.GuildName);

        DynamicUIManager.ShowMessageBox(Final, eMessageBox.MSG_TYPE_YES_NO, InviteAgreeOk);
    }
    /// <summary>
    /// Sends GUILD_INVITE_ACCEPT for GuildData.GuildSeq. On success: JoinAgreeCallBack reloads the
    /// guild, GuildMemberLoad loads the members, and GuildJoinOk switches to the info tab.
    /// </summary>
    void InviteAgreeOk()
    {
        GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_INVITE_ACCEPT, 0, string.Empty, 0, GuildData.GuildSeq, 0, string.Empty, JoinAgreeCallBack);
    }
    #endregion

    #region 길드초대 거절
    void OnButtonInviteDisagree()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad) return;

        string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_GUILDINVITE_DISAGREE);
        string Final = String.Format(message, GuildData.GuildName);

        DynamicUIManager.ShowMessageBox(Final, eMessageBox.MSG_TYPE_YES_NO, InviteDisagreeOk);
    }
    /// <summary>
    /// Sends GUILD_INVITE_CANCEL. On success, JoinDisagreeCallBack calls the panel's GuildDestroy.
    /// </summary>
    void InviteDisagreeOk()
    {
        GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_INVITE_CANCEL, 0, string.Empty, 0, GuildData.GuildSeq, 0, string.Empty, JoinDisagreeCallBack);
    }
    #endregion

    /// <summary>
    /// Uses the viewer's MemberGuildSeq as it stands when the callback runs, not this row's
    /// GuildData.
    /// </summary>
    void JoinAgreeCallBack()
    {
        GuildMainPanel.instance.Send_Packet_GuildSelect(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq, false, GuildMemberLoad);
    }
    /// <summary>
    /// Loads the member list with the argument 1, then GuildJoinOk runs.
    /// </summary>
    void GuildMemberLoad()
    {
        GuildMainPanel.instance.Send_Packet_GuildUserSelect(RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq, 1, false, GuildJoinOk);
    }
    /// <summary>
    /// End of the invite-accept chain: switches to the info tab and refreshes the bottom buttons.
    /// </summary>
    void GuildJoinOk()
    {
        GuildMainPanel.currTab = GuildTab.GuildInfo;
        GuildMainPanel.instance.Bottom.GetComponent<SetBottom>().SetButton();
    }
    /// <summary>
    /// Rejecting an invitation ends in the panel's GuildDestroy.
    /// </summary>
    void JoinDisagreeCallBack()
    {
        GuildMainPanel.instance.GuildDestroy();
    }        
        
    /// <summary>
    /// Opens a visit to this row's guild through the panel. Skipped while a packet is pending.
    /// </summary>
    void OnButtonGuildVisit()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad)
        {
            return;
        }

        GuildVisitData guildVisitData = new GuildVisitData();
        guildVisitData.guild_seq = GuildData.GuildSeq;
        // Marks the visit as started from the guild screen, with no callback to run when it
        // closes.
        guildVisitData.FromMainScene = false;
        guildVisitData.VisitCloseNextFunc = null;

        GuildMainPanel.instance.OnGuildVisit(guildVisitData);
    }

    #region 우정도 보내기
    /// <summary>
    /// Sends a friendship point to this row's member. This path neither checks nor sets
    /// g_bPacketLoad.
    /// </summary>
    void Send_Packet_FriendCall()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (GlobalVersionDefine.g_bIsNetwork)
        {
            DataLoadingIcon.ShowLoadingIcon(true);

            string requestPath = "Packet_FriendCall";
            JSONObject root = new JSONObject();

            root.Add("USERKEY", RecvGlobalValue.g_iUserID);
            // FRIENDKEY and FRIENDDB identify the receiving member. FLAG is sent as 4, and KAKAOID
            // as an empty string.
            root.Add("FRIENDKEY", MemberData.MemberSeq);
            root.Add("USERDB", RecvGlobalValue.g_iUserDBID);
            root.Add("SESSION", RecvGlobalValue.g_iSessionID);
            root.Add("FLAG", 4);
            root.Add("KAKAOID", string.Empty);
            root.Add("FRIENDDB", MemberData.MemberDB);

            string parameters = root.ToString();
            WebPacketModule.kInst.SendPacket(requestPath, parameters, Recv_Packet_FriendCall);
        }
    }

    /// <summary>
    /// Handles the friendship-send result. On success it sets a one-day cooldown in the shared
    /// member and friend data, re-renders the row, and starts the messenger notice.
    /// </summary>
    void Recv_Packet_FriendCall(string packet)
    {
        JSONObject root = JSONObject.Parse(packet);
        // Reset before parsing, so an old channel id from an earlier send is never reused.
        KaKaoChannelId = string.Empty;

        if (root != null)
        {
            if (root.ContainsKey("result"))
            {
                // The result is compared as a double against 1, -1, -100 and 50. A response
                // without a result key shows nothing and only hides the icon.
                double result = root.GetNumber("result");

                if (result == 1f) // 성공
                {
                    // The new cooldown ends one day from now. Right after the row is redrawn,
                    // CompareTime is just under 24 h, so the timer shows 23.
                    DateTime expireTime = GlobalUtils.GetNowTime().AddDays(1f);

                    // 현재 보내는 카카오톡 ID와 같은 ID가 길드에서 친구목록에 있는지 검색후 우정도 설정
                    RecvGuildMemberData selectMemberData = null;
                    // Looks up this member in the global guild member list by MemberSeq and stops
                    // at the first match.
                    foreach (RecvGuildMemberData guild_member_data in RecvGlobalValue.g_lMyGuildMemberDataList)
                    {
                        if (guild_member_data.MemberSeq == MemberData.MemberSeq)
                        {
                            selectMemberData = guild_member_data;
                            break;
                        }
                    }
                    
                    // The expiry is written into the shared list entry, so any other view of that
                    // member sees the same cooldown.
                    selectMemberData.MemberExpireTime = expireTime;

                    if( RecvGlobalValue.g_listKakaoFriendRecvFriends.ContainsKey(selectMemberData.MemberSeq) )
                        RecvGlobalValue.g_listKakaoFriendRecvFriends[selectMemberData.MemberSeq].expireTime = expireTime;
                    
                    // The two friend dictionaries are keyed by member seq. An entry there is
                    // updated only if the key exists.
                    if( RecvGlobalValue.g_listGameFriendRecvFriends.ContainsKey(selectMemberData.MemberSeq) )
                        RecvGlobalValue.g_listGameFriendRecvFriends[selectMemberData.MemberSeq].expireTime = expireTime;
                    
                    // The row switches to the shared list entry and is redrawn as a member row
                    // with a null guild record.
                    MemberData = selectMemberData;
                    SetItem(GuildListItem.Member, null, MemberData);

                    // When a channel id comes back, it is stored and the messenger prompt flow
                    // starts, and the send log is written with that id.
                    string kakaoId = root.GetString("friend_channel_id");
                    {
                        ActionManager.kInst.Play(eGameEventAction.Action_SendFriendShip);
                        ActionManager.kInst.Play(eGameEventAction.Action_GuildMember_SendHeart);
                    }

                    if( kakaoId != null )
                    {
                        KaKaoChannelId = kakaoId;
                        SendDaggerKaKaoMessage();
                        ServiceManager.kInst.MarbleLog_TicketSend(KaKaoChannelId);
                    }
                }
                else if (result == -1f) // ERROR
                {
                    // -1 and -100 go to GameFramework.ExceptionCall, as in the join handler.
                    GameFramework.Instance.ExceptionCall();
                }
                else if (result == -100f) // 재접속
                {
                    GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
                }
                else if (result == 50f) // SENDCOUNT
                {
                    // Result 50 means the send is not allowed yet. A message naming the member is
                    // shown and the send button is disabled.
                    string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDSHIP_POINT_SEND_NOTYET);
                    string FinalMessage = String.Format(message, MemberData.MemberNickName);
                    DynamicUIManager.ShowMessageBox(FinalMessage, eMessageBox.MSG_TYPE_OK);

                    Send_OK();
                }
                else
                {
                    // Unknown result codes and unparsable responses both show the unknown-error
                    // box.
                    DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
                }
            }
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, null, null);
        }

        // Hides the loading icon shown by Send_Packet_FriendCall, whatever the outcome.
        DataLoadingIcon.ShowLoadingIcon(false);
    }

    /// <summary>
    /// Disables the send button, but only while it is active in the hierarchy.
    /// </summary>
    void Send_OK()
    {
        if (Member_SendFriendShipPoint.gameObject.activeInHierarchy)
        {
            GameUtil.NGUI_Button_Enable(Member_SendFriendShipPoint, false, true);
        }

    }
    #endregion

    #region Send Visit
        
    /// <summary>
    /// Requests the member's visit data. Nothing is sent when the game is offline or MemberDB is 0
    /// or less.
    /// </summary>
    void OnButtonVisit()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad)
        {
            return;
        }

        if (GlobalVersionDefine.g_bIsNetwork && MemberData.MemberDB > 0)
        {
            DataLoadingIcon.ShowLoadingIcon(true);
            string requestPath = "Packet_FriendVisitSelect";
            JSONObject root = new JSONObject();

            root.Add("FRIENDKEY", MemberData.MemberSeq);
            root.Add("FRIENDDB", MemberData.MemberDB);

            string parameters = root.ToString();
            WebPacketModule.kInst.SendPacket(requestPath, parameters, Recv_Packet_FriendVisitSelect);
            // Blocks other row actions until Recv_Packet_FriendVisitSelect clears the flag.
            RecvGlobalValue.g_bPacketLoad = true;
        }
    }

    /// <summary>
    /// Builds the visit data from the response and opens the friend visit scene.
    /// </summary>
    void Recv_Packet_FriendVisitSelect(string packet)
    {
        // Cleared before parsing, so a failed response does not leave the flag set.
        RecvGlobalValue.g_bPacketLoad = false;

        JSONObject root = JSONObject.Parse(packet);

        if (root != null)
        {
            // The item and NPC dictionaries stay null when their keys are missing, and are passed
            // to VisitFriend as null.
            Dictionary<long, RecvItemData> recvItemDataList = null;

            if (root.ContainsKey("items"))
            {
                recvItemDataList = new Dictionary<long, RecvItemData>();

                JSONArray items = root.GetArray("items");
                RecvGlobalValue.SetRecvItemData(items, recvItemDataList);
            }

            Dictionary<long, RecvNpcData> recvNpcDataList = null;

            if (root.ContainsKey("npcs"))
            {
                recvNpcDataList = new Dictionary<long, RecvNpcData>();

                JSONArray npcs = root.GetArray("npcs");
                RecvGlobalValue.SetRecvNpcData(npcs, recvNpcDataList);
            }
                        
            string nick_name = null;
            
            if (root.ContainsKey("nickname"))
            {
                // The nickname and profile URL come Base64-encoded and are decoded here.
                nick_name = GlobalUtils.Base64Decoding(root.GetString("nickname"));
            }

            int player_id = 0;

            if (root.ContainsKey("playerid"))
            {
                player_id = (int)root.GetNumber("playerid");
            }

            string visitImg = string.Empty;

            // The profile image is used only if the member's open option allows it. Otherwise
            // visitImg stays empty.
            if (root.ContainsKey("profile_url") && LocalDataUtil.OpenOptionCheck( MemberData.MemberProfileOpenOption, OpenOptionType.ProfileImg))
            {
                visitImg = GlobalUtils.Base64Decoding(root.GetString("profile_url"));
            }

            // The panel is told about the visit first. MemberVisitBack is registered as the
            // function to run after the scene, and then the visit starts.
            GuildMainPanel.instance.MemberVisit();
            SceneMain.instance.viewNextFunc = GuildMainPanel.instance.MemberVisitBack;
            SceneMain.VisitFriend(nick_name, player_id, recvItemDataList, recvNpcDataList, visitImg, false);

            // Any open guild visit view is hidden, so it does not sit over the friend visit.
            if (GuildVisit.instance)
            {
                GameUtil.SetActive(GuildVisit.instance.gameObject, false);
            }
        }

        DataLoadingIcon.ShowLoadingIcon(false);
    }

    #endregion

    #region 가입요청 동의
    /// <summary>
    /// An admin accepting a pending member's join request, after a confirmation that names the
    /// member.
    /// </summary>
    void OnButtonRequestAgree()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad) return;
        
        string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_JOIN_REQUEST_AGREE);
        string Final = String.Format(message, MemberData.MemberNickName);

        DynamicUIManager.ShowMessageBox(Final, eMessageBox.MSG_TYPE_YES_NO, RequestAgreement_AgreeOK);
    }
    /// <summary>
    /// Sends GUILD_JOIN_ACCEPT with the member's seq and DB. Then: RequestAgreeCallBack reloads the
    /// guild, RequestCallBack reloads the members, and RequestListCallBack updates the tab.
    /// </summary>
    void RequestAgreement_AgreeOK()
    {
        GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_JOIN_ACCEPT, 0, string.Empty, 0, MemberData.MemberSeq, MemberData.MemberDB, string.Empty, RequestAgreeCallBack);
    }
    #endregion

    #region 가입요청 거절
    /// <summary>
    /// An admin rejecting a pending member's join request, after a confirmation that names the
    /// member.
    /// </summary>
    void OnButtonRequestDisagree()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad) return;
        
        string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_JOIN_REQUEST_DISAGREE);
        string Final = String.Format(message, MemberData.MemberNickName);

        DynamicUIManager.ShowMessageBox(Final, eMessageBox.MSG_TYPE_YES_NO, RequestDisagreeOK);
    }
    /// <summary>
    /// Rejecting skips the guild reload and only refreshes the member list, through
    /// RequestDisagreeCallBack.
    /// </summary>
    void RequestDisagreeOK()
    {
        GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_JOIN_CANCEL, 0, string.Empty, 0, MemberData.MemberSeq, MemberData.MemberDB, string.Empty, RequestDisagreeCallBack);
    }
    /// <summary>
    /// Reloads the viewer's guild member list with the argument 0, then RequestDisagreeListCallBack
    /// runs.
    /// </summary>
    private void RequestDisagreeCallBack()
    {
        GuildMainPanel.instance.Send_Packet_GuildUserSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, 0, false, RequestDisagreeListCallBack);
    }
    /// <summary>
    /// Returns to the info tab and redraws it, so the rejected member's row disappears.
    /// </summary>
    private void RequestDisagreeListCallBack()
    {
        GuildMainPanel.currTab = GuildTab.GuildInfo;
        GuildMainPanel.instance.UpdateTab();
    }
    #endregion

    /// <summary>
    /// First step after accepting a request: reloads the viewer's guild, then RequestCallBack runs.
    /// </summary>
    void RequestAgreeCallBack()
    {
        GuildMainPanel.instance.Send_Packet_GuildSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, false, RequestCallBack);
    }
    /// <summary>
    /// Reloads the member list with the argument 0, then RequestListCallBack runs.
    /// </summary>
    void RequestCallBack()
    {
        GuildMainPanel.instance.Send_Packet_GuildUserSelect(RecvGlobalValue.g_fUserGuildData.GuildSeq, 0, false, RequestListCallBack);
    }
    /// <summary>
    /// Last step after accepting a request: returns to the info tab, plays the create-or-join event
    /// action, and logs the join.
    /// </summary>
    void RequestListCallBack()
    {
        GuildMainPanel.currTab = GuildTab.GuildInfo;
        GuildMainPanel.instance.UpdateTab();

        ActionManager.kInst.Play(eGameEventAction.Action_GuildCreateOrJoin);
        // The log uses the accepted member's MemberKakaoID, unlike the self-join path, which uses
        // the viewer's id.
        ServiceManager.kInst.MarbleLog_GuildJoin(RecvGlobalValue.g_fUserGuildData, MemberData.MemberKakaoID);
    }


    #region 길드탈퇴 버튼
    /// <summary>
    /// Sends GUILD_DRAWAL right away, with no confirmation dialog. On success the panel's
    /// GuildDestroy runs.
    /// </summary>
    void OnButtonRequestCancel()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (RecvGlobalValue.g_bPacketLoad) return;
        GuildMainPanel.instance.Send_Packet_GuildUpdate(GuildEnum.GuildUpdateFlag.GUILD_DRAWAL, 0, string.Empty, 0, 0, 0, string.Empty, GuildMainPanel.instance.GuildDestroy);
    }
    #endregion

    #region 길드전 참여 버튼
    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    void OnButtonGuildWarJoin()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
    }
    #endregion

    #region 길드전 참여취소 버튼
    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    void OnButtonGuildWarCancel()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
    }
    #endregion

    /// <summary>
    /// Downloads the profile image from url. If the download succeeds, the texture is shown and the
    /// class icon is cleared. If it fails or url is empty, the texture is cleared and the class
    /// icon is shown.
    /// </summary>
    IEnumerator LoadImg(string url, int cur_class = 0)
    {
        // An empty url skips the download and goes straight to the class icon fallback.
        if ( url != string.Empty )
        {
            WWW img = new WWW(url);
            yield return img;
            // currObject is read only after the download finishes, so the image goes to whichever
            // group is current at that moment.
            if (img.error == null)
            {
                currObject.transform.FindChild("Sprite_ProfileImg").GetComponent<UITexture>().mainTexture = img.texture;
                currObject.transform.FindChild("Sprite_ClassImage").GetComponent<UISprite>().spriteName = string.Empty;
            }
            else
            {
                currObject.transform.FindChild("Sprite_ProfileImg").GetComponent<UITexture>().mainTexture = null;
                currObject.transform.FindChild("Sprite_ClassImage").GetComponent<UISprite>().spriteName = GameUtil.GetHeroClassSpriteSmall(cur_class);
            }
        }
        else
        {
            currObject.transform.FindChild("Sprite_ProfileImg").GetComponent<UITexture>().mainTexture = null;
            currObject.transform.FindChild("Sprite_ClassImage").GetComponent<UISprite>().spriteName = GameUtil.GetHeroClassSpriteSmall(cur_class);
        }

        // Waits one more frame before the coroutine ends.
        yield return null;
    }

    /// <summary>
    /// Admin layout. A joined member gets the admin (kick) button. A pending member gets the
    /// accept/reject pair and the waiting tag, with the admin button and grade badges hidden.
    /// </summary>
    public void AdminMode()
    {
        if (MemberData.MemberJoinFlag == (int)eGuildMemberJoinFlag.Join)
        {
            GameUtil.SetActive(Member_GuildShip.gameObject, false);
            GameUtil.SetActive(Member_Admin.gameObject, true);
        }
        else
        {
            // The send and visit group is hidden in both cases, since admin actions replace it.
            GameUtil.SetActive(Member_GuildShip.gameObject, false);
            GameUtil.SetActive(Member_Button_Agreement, true);
            GameUtil.SetActive(Member_SignUpRequest, true);

            GameUtil.SetActive(Member_Admin.gameObject, false);

            GameUtil.SetActive(Master, false);
            GameUtil.SetActive(MasterSub, false);
        }
    }
    
    /// <summary>
    /// Regular layout for joined members only. Pending members are left unchanged.
    /// </summary>
    public void MemberMode()
    {
        if (MemberData.MemberJoinFlag == (int)eGuildMemberJoinFlag.Join)
        {
            GameUtil.SetActive(Member_GuildShip.gameObject, true);

            // On the viewer's own row, send and visit are disabled; on other rows, both are
            // enabled.
            if (MemberData.MemberSeq == RecvGlobalValue.g_iUserID)
            {
                GameUtil.NGUI_Button_Enable(Member_SendFriendShipPoint, false, true);
                GameUtil.NGUI_Button_Enable(Member_MemberVisit, false, true);
            }
            else
            {
                GameUtil.NGUI_Button_Enable(Member_SendFriendShipPoint, true, true);
                GameUtil.NGUI_Button_Enable(Member_MemberVisit, true, true);
            }

            GameUtil.SetActive(Member_Admin.gameObject, false);
        }
    }

    #region 카카오

    /// <summary>
    /// Right-hand (Yes) action of the messenger prompt. If the member's open option allows
    /// messenger messages, it reports success. If not, it shows a blocked notice naming the friend,
    /// and confirming that notice reports success.
    /// </summary>
    void SendDaggerWithKaKao()
    {
        if( LocalDataUtil.OpenOptionCheck( MemberData.MemberProfileOpenOption, OpenOptionType.KakaoMessage ) )
        {
            // With a channel id present, only SDK_Warring is called with a fixed text. No message
            // is sent here, and DiggerSucces follows either way.
            if (KaKaoChannelId.Length > 0)
            {
                GameFramework.Instance.SDK_Warring("SDK Delete GuildItem.cs SendDaggerWithKaKao() ServiceManager.kInst.InviteMessage() ");
            }

            DiggerSucces();
        }
        else
        {
            // The friend's nickname is looked up by KaKaoChannelId for the blocked notice.
            string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAOTALK_MESSAGE_BLOCKED);
            KakaoFriends.Friend friend = KakaoFriends.Instance.FindFriend(KaKaoChannelId);
            string finalMessage = String.Format(gameMessage, friend.nickname);

            DynamicUIManager.ShowMessageBox(finalMessage, eMessageBox.MSG_TYPE_OK, DiggerSucces);
        }
    }

    /// <summary>
    /// Called after a successful send. It offers the two-button balloon only when the friend is
    /// found with a non-empty nickname; otherwise it reports success directly.
    /// </summary>
    void SendDaggerKaKaoMessage()
    {
        if (KaKaoChannelId.Length > 0)
        {
            KakaoFriends.Friend friend = KakaoFriends.Instance.FindFriend(KaKaoChannelId);

            if (friend != null)
            {
                if (friend.nickname != null)
                {
                    if (friend.nickname.Length > 0)
                    {
                        string buttonLeft     = StringManager.GetUIString(eUIString.UISTRING_NO);
                        string buttonRight = StringManager.GetUIString(eUIString.UISTRING_YES);

                        string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_SENDDAGGERMSG);
                        gameMessage = string.Format(gameMessage, friend.nickname);

						// The left (No) button only reports success. The right (Yes) button goes
						// through SendDaggerWithKaKao.
						DynamicBallonMsg.ShowBallonBoxTwoBtn(GameUtil.GetLineFeed(gameMessage), buttonLeft, buttonRight, DiggerSucces, SendDaggerWithKaKao);

                    }
                }

            }
            else
            {
                // No channel id, or a friend not in the list, skips the prompt and shows the
                // success notice.
                DiggerSucces();
            }
        }
        else
        {
            DiggerSucces();
        }
    }

    /// <summary>
    /// Closes any balloon and shows a top notice naming the member who got the point.
    /// </summary>
    private void DiggerSucces()
    {
        DynamicBallonMsg.HideBallonBox();

        string gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_FRIENDSHIP_POINT_SEND);
        string finalMessage = String.Format(gameMessage, MemberData.MemberNickName);

        GameUtil.MessageTopView(finalMessage);
    }

    /// <summary>
    /// Maps a messenger error code (given as a string) to a message box. Codes 8, -451, -31, -17,
    /// -16, -14 and -11 also disable the send button through Send_OK.
    /// </summary>
    private void Kakao_Invite_fail(string error_code, string kakao_error_message )
    {
        string str = string.Empty;
        string gameMessage   = string.Empty;
        // The friend is looked up for its nickname, which several codes insert into their message.
        KakaoFriends.Friend friend = KakaoFriends.Instance.FindFriend(KaKaoChannelId);
        string nickName    = friend.nickname;

        switch (error_code)
        {
            case "8":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_8);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);

                Send_OK();
                break;
            case "10":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_10);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-9798":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M9798);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-500":
                // For -500 and unlisted codes, the text given by the caller is shown as it is.
                gameMessage = kakao_error_message;
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-451":
                str = StringManager.GetGameMessage( eGameMessage.MESSAGE_KAKAO_ERROR_M451 );
                gameMessage = string.Format(str, nickName);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);

                Send_OK();
                break;
            case "-400":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M400);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-200":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M200);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-100":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M100);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-32":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M32);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-31":
                str = StringManager.GetGameMessage( eGameMessage.MESSAGE_KAKAO_ERROR_M31 );
                gameMessage = string.Format(str, nickName);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);

                Send_OK();
                break;
            case "-17":
                str = StringManager.GetGameMessage( eGameMessage.MESSAGE_KAKAO_ERROR_M17 );
                gameMessage = string.Format(str, nickName);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);

                Send_OK();
                break;
            case "-16":
                str = StringManager.GetGameMessage( eGameMessage.MESSAGE_KAKAO_ERROR_M16 );
                gameMessage = string.Format(str, nickName);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);

                Send_OK();
                break;
            case "-15":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M15);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-14":
                str = StringManager.GetGameMessage( eGameMessage.MESSAGE_KAKAO_ERROR_M14 );
                gameMessage = string.Format(str, nickName);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);

                Send_OK();
                break;
            case "-13":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M13);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-12":
                gameMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M12);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            case "-11":
                str = StringManager.GetGameMessage( eGameMessage.MESSAGE_KAKAO_ERROR_M11 );
                gameMessage = string.Format(str, nickName);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);

                Send_OK();
                break;
            case "-10":
                str = StringManager.GetGameMessage( eGameMessage.MESSAGE_KAKAO_ERROR_M10 );
                gameMessage = string.Format(str, nickName);
                DynamicUIManager.ShowMessageBox(GameUtil.GetLineFeed(gameMessage), eMessageBox.MSG_TYPE_OK);
                break;
            default:
                DynamicUIManager.ShowMessageBox(kakao_error_message, eMessageBox.MSG_TYPE_OK);
                break;
        }
        // Hides the loading icon once the error is shown.
        DataLoadingIcon.ShowLoadingIcon(false);
    }
    #endregion

    /// <summary>
    /// Fills the last-login unit strings and sets the fixed texts of buttons and tags by their
    /// child paths under this row.
    /// </summary>
    private void SetLabelString()
    {
        // The order days, hours, minutes must match the index slots used by
        // GetLastLoginTimeString.
        time_name.Add(StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS) + " ");
        time_name.Add(StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS) + " ");
        time_name.Add(StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " ");

        // Each path must exist under this row for its label to receive the text.
        GameUtil.FindUILabelAndSetText(this.transform, "Group_Ranking/Button_GuildVisit/Label", StringManager.GetUIString(eUIString.UISTRING_VISIT) );
        GameUtil.FindUILabelAndSetText(this.transform, "Group_Guild/Button_GuildVisit/Label", StringManager.GetUIString(eUIString.UISTRING_VISIT) );
        GameUtil.FindUILabelAndSetText(this.transform, "Group_Guild/Button_JoinCancel/Label", StringManager.GetUIString(eUIString.UISTRING_JOIN_CANCEL) );

        // 승인 수락
        GameUtil.FindUILabelAndSetText( this.transform, "Group_Guild/Button_Agreement/Button_JoinAgree/Label", StringManager.GetUIString(eUIString.UISTRING_AGREE) );
        GameUtil.FindUILabelAndSetText( this.transform, "Group_Guild/Button_Agreement/Button_JoinDisagree/Label", StringManager.GetUIString( eUIString.UISTRING_DISAGREE) );

        GameUtil.FindUILabelAndSetText(this.transform, "Group_Member/Button_Admin/Label", StringManager.GetUIString(eUIString.UISTRING_ADMIN) );

        // 가입 신청요청관련
        GameUtil.FindUILabelAndSetText( this.transform, "Group_Member/Button_Agreement/Button_JoinAgree/Label", StringManager.GetUIString(eUIString.UISTRING_AGREE) );
        GameUtil.FindUILabelAndSetText( this.transform, "Group_Member/Button_Agreement/Button_JoinDisagree/Label", StringManager.GetUIString(eUIString.UISTRING_DISAGREE) );
        GameUtil.FindUILabelAndSetText( this.transform, "Group_Member/SignUpRequest/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_GRADE_JOINAGREEWAIT) );

        GameUtil.FindUILabelAndSetText(this.transform, "Group_Member/Master/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_GUILDMASTER));
        GameUtil.FindUILabelAndSetText(this.transform, "Group_Member/MasterSUB/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_GUILDMASTERSUB));

        GameUtil.FindUILabelAndSetText(this.transform, "Group_Member/Group_GuildShip/Button_Visit/Label", StringManager.GetUIString(eUIString.UISTRING_VISIT));
    }

    static Dictionary<string, int> ut;

    /// <summary>
    /// Days, hours and minutes slots, shared across calls to GetLastLoginTimeString.
    /// </summary>
    private int[] index = new int[3];

    /// <summary>
    /// Found in Awake by name. Each layout has a with-guild and a no-guild count label.
    /// </summary>
    UILabel Ranking_MemberCount;
    UILabel Ranking_MemberCountNoGuild;
    UILabel Guild_MemberCount;
    UILabel Guild_MemberCountNoGuild;
}
