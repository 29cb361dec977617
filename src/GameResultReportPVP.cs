/*
 * Drives the screen shown after a PVP match and the "play again" flow that starts the next match.
 * On wake it caches child widgets and fills every caption, the victory or defeat text, the rating
 * change and the win streak from RecvGlobalValue. The public SetRewardItemUI and SetRsult then add
 * the friendship reward and, outside guild mode, start the first-time tutorial. Play again runs
 * OnPlayAgain → PVPStart → OnClickStartSuccess, which posts Packet_PKStart. Recv_Packet_PKStart
 * builds the AI opponent and opens the loading panel, and StartPVPScene then switches scenes.
 * These steps share the flags m_bSendPVPGetPool, bMatchOk, bPvpDummyMatch and pvpLoadingComplete;
 * ResetButton clears all of them except pvpLoadingComplete.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using System;
using System.Text;

public class GameResultReportPVP : MonoBehaviour
{

    private GameResultGuide tutorial_guide;
    public GameObject m_guide;
    private bool isTutorial;
    /// <summary>
    /// Built fresh in SetRsult and filled by SetTutorial with one step per entry of
    /// tutorialPointButton.
    /// </summary>
    private List<TutorialProgress> tutorialList;
    /// <summary>
    /// Order matters: each button's list index becomes its step's TutorialIndex, and the entry at
    /// index 1 is dimmed.
    /// </summary>
    public List<GameObject> tutorialPointButton;

    private Transform m_transButtonReady = null;
    private Transform m_transButtonPlayAgain = null;

    public GameObject rewardItem = null;
    public GameObject rewardNPC = null;
    public Transform m_transRewardEffect = null;
    public Transform m_transResultTitleEffect = null;
    public float m_fTitleEffectDelay = 0.0f;

    public GameObject StartCostEffectPrefab = null;

    private bool m_bCloseStage = false;

    private UIGrid m_gridRewardItem = null;
    private UIGrid m_gridRewardEffect = null;

    /// <summary>
    /// Uniform scale applied on all three axes to every reward item that InitRewardItem parents
    /// under the grid.
    /// </summary>
    private float rewardItem_size = 0.47f;

    /// <summary>
    /// Friendship points granted by this match, set by SetRewardItemUI and shown by
    /// SetFriendPointInfo; a value of -1 or lower means no reward item is created.
    /// </summary>
    int m_iGetFriendShip = 0;

    // Victory
    public Color colorVictory;
    // Lose
    public Color colorLose;

    /// <summary>
    /// Static handle set in Awake and cleared in OnDestroy, so it points at the result screen that
    /// woke most recently.
    /// </summary>
    public static GameResultReportPVP instance = null;

    public UIAtlas IngameAtlas;

    private void Awake()
    {
        instance = this;

        FindChild();
        SetLabels();
    }

    private void FindChild()
    {
        // Paths are relative to this object. The Ready button is hidden in guild mode, and the
        // Play Again button is the anchor for the start-cost effect.
        m_transButtonReady = GameUtil.FindChildRecursiveType<Transform>(GetComponent<Transform>(), "Group_MainButton/Button_Ready");
        m_transButtonPlayAgain = GameUtil.FindChildRecursiveType<Transform>(GetComponent<Transform>(), "Group_MainButton/Button_PlayAgain");

        m_gridRewardItem = GameUtil.FindChildRecursiveType<UIGrid>(GetComponent<Transform>(), "Group_Reward/Grid_Reward");
        m_gridRewardEffect = GameUtil.FindChildRecursiveType<UIGrid>(GetComponent<Transform>(), "Group_Reward/Grid_RewardEffect");
    }

    private void SetLabels()
    {
        UILabel caption = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Reward/Label_RewardCaption");
        GameUtil.SetLabelText(caption, StringManager.GetUIString(eUIString.UISTRING_GETREWARD));

        UILabel myRecord = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_MyRecord");
        GameUtil.SetLabelText(myRecord, StringManager.GetUIString(eUIString.UISTRING_STAGE_RECORD));

        UILabel pvpResultCaption = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_PVPResultCaption");
        GameUtil.SetLabelText(pvpResultCaption, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_TITLE));

        UILabel rankPointCaption = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_RankPointCaption");
        GameUtil.SetLabelText(rankPointCaption, StringManager.GetUIString(eUIString.UISTRING_PVPRESULT_RATING_CAPTION));

        UILabel getRankPointCaption = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_GetRankPointCaption");
        GameUtil.SetLabelText(getRankPointCaption, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_RATING));

        UILabel straightVictoriesCaption = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_StraightVictoriesCaption");
        GameUtil.SetLabelText(straightVictoriesCaption, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_VICTORIES_BONUS));

        UILabel PVPReady = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_MainButton/Button_Ready/Label_Ready");
        GameUtil.SetLabelText(PVPReady, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_PVPREADY));

        UILabel PVPAgain = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_MainButton/Button_PlayAgain/Label_PlayAgain");
        GameUtil.SetLabelText(PVPAgain, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_VICTORIES));


        string strResultIcon = string.Empty;
        Color color;
        // One flag picks both the result text and its colour, so a victory always shows
        // colorVictory.
        if (RecvGlobalValue.g_bIsVictory == true)
        {
            strResultIcon = StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_VICTORIES_ICON);
            color = colorVictory;
        }
        else
        {
            strResultIcon = StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_LOSE_ICON);
            color = colorLose;
        }

        UILabel PVPResult = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_PVPResult");
        GameUtil.SetLabelText(PVPResult, strResultIcon);
        PVPResult.color = color;


        // Rating change is the current rating minus the rating StartPVPScene stored before the
        // match; for example, 1070 now and 1050 before gives +20.
        int addedRank = RecvGlobalValue.g_iPVPRating - RecvGlobalValue.g_iPVPPlayBeforeRating;

        UILabel rankPoint = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_RankPoint");

        // Only a positive change gets "+", because a negative int already prints its own minus
        // sign and zero gets neither. With before = 1050: +20 gives "1050(+20)", -15 gives
        // "1050(-15)" and 0 gives "1050(0)".
        string strPlus = string.Empty;
        if (addedRank > 0)
        {
            strPlus = "+";
        }

		string strAfterRank = RecvGlobalValue.g_iPVPPlayBeforeRating + "(" + strPlus + addedRank + ")";
		GameUtil.SetLabelText(rankPoint, string.Format(StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_SCORE), strAfterRank));

        UILabel getRankPoint = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_GetRankPoint");
        // The same format string is applied to the raw delta, so this label has no "+" on gains.
        GameUtil.SetLabelText(getRankPoint, string.Format(StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_SCORE), addedRank));

        UILabel straightVictories = GameUtil.FindChildRecursiveType<UILabel>(GetComponent<Transform>(), "Group_Record/Label_StraightVictories");
        GameUtil.SetLabelText(straightVictories, string.Format(StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_WINNING_STREAK), RecvGlobalValue.g_iWinningCount));
    }

    //보상
    public void SetRewardItemUI(int getFriendPoint)
    {
        m_iGetFriendShip = getFriendPoint;

        // The check is > -1, so a grant of 0 still produces an item that shows 0.
        if (m_iGetFriendShip > -1)
        {
            GameObject coinItem = CreateRewardItem(RewardType.FriendShip);
            InitRewardItem(coinItem);
            SetFriendPointInfo(coinItem);
        }

        // Runs even when no item was added, so both grids are laid out in every case.
        SetGrid();
    }

    private GameObject CreateRewardItem(RewardType type)
    {
        GameObject item;
        // The NPC variant gets its drag-scroll and collider switched on after instantiation; every
        // other type uses the rewardItem prefab as is.
        if (type == RewardType.NPC)
        {
            item = Instantiate(rewardNPC) as GameObject;

            item.GetComponent<UIDragScrollView>().enabled = true;
            item.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            item = Instantiate(rewardItem) as GameObject;
        }

        return item;
    }

    private Transform InitRewardItem(GameObject objItem)
    {
        Transform tr_item = objItem.transform;

        // Parenting under the reward grid lets SetGrid's Reposition place the item; the zero
        // position is only its starting point.
        tr_item.parent = m_gridRewardItem.transform;
        tr_item.localPosition = Vector3.zero;
        tr_item.localScale = new Vector3(rewardItem_size, rewardItem_size, rewardItem_size);

        return tr_item;
    }

    private void SetFriendPointInfo(GameObject objItem)
    {
        Transform tr_item = objItem.transform;

        UILabel label_name = tr_item.FindChild("UILabel_Name").GetComponent<UILabel>();
        UILabel label_count = tr_item.FindChild("UILabel_Title").GetComponent<UILabel>();
        UISprite sprite = tr_item.FindChild("UISprite").GetComponent<UISprite>();
        UISprite sprite_Grade = tr_item.FindChild("Sprite_Grade").GetComponent<UISprite>();

        int nCount = m_iGetFriendShip;

        GameUtil.SetLabelText(label_count, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_15));

        // "N0" prints the count with group separators and no decimals, e.g. 1500 becomes "1,500"
        // under a culture that uses commas.
        GameUtil.SetLabelText(label_name, nCount.ToString("N0"));

        GameUtil.SetUISprite(sprite, "friend_ship_icon2");

        // The grade sprite is hidden when the prefab has one; the other three children are used
        // without a null check.
        if (sprite_Grade != null)
        {
            sprite_Grade.gameObject.SetActive(false);
        }
    }

    private void SetGrid()
    {
        if (m_gridRewardItem != null)
        {
            m_gridRewardItem.Reposition();
        }

        if (m_gridRewardEffect != null)
        {
            m_gridRewardEffect.Reposition();
        }
    }

    public void SetRsult(bool isGuild)
    {
        bool result = RecvGlobalValue.g_bIsVictory;

        IsGPVP = isGuild;
        if (!IsGPVP)
        {
            // The tutorial runs when TutorialStart reports false for the PVPResult tutorial.
            isTutorial = !LocalDataUtil.TutorialStart(TutorialType.PVPResult);
            if (isTutorial == true)
            {
                tutorialList = new List<TutorialProgress>();
                // Reuses the guide owned by GameManager when there is one; otherwise it
                // instantiates m_guide under the "AnchorBottomRight" object at unit scale.
                if (GameManager.instance != null && GameManager.instance.m_guide != null)
                {
                    tutorial_guide = GameManager.instance.m_guide.GetComponent<GameResultGuide>();
                }
                else
                {
                    GameObject go_guide = (GameObject)Instantiate(m_guide);
                    go_guide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
                    go_guide.transform.localScale = Vector3.one;
                    tutorial_guide = go_guide.GetComponent<GameResultGuide>();
                }
                SetTutorial();
            }
        }
        // In guild mode the tutorial is never set up and the Ready button is hidden.
        if (IsGPVP)
        {
            m_transButtonReady.gameObject.SetActive(false);
        }
    }

    private void SetTutorial()
    {
        for (int i = 0; i < tutorialPointButton.Count; i++)
        {
            TutorialProgress newData = new TutorialProgress();
            newData.TutorialIndex = i;
            newData.button_Background = tutorialPointButton[i];
            newData.startDefineIndex = 329;
            newData.wildCard_name = string.Empty;
            // Only the second step (i == 1) is dimmed; every step shares the same startDefineIndex
            // and an empty wildcard name.
            if (i == 1)
            {
                newData.isDimmed = true;
            }

            tutorialList.Add(newData);
        }

        // Hands the finished list to the guide and starts at step 0.
        tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.PVPResult, null);
    }

    //PLAY AGAIN
    public void OnPlayAgain()
    {
        // With no PVP life left, the player gets a shop prompt instead of a match.
        if (RecvGlobalValue.g_PVPInfo[(int)PVPInfo.Life] > 0)
        {
            bool success = true;

            GlobalData FriendPointMax;
            // Both global-table lookups must succeed for the friendship-cap check; if either
            // fails, the check is skipped and the match starts at once.
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_FriendShip_Point_Max, out FriendPointMax) == false)
            {
                success = false;
            }

            GlobalData PointWinPlus;
            if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_PVP_Win_RewardGold, out PointWinPlus) == false)
            {
                success = false;
            }

            if (success == true)
            {
                // During the tutorial the cap warning is skipped.
                if (isTutorial == true)
                {
                    PVPStart();
                }
                else
                {
                    // Warns when a win reward would push friendship points to or past the cap; for
                    // example, 95 points plus a reward of 10 against a cap of 100 gives 105 ≥ 100,
                    // so the two-button balloon appears.
                    if ((RecvGlobalValue.g_kRecvUserData.iFriendPoint + (int)PointWinPlus.Value) >= (int)FriendPointMax.Value)
                    {
                        string message = StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_PVP_POINT_CHECK);
                        string btn_cancel = StringManager.GetUIString(eUIString.UISTRING_BUTTON5);
                        string btn_Use = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
                        // Cancel only hides the balloon, while the use button still calls
                        // PVPStart.
                        DynamicBallonMsg.ShowBallonBoxTwoBtn(message, btn_cancel, btn_Use, new ButtonCallbackFun(DynamicBallonMsg.HideBallonBox), new ButtonCallbackFun(PVPStart));
                    }
                    else
                    {
                        PVPStart();
                    }
                }
            }
            else
            {
                PVPStart();
            }
        }
        else
        {
            string message2 = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
            string goodsnum_text = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
            string title = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE);
            // The shop button goes through GotoEtcShop; the other button hides the box.
            DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(title, CashUseType.PVPPoint, message2, goodsnum_text, GotoEtcShop, new ButtonCallbackFun(DynamicSingleIconMsg.HideIconBox));
        }
    }

    public void OnButtonClose()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
        GameFramework.Instance.Panel_close("PVP", PanelType.None);
    }

    public void CloseCallBack()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

        // Guild matches return to the guild war lobby. Normal matches go back to the main scene
        // with the PVP panel reserved.
        if (IsGPVP)
        {
            GameFramework.Instance.GotoScene("SceneGuildWarLobby", false, false);
        }
        else
        {
            // The tutorial guide is advanced before leaving, so that step counts as done.
            if (isTutorial == true)
            {
                tutorial_guide.NextTutorial();
            }

            // reservedPanel is set before GotoScene so the value is already in place when the
            // scene change starts.
            SceneMain.reservedPanel = PanelType.PVP;
            GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
        }
        // Destroying this object runs OnDestroy, which clears the static instance.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }

    private void GotoEtcShop()
    {
        // All shop and map-panel static fields are set before the scene change, and the PVP panel
        // is reserved as the place to return to.
        DungeonMapPanel.isArea = false;
        DungeonMapPanel.isReady = false;
        DungeonMapPanel.reservedPanel = PanelType.PVP;
        SceneShop.reservedCategory = ShopCategoryType.Etc;
        GameFramework.Instance.GotoScene("SceneShop", false, false);
    }



    //pvpStart//////////////////////////////////////////////////////////////////////
    bool m_bSendPVPGetPool;


    private void PVPStart()
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        if (m_bSendPVPGetPool == false)
        {
            DataLoadingIcon.ShowLoadingIcon(true, -100);
            m_bSendPVPGetPool = true;

            // When connected, a TCP pool request goes out and a fallback coroutine starts. Without
            // a connection, a dummy match (seq 0) starts at once.
            if (CalnoLia.Client.IsConnected())
            {
                TcpPacketSend.kInst.Send_CLIENT_GET_PVPPOOL_REQ();

                StartCoroutine(PVPDummyMatchDelay());
            }
            else
            {
                OnClickStartSuccess(0, 0);
            }
        }
    }

    /// <summary>
    /// bMatchOk is set by a start with a non-zero seq, and bPvpDummyMatch by a start with seq 0.
    /// Either one makes later OnClickStartSuccess calls return early until ResetButton clears both.
    /// </summary>
    bool bPvpDummyMatch = false;
    bool bMatchOk = false;

    /// <summary>
    /// Set true by OpenPVPLoadingPanel; ResetButton leaves it unchanged.
    /// </summary>
    bool pvpLoadingComplete = false;

    IEnumerator PVPDummyMatchDelay()
    {
        var helper = new TimeHelper();

        while (pvpLoadingComplete == false)
        {
            // A real match already arrived, so the coroutine ends without the dummy fallback.
            if (bMatchOk == true)
            {
                yield break;
            }

            // After the TimeHelper's elapsed value passes 5000 with no match, the loop gives up
            // and falls back to a dummy match.
            if (helper.GetElapsedTimeInt() > 5000)
            {
                break;
            }

            yield return new WaitForSeconds(0.1f);
        }

        // Also reached once pvpLoadingComplete turns true; by then bMatchOk or bPvpDummyMatch is
        // set, so this call returns early.
        OnClickStartSuccess(0, 0);
    }

    /// <summary>
    /// The last match keys are kept so RestartFunc can resend the same start request after a
    /// failure.
    /// </summary>
    private long key_seq = 0;
    private long key_dbno = 0;


    public void OnClickStartSuccess(Int64 iSeq, int iDB)
    {
        // The tutorial guide is hidden and dropped even when the call returns early below.
        if (tutorial_guide != null)
        {
            tutorial_guide.HideTutorial();
            tutorial_guide = null;
        }

        if (bMatchOk == true)
        {
            return;
        }

        if (bPvpDummyMatch == true)
        {
            return;
        }

        // A seq of 0 marks a dummy match, and that 0 is also stored as the enemy user key.
        if (iSeq != 0)
        {
            bMatchOk = true;
        }
        else
        {
            bPvpDummyMatch = true;
        }

        key_seq = iSeq;
        key_dbno = iDB;

        RecvGlobalValue.g_lPVPUserKey = iSeq;

        // The start request is sent only when g_bIsNetwork is true; both the success and failure
        // callbacks come from WebPacketModule.
        if (GlobalVersionDefine.g_bIsNetwork == true)
        {
            string URL = "Packet_PKStart";
            string bodyData = null;

            {
                JSONObject body = new JSONObject();
                body.Add("PKUSERKEY", new JSONValue(key_seq));
                body.Add("PKUSERDB", new JSONValue(key_dbno));

                body.Add("USERKEY", new JSONValue(RecvGlobalValue.g_iUserID));
                body.Add("USERDB", new JSONValue(RecvGlobalValue.g_iUserDBID));
                body.Add("SESSION", new JSONValue(RecvGlobalValue.g_iSessionID));

                bodyData = body.ToString();
            }

            Debug.Log(URL);

            WebPacketModule.kInst.SendPacket(URL, bodyData, new RecvCallbackFun(Recv_Packet_PKStart), new RecvCallbackFun(Recv_Packet_PKStart_Fail_func));
        }
    }

    void Recv_Packet_PKStart(string packet)
    {
        Debug.Log(packet);

        // The loading icon is hidden as soon as any reply arrives, before the result is checked.
        DataLoadingIcon.ShowLoadingIcon(false, -100);

        JSONObject packetData3 = JSONObject.Parse(packet);
        if (packetData3 != null)
        {
            int result0 = 0;

            // When "result" is absent, result0 stays 0.
            if (packetData3.ContainsKey("result") == true)
                result0 = (int)packetData3.GetNumber("result");

            if (result0 == (int)eERROR_CODE.SUCCESS)
            {
                ActionManager.kInst.Play(eGameEventAction.Action_PVP);

                // pvplife, playkey, playerid and rank are read without a ContainsKey check. The
                // optional fields below keep their earlier values when absent.
                RecvGlobalValue.g_PVPInfo[(int)PVPInfo.Life] = (int)packetData3.GetNumber("pvplife");

                if (packetData3.ContainsKey("lastpvplifedate") == true)
                {
                    RecvGlobalValue.g_tPVPLifeRegenTime = DateTime.Parse(packetData3.GetString("lastpvplifedate"));
                }

                RecvGlobalValue.g_lPlayKey = (Int64)packetData3.GetNumber("playkey");

                enemyID = (int)packetData3.GetNumber("playerid");
                enemyRank = (int)packetData3.GetNumber("rank");

                // Rating changes only when the key is present, and a value of 0 or below becomes
                // 1000; for example, a reply of -5 shows as 1000.
                if (packetData3.ContainsKey("rating") == true)
                {
                    enemyRating = (int)packetData3.GetNumber("rating");

                    if (enemyRating <= 0)
                    {
                        enemyRating = 1000;
                    }
                }

                if (packetData3.ContainsKey("maxvictory") == true)
                {
                    enemyMaxVictory = (int)packetData3.GetNumber("maxvictory");
                }

                // The nickname comes as Base64 UTF-8 in "nickname". If Base64 decoding throws
                // FormatException, the plain "nick_name" field is used instead.
                try
                {
                    string base64data = packetData3.GetString("nickname");

                    byte[] data = Convert.FromBase64String(base64data);
                    enemyNickName = System.Text.Encoding.UTF8.GetString(data);
                }
                catch (System.FormatException)
                {
                    enemyNickName = packetData3.GetString("nick_name");
                }

                RecvGlobalValue.g_strEnemyNickName = enemyNickName;
                RecvGlobalValue.g_strEnemyPvpRank = enemyRank;

                if (packetData3.ContainsKey("profile_url") == true)
                {
                    enemyImgURL = packetData3.GetString("profile_url");
                }

                Dictionary<long, RecvItemData> itemList = null;

                // Without an "items" key, itemList stays null and is passed as null to the AI
                // player builder.
                if (packetData3.ContainsKey("items") == true)
                {
                    itemList = new Dictionary<long, RecvItemData>();

                    JSONArray itemDataArray = packetData3.GetArray("items");
                    RecvGlobalValue.SetRecvItemData(itemDataArray, itemList);
                }

                Dictionary<long, RecvNpcData> npcDataList = null;

                if (packetData3.ContainsKey("npcs") == true)
                {
                    npcDataList = new Dictionary<long, RecvNpcData>();

                    JSONArray data = packetData3.GetArray("npcs");

                    // An empty "npcs" array is replaced by PVPInfoPanel's dummy NPCs, so the
                    // opponent gets a team.
                    if (data.Length == 0)
                    {
                        data = PVPInfoPanel.GetDummyNpcs();
                    }

                    RecvGlobalValue.SetRecvNpcData(data, npcDataList);
                }

                int wingId = 0;
                if (packetData3.ContainsKey("wing") == true)
                {
                    wingId = (int)packetData3.GetNumber("wing");
                }

                // The previous AI player is cleared before the opponent is built, using slot 0 and
                // the wing id (0 when absent).
                RecvGlobalValue.ClearAIPlayer();
                RecvGlobalValue.GenerateAIPlayerFromRecvData(0, enemyID, itemList, npcDataList, enemyNickName, 0, wingId);


                if (StartCostEffectPrefab != null)
                {
                    GameObject effectObj = (GameObject)Instantiate(StartCostEffectPrefab);

                    // If the Play Again button has no parent, the button itself hosts the effect.
                    if (m_transButtonPlayAgain != null)
                    {
                        Transform parentBundle = m_transButtonPlayAgain.parent;
                        if (parentBundle == null)
                            parentBundle = m_transButtonPlayAgain;

                        // The effect takes the host's layer and its parent, and sits at the
                        // button's local position.
                        GlobalUtils.SetLayer(effectObj, parentBundle.gameObject.layer);

                        effectObj.transform.parent = parentBundle;
                        effectObj.transform.localPosition = m_transButtonPlayAgain.localPosition;
                        effectObj.transform.localScale = Vector3.one;

                        // The cost effect opens the loading panel through its callback. Without
                        // the prefab or the button, the panel opens directly.
                        effectObj.GetComponent<StartCostEffect>().SetCost("PVP", 1, OpenPVPLoadingPanel);
                    }
                    else
                        OpenPVPLoadingPanel();
                }
                else
                    OpenPVPLoadingPanel();

                // Started on all three paths; it waits until OpenPVPLoadingPanel sets
                // pvpLoadingComplete.
                StartCoroutine(StartPVPScene());
            }
            else if (result0 == (int)eERROR_CODE.SUCCESS_OTHER)
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (result0 == (int)eERROR_CODE.EXCEPTION_LOGIN)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else if (result0 == (int)eERROR_CODE.FAIL_TICKET_LIFE_ZERO)
            {
                string message = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                string goodsnum_text = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
                string title = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE);

                DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(title, CashUseType.PVPPoint, message, goodsnum_text, GotoEtcShop,
                        new ButtonCallbackFun(DynamicSingleIconMsg.HideIconBox));

                // ResetButton clears the send and match flags so the player can tap Play Again
                // again.
                ResetButton();
            }
            else
            {
                //?? 기타오류
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK);
                ResetButton();
            }
        }
        else
        {
            // When the reply can't be parsed, the OK button closes the PVP panel.
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, OnButtonClose);
            ResetButton();
        }
    }

    void Recv_Packet_PKStart_Fail_func(string packet)
    {
        // The flags are reset first so that RestartFunc's call to OnClickStartSuccess passes the
        // bMatchOk and bPvpDummyMatch guards.
        ResetButton();
        GameFramework.Instance.RetryCall(RestartFunc);
    }

    void RestartFunc()
    {
        // Resends with the stored keys; key_dbno is narrowed back to int.
        OnClickStartSuccess(key_seq, (int)key_dbno);
    }
    //pvpStart//////////////////////////////////////////////////////////////////////

    void ResetButton()
    {
        DataLoadingIcon.ShowLoadingIcon(false, -100);
        m_bSendPVPGetPool = false;
        // g_bPacketLoad is also cleared here.
        RecvGlobalValue.g_bPacketLoad = false;

        bMatchOk = false;
        bPvpDummyMatch = false;
    }

    private int enemyID = 0;
    private string enemyNickName;
    private int enemyMaxVictory = 0;
    private int enemyRating = 0;
    private int enemyRank = 0;
    private string enemyImgURL = null;

    bool IsGPVP = false;

    public GameObject objPVPLoading = null;

    void OpenPVPLoadingPanel()
    {
        GameObject goPVPLoading = (GameObject)Instantiate(objPVPLoading);
        goPVPLoading.GetComponent<PVPLoadingPanel>().ShowPVPLoading(enemyID, enemyNickName, enemyRating, enemyMaxVictory, enemyRank, enemyImgURL);

        // Unblocks both StartPVPScene and PVPDummyMatchDelay, which poll this flag.
        pvpLoadingComplete = true;
    }

    private IEnumerator StartPVPScene()
    {
        // The match music starts at once, while the loading panel is still pending.
        SoundManager.kInst.PlayBGM(BGMType.Stage, "31_DarkDungeon", false, true, true);


        while (pvpLoadingComplete == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // The loading panel stays up for 3 seconds after it opens before the scene change.
        yield return new WaitForSeconds(3.0f);

		// The send flag is cleared before leaving, so the next result screen can send a new
		// request.
		m_bSendPVPGetPool = false;

        GameFramework.Instance.GotoScene("PVP_01", false, false);

		// After one frame the current rating is saved as the before-match rating, with 0 or below
		// stored as 1000. The next result screen subtracts this value in SetLabels to show the
		// change.
		yield return null;

        RecvGlobalValue.g_iPVPPlayBeforeRating = (RecvGlobalValue.g_iPVPRating <= 0) ? 1000 : RecvGlobalValue.g_iPVPRating;

        GameManager.g_eGameMode = eGAMEMODE.PVP;
        TopMenuPanel.Show(false);
    }

    public void OnClickStartFailed()
    {
        // Only the send flag is cleared here; bMatchOk and bPvpDummyMatch keep their values.
        m_bSendPVPGetPool = false;

        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PVP_NOTFIND_TARGET, eMessageBox.MSG_TYPE_OK);

        DataLoadingIcon.ShowLoadingIcon(false, -100);
    }
}
