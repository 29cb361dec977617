/*
 * Drives the panel shown after a PVP match. It fills the rating, win/lose and gold labels from
 * RecvGlobalValue, may start a result tutorial, and lets the player leave or queue straight into
 * another match. Queuing runs OnButtonVictories, which sends a TCP match-pool request and starts
 * PVPDummyMatchDelay. Either a call to the public OnClickStartSuccess with a nonzero seq, or the
 * delay's own call with zeros, posts a Packet_PKStart web request. Recv_Packet_PKStart builds the
 * AI opponent from the reply and opens the loading panel, and StartPVPScene waits for
 * pvpLoadingComplete before loading the PVP scene. The flags m_bEnableButton, m_bSendPVPGetPool,
 * bMatchOk and bPvpDummyMatch block duplicate requests across these steps, and ResetButton clears
 * them on the failure paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class PVPResultInfo : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it holds the most recently awakened panel while
    /// that panel is alive.
    /// </summary>
    public static PVPResultInfo instance = null;

    public GameObject objPVPLoading;
	public GameObject StartCostEffectPrefab;
    /// <summary>
    /// False while a close or a match start is in progress; CloseCallBack and OnButtonVictories
    /// check it to ignore repeated clicks.
    /// </summary>
    bool m_bEnableButton = true;
    Transform resultInfo;
    Transform PVPStartButton;

    UILabel Rating_total;
    UILabel Rating_score;

    UILabel icon_label;
	
	UILabel reward_gold;

    int enemyID;
    string enemyNickName;
    int enemyMaxVictory;
    int enemyRating;
    int enemyRank;
    string enemyImgURL;
    GameObject Model_Object;

    bool IsGPVP = false;
    /// <summary>
    /// Set once the match-pool request has gone out, so a second Victories click sends nothing
    /// until ResetButton or StartPVPScene clears it.
    /// </summary>
    bool m_bSendPVPGetPool = false;
	
	public GameObject m_guide;
	private bool isTutorial;
	private GameResultGuide tutorial_guide;
	private List<TutorialProgress> tutorialList = null;
	public List< GameObject > tutorialPointButton;
	
    void Awake()
    {
        instance = this;
        // Registers the panel with GameFramework's panel stack before the child lookups below,
        // which rely on fixed child names in the prefab hierarchy.
        GameFramework.Instance.Panel_add(this.gameObject);
        resultInfo = this.transform.FindChild("Group_ResultInfo");
        Rating_total = resultInfo.FindChild("Label_TotalScore").GetComponent<UILabel>();
        Rating_score = resultInfo.FindChild("Label_Score").GetComponent<UILabel>();
        icon_label = resultInfo.FindChild("Label_Victory").GetComponent<UILabel>();
		reward_gold = resultInfo.FindChild("Label_RewardGold").GetComponent<UILabel>();
        Model_Object = this.transform.FindChild("Group_PlayerImage").gameObject;
        PVPStartButton = resultInfo.FindChild("Button_Victories");

        UILabel Label_Title = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Title");
        GameUtil.SetLabelText(Label_Title, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_TITLE));
        UILabel Label_Ready = GameUtil.FindChildRecursiveType<UILabel>(resultInfo, "Button_Ready/Label");
        GameUtil.SetLabelText(Label_Ready, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_PVPREADY));
        UILabel Label_GotoPVP = GameUtil.FindChildRecursiveType<UILabel>(resultInfo, "Button_Victories/Label");
        GameUtil.SetLabelText(Label_GotoPVP, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_VICTORIES));
        UILabel Label_Rating = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_RatingCaption");
        GameUtil.SetLabelText(Label_Rating, StringManager.GetUIString(eUIString.UISTRING_PVPRESULT_RATING_CAPTION));
    }

    void OnDestroy()
    {
        instance = null;
    }
	
	/// <summary>
	/// Builds one TutorialProgress per entry in tutorialPointButton, indexed by position, and only
	/// the second step (i == 1) is dimmed. It then hands the list to the guide starting at step 0.
	/// tutorialList must already exist, which setResult ensures.
	/// </summary>
	private void SetTutorial() {
		for (int i = 0; i < tutorialPointButton.Count; i++) {
			TutorialProgress tutorialProgress = new TutorialProgress();
			tutorialProgress.TutorialIndex = i;
			tutorialProgress.button_Background = tutorialPointButton[i];
			tutorialProgress.startDefineIndex = 329;
			tutorialProgress.wildCard_name = string.Empty;
			
			if (i == 1) tutorialProgress.isDimmed = true;
			
			tutorialList.Add(tutorialProgress);
		}			
		tutorial_guide.SetTutorialProgress(tutorialList, 0, TutorialType.PVPResult);				
	}
	
    /// <summary>
    /// Guild results skip the tutorial and hide the Victories button. The default pvpWinGold of 0
    /// leaves the gold label empty.
    /// </summary>
    public void setResult(bool isGuild, int pvpWinGold = 0)
    {
        IsGPVP = isGuild;

        if (!IsGPVP)
        {
			// The tutorial runs when TutorialStart(PVPResult) returns false.
			isTutorial = !LocalDataUtil.TutorialStart(TutorialType.PVPResult);
	
			if (isTutorial) {
				tutorialList = new List<TutorialProgress>();
				// Reuses the guide already held by GameManager when there is one. Otherwise it
				// instantiates m_guide under AnchorBottomRight with unit scale.
				if (GameManager.instance != null && GameManager.instance.m_guide != null) {
					tutorial_guide = GameManager.instance.m_guide.GetComponent<GameResultGuide>();				
				} else {				
					GameObject guide_obj = (GameObject)Instantiate(m_guide);
					guide_obj.transform.parent = GameObject.Find("AnchorBottomRight").transform;
					guide_obj.transform.localScale = Vector3.one;
					
					tutorial_guide = guide_obj.GetComponent<GameResultGuide>();
				}				
				SetTutorial();
			}			
        }
		
        if (IsGPVP)
        {
            resultInfo.FindChild("Button_Victories").gameObject.SetActive(false);
        }

        //승/패
        bool _VictoryResult = RecvGlobalValue.g_bIsVictory;

        string ui_TotalRatingScore = StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_TOTALRATING);
        // N0 adds group separators and no decimals, e.g. a rating of 12345 shows as 12,345 in an
        // en-US culture.
        string totalRating = string.Format(ui_TotalRatingScore, RecvGlobalValue.g_iPVPRating.ToString("N0"));
        Rating_total.text = totalRating;

        ui_TotalRatingScore = StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_RATING);
        // Shows the change since the rating recorded in StartPVPScene, e.g. 1230 now against 1200
        // before gives 30, and a loss gives a negative number.
        totalRating = string.Format(ui_TotalRatingScore, (RecvGlobalValue.g_iPVPRating - RecvGlobalValue.g_iPVPPlayBeforeRating).ToString("N0"));
        Rating_score.text = totalRating;


        //타이틀아래 라벨
        string message = string.Empty;

        if (_VictoryResult)
        {
            ui_TotalRatingScore = StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_VICTORIES_ICON);
            // Formatting with an empty argument array uses the text unchanged, so these strings
            // must contain no {n} placeholders.
            message = string.Format(ui_TotalRatingScore, new object[] { });
        }
        else
        {
            ui_TotalRatingScore = StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_LOSE_ICON);
            message = string.Format(ui_TotalRatingScore, new object[] { });
        }

        icon_label.text = message;
		
		if(pvpWinGold > 0) {
			// For example, 1500 gold shows as the GETGOLD string, then " : ", then 1,500.
			reward_gold.text = StringManager.GetUIString(eUIString.UISTRING_STAGE_GETGOLD) + " : " + pvpWinGold.ToString("N0");
		} else {
			reward_gold.text = string.Empty;
		}
    }

    void OnButtonClose()
    {
        GameFramework.Instance.Panel_close();
    }

    /// <summary>
    /// When a transition is already running, this only makes sure the panel is still last in
    /// prevPanelList, re-adding it if not, and returns. Otherwise it locks the buttons and goes to
    /// the guild war lobby or to the main scene with the PVP panel reserved, then destroys the
    /// panel.
    /// </summary>
    void CloseCallBack()
    {
        if (!m_bEnableButton)
        {
            if (!GameFramework.Instance.prevPanelList[GameFramework.Instance.prevPanelList.Count - 1].name.Contains(this.gameObject.name))
                GameFramework.Instance.Panel_add(this.gameObject);
            return;
        }

        m_bEnableButton = false;
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);

        if (IsGPVP)
        {
            GameFramework.Instance.GotoScene("SceneGuildWarLobby");
        }
        else
        {			
			if(isTutorial && tutorial_guide != null) // 튜토리얼 처리
			{
				// The tutorial is advanced before the scene change, while the guide still exists.
				tutorial_guide.NextTutorial();
			}
			
            SceneMain.reservedPanel = PanelType.PVP;
            GameFramework.Instance.GotoScene(SceneMain.sceneName);
        }
        Destroy(this.gameObject);
    }
    
    void GotoEtcShop()
    {
        // These static reservations are set before GotoScene so the shop opens on the Etc category
        // with the PVP panel reserved on DungeonMapPanel.
        DungeonMapPanel.isArea = false;
        DungeonMapPanel.isReady = false;
        DungeonMapPanel.reservedPanel = PanelType.PVP;
        SceneShop.reservedCategory = ShopCategoryType.Etc;

        GameFramework.Instance.GotoScene("SceneShop");
    }
    
    void OnButtonVictories()
    {
        if (!m_bEnableButton) return;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

        // At least one PVP life is required, otherwise the player is offered the shop.
        if (RecvGlobalValue.g_PVPInfo[(int)PVPInfo.Life] > 0)
        {
            if (!m_bSendPVPGetPool)
            {
                m_bEnableButton = false;
                DataLoadingIcon.ShowLoadingIcon(true);

                m_bSendPVPGetPool = true;

                // When connected, the TCP pool request is sent and the timeout coroutine races it.
                // Without a connection, the start goes ahead at once with seq 0.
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
        else
        {
            string Title = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
            string Cancel = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
            string BuyMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE);

            DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(BuyMessage, CashUseType.PVPPoint, Title, Cancel, GotoEtcShop, DynamicSingleIconMsg.HideIconBox);
        }
    }

    /// <summary>
    /// Polls every 0.1 s. It stops silently if a real match has already set bMatchOk. Once
    /// GetElapsedTimeInt passes 5000 ms, or the loading panel has opened, it falls through to a
    /// seq-0 start.
    /// </summary>
    IEnumerator PVPDummyMatchDelay()
    {
        TimeHelper helper = new TimeHelper();

        while (!pvpLoadingComplete)
        {
            //매칭이 빨리 되면 return
            //5초가 지나도 안되면 그냥 넘김
            if (bMatchOk)
                yield break;

            if (helper.GetElapsedTimeInt() > 5000)
                break;

            yield return new WaitForSeconds(0.1f);
        }

        OnClickStartSuccess(0, 0);
    }

    /// <summary>
    /// Set only by OpenPVPLoadingPanel. Both coroutines poll it.
    /// </summary>
    bool pvpLoadingComplete = false;

    /// <summary>
    /// bPvpDummyMatch marks a seq-0 start and bMatchOk a nonzero one. Either blocks further starts
    /// until ResetButton clears them.
    /// </summary>
    bool bPvpDummyMatch = false;
    bool bMatchOk = false;

    /// <summary>
    /// Kept so RestartFunc can resend the same start request after a failure.
    /// </summary>
    long key_seq = 0;
    long key_dbno = 0;

    /// <summary>
    /// The tutorial guide is hidden first, even when the flag checks then ignore the call. For
    /// example, iSeq 0 sets bPvpDummyMatch, and 5001 sets bMatchOk.
    /// </summary>
    public void OnClickStartSuccess(long iSeq, int iDB)
    {
        if (tutorial_guide != null)
        {
            tutorial_guide.HideTutorial();
            tutorial_guide = null;
        }

        if (bMatchOk) return;
        if (bPvpDummyMatch) return;

        if (iSeq != 0)
            bMatchOk = true;
        else
            bPvpDummyMatch = true;

        key_seq = iSeq;
        key_dbno = iDB;

        RecvGlobalValue.g_lPVPUserKey = iSeq;
        // Nothing is sent when g_bIsNetwork is false.
        if (GlobalVersionDefine.g_bIsNetwork)
        {
            //JSON으로 send req
            string packetID = "Packet_PKStart";
            string body = null;
            // The body carries the opponent's key and DB number plus the player's own user, DB and
            // session ids.
            JSONObject json = new JSONObject
            {
                {"PKUSERKEY", key_seq},
                {"PKUSERDB", key_dbno},
                {"USERKEY", RecvGlobalValue.g_iUserID},
                {"USERDB", RecvGlobalValue.g_iUserDBID},
                {"SESSION", RecvGlobalValue.g_iSessionID},
            };
            body = json.ToString();
            WebPacketModule.kInst.SendPacket(packetID, body, Recv_Packet_PKStart, Recv_Packet_PKStart_Fail_func);
        }
    }

    /// <summary>
    /// Result codes: 1 starts the match, -1 and -100 raise GameFramework exceptions, 100 offers the
    /// shop, and anything else shows an unknown-error box. A reply without a result key counts as
    /// 0.
    /// </summary>
    void Recv_Packet_PKStart(string packet)
    {
        Debug.Log(packet);

        DataLoadingIcon.ShowLoadingIcon(false);

        JSONObject Object = JSONObject.Parse(packet);

        if (Object != null)
        {
            int iResult = 0;
            if (Object.ContainsKey("result"))
                iResult = (int)Object.GetNumber("result");

            if (iResult == 1)
            {
                ActionManager.kInst.Play(eGameEventAction.Action_PVP, 0, 0, 0, 0);

                RecvGlobalValue.g_PVPInfo[(int)PVPInfo.Life] = (int)Object.GetNumber("pvplife");

                if (Object.ContainsKey("lastpvplifedate") == true)
                    RecvGlobalValue.g_tPVPLifeRegenTime = DateTime.Parse(Object.GetString("lastpvplifedate"));

                RecvGlobalValue.g_lPlayKey = (long)Object.GetNumber("playkey");

                enemyID = (int)Object.GetNumber("playerid");
                enemyRank = (int)Object.GetNumber("rank");
                // When rating is absent, the value from an earlier reply stays. A non-positive
                // rating becomes 1000, e.g. 0 gives 1000.
                if (Object.ContainsKey("rating"))
                {
                    enemyRating = (int)Object.GetNumber("rating");

                    if (enemyRating <= 0)
                        enemyRating = 1000;
                }
                if (Object.ContainsKey("maxvictory"))
                    enemyMaxVictory = (int)Object.GetNumber("maxvictory");

                // The nickname arrives Base64-encoded UTF-8. If it is not valid Base64,
                // FromBase64String throws FormatException and the plain nick_name key is read
                // instead.
                try
                {
                    string encodeName = Object.GetString("nickname");
                    byte[] decodedBytes = Convert.FromBase64String(encodeName);
                    enemyNickName = System.Text.Encoding.UTF8.GetString(decodedBytes);
                }
                catch (System.FormatException)
                {
                    enemyNickName = Object.GetString("nick_name");
                }
                RecvGlobalValue.g_strEnemyNickName = enemyNickName;
                RecvGlobalValue.g_strEnemyPvpRank = enemyRank;

                if (Object.ContainsKey("profile_url"))
                    enemyImgURL = Object.GetString("profile_url");

                //Item 셋팅
                Dictionary<long, RecvItemData> enemyItemData = null;
                // When items or npcs keys are absent, the dictionaries stay null and are passed to
                // GenerateAIPlayerFromRecvData as null.
                if (Object.ContainsKey("items"))
                {
                    enemyItemData = new Dictionary<long, RecvItemData>();
                    JSONArray ItemJsonArr = Object.GetArray("items");
                    RecvGlobalValue.SetRecvItemData(ItemJsonArr, enemyItemData);
                }

                Dictionary<long, RecvNpcData> enemyNpcData = null;
                if (Object.ContainsKey("npcs"))
                {
                    enemyNpcData = new Dictionary<long, RecvNpcData>();
                    JSONArray NPCArray = Object.GetArray("npcs");

                    // An empty npcs array is replaced by PVPInfoPanel.GetDummyNpcs().
                    if (NPCArray.Length == 0)
                        NPCArray = PVPInfoPanel.GetDummyNpcs();
                    RecvGlobalValue.SetRecvNpcData(NPCArray, enemyNpcData);
                }

                int enemyWingLv = 0;

                if (Object.ContainsKey("wing"))
                    enemyWingLv = (int)Object.GetNumber("wing");

                // Previous AI players are cleared before the opponent is generated into slot 0.
                RecvGlobalValue.ClearAIPlayer();
                RecvGlobalValue.GenerateAIPlayerFromRecvData(0, enemyID, enemyItemData, enemyNpcData, enemyNickName, 0, enemyWingLv);

                // The cost effect goes under the Victories button's parent, or the button itself
                // if it has none, at the button's local position and on the parent's layer.
                // OpenPVPLoadingPanel is passed as its callback rather than called here. Without
                // the prefab or the button, the loading panel opens at once.
                if (StartCostEffectPrefab != null)
                {
                    GameObject effectObj = (GameObject)Instantiate(StartCostEffectPrefab);

                    var effectParent = resultInfo.FindChild("Button_Victories");

                    if (effectParent != null)
                    {
                        var effectParent2 = effectParent.parent;

                        if (effectParent2 == null)
                            effectParent2 = effectParent;

                        GlobalUtils.SetLayer(effectObj, effectParent2.gameObject.layer);

                        effectObj.transform.parent = effectParent2;
                        effectObj.transform.localPosition = effectParent.localPosition;
                        effectObj.transform.localScale = Vector3.one;
                        effectObj.GetComponent<StartCostEffect>().SetCost("PVP", 1, OpenPVPLoadingPanel);
                    }
                    else
                    {
                        OpenPVPLoadingPanel();
                    }
                }
                else
                {
                    OpenPVPLoadingPanel();
                }

                // Started on every success. It waits for pvpLoadingComplete, so the scene change
                // follows the loading panel.
                StartCoroutine(StartPVPScene());
            }
            else if (iResult == -1)
            {
                GameFramework.Instance.ExceptionCall();
            }
            else if (iResult == -100)
            {
                GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
            }
            else if (iResult == 100) // 라이프가 부족
            {
                string Title = StringManager.GetUIString(eUIString.UISTRING_MAXITEM_WARNING_TOSHOP);
                string Cancel = StringManager.GetUIString(eUIString.UISTRING_BUTTON4);
                string BuyMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_PVP_NOTENOUGHT_LIFE);

                DynamicSingleIconMsg.ShowSingleIconBoxTwoBtn(BuyMessage, CashUseType.PVPPoint, Title, Cancel, GotoEtcShop, DynamicSingleIconMsg.HideIconBox);

                // ResetButton unlocks the panel so the player can try again after buying lives.
                ResetButton();
            }
            else
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, null);
                ResetButton();
            }
        }
        else
        {
            DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR, eMessageBox.MSG_TYPE_OK, OnButtonClose);
            ResetButton();
        }
    }

    void Recv_Packet_PKStart_Fail_func(string packet)
    {
        // The reset clears bMatchOk and bPvpDummyMatch, so the retry's OnClickStartSuccess call is
        // not rejected by its flag checks.
        ResetButton();

        GameFramework.Instance.RetryCall(RestartFunc);
    }

    void RestartFunc()
    {
        // key_dbno was stored from an int, so the cast back gives the same value.
        OnClickStartSuccess(key_seq, (int)key_dbno);
    }

    /// <summary>
    /// Returns the panel to its idle state: no icon, buttons unlocked, no pending start and
    /// g_bPacketLoad cleared.
    /// </summary>
    void ResetButton()
    {
        DataLoadingIcon.ShowLoadingIcon(false);
        m_bSendPVPGetPool = false;
        m_bEnableButton = true;
        RecvGlobalValue.g_bPacketLoad = false;

        bMatchOk = false;
        bPvpDummyMatch = false;
    }

    void OpenPVPLoadingPanel()
    {
        GameObject pvpLoading = (GameObject)Instantiate(objPVPLoading);
        // Uses the enemy fields filled by Recv_Packet_PKStart.
        pvpLoading.GetComponent<PVPLoadingPanel>().ShowPVPLoading(enemyID, enemyNickName, enemyRating, enemyMaxVictory, enemyRank, enemyImgURL);

        Model_Object.SetActive(false);

        // Releases StartPVPScene and ends the PVPDummyMatchDelay loop.
        pvpLoadingComplete = true;
    }

    /// <summary>
    /// Waits for the loading panel, then a further 3 seconds, before loading PVP_01. After one
    /// frame it records the pre-match rating, with non-positive values replaced by 1000, which
    /// setResult later subtracts from the new rating.
    /// </summary>
    IEnumerator StartPVPScene()
    {
        SoundManager.kInst.PlayBGM(BGMType.Stage, "31_DarkDungeon");

        while (!pvpLoadingComplete)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(3f);

        m_bSendPVPGetPool = false;
        m_bEnableButton = true;
        GameFramework.Instance.GotoScene("PVP_01");

        yield return null;

        RecvGlobalValue.g_iPVPPlayBeforeRating = RecvGlobalValue.g_iPVPRating <= 0 ? 1000 : RecvGlobalValue.g_iPVPRating;

        GameManager.g_eGameMode = eGAMEMODE.PVP;
        TopMenuPanel.Show(false);
    }

    /// <summary>
    /// Unlocks the panel and reports that no opponent was found.
    /// </summary>
    public void OnClickStartFailed()
    {
        m_bSendPVPGetPool = false;
        m_bEnableButton = true;

        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_PVP_NOTFIND_TARGET, eMessageBox.MSG_TYPE_OK, null);
        DataLoadingIcon.ShowLoadingIcon(false);
    }
}
