/*
 * Fills the guild battle result panel from values in RecvGlobalValue and sends the OK button on to
 * the next scene. Awake finds the child widgets and writes the fixed captions once. Setting must
 * then be called to write the friendship points, light one star effect and pick the win or lose
 * text. OnButtonOk sends a guild battle check, and its reply runs Send_Packet. That either returns
 * to the main scene or requests match info and then opens the guild war lobby.
 */
#region USING


using UnityEngine;

#endregion // USING

/// <summary>
/// 길드전 결과 UI
/// </summary>
public class GameResultGuildBattle : MonoBehaviour
{
    #region VARIABLE

    //! 전투 결과
    private UILabel m_labelBattleResult = null;
    //! 필요 우정 포인트
    private UILabel m_labelNeedFriendPoint = null;

    //! 막대기 달
    private Transform tStar0 = null;
    //! 막대기 둘
    private Transform tStar1 = null;
    //! 막대기 셋
    private Transform tStar2 = null;
    //! 막대기 넷
    private Transform tStar3 = null;

    #region FIELD
    //! 버튼 활성화 여부
    private bool m_bEnableButton = true;
    #endregion // FIELD

    #endregion // VARIABLE

    #region MONOBEHAVIOUR
    /// <summary>
    /// PRE LOADING
    /// </summary>
	void Awake()
    {
        // FindChild must run before Setting, which writes into the cached labels and star
        // transforms; SetLabels looks up its own captions and does not depend on it.
        FindChild();
        SetLabels();
	}
    #endregion // MONOBEHAVIOUR

    #region method

    /// <summary>
    /// 자식 오브젝트 검색
    /// </summary>
    private void FindChild()
    {
        m_labelBattleResult = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_MyResult/Label_BattleResult");
        m_labelNeedFriendPoint = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_MyResult/Label_NeedFriendPoint");

        tStar0 = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_NeedStar/FX_ETC_UI_Result_GuildBattle_Star_00");
        tStar1 = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_NeedStar/FX_ETC_UI_Result_GuildBattle_Star_01");
        tStar2 = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_NeedStar/FX_ETC_UI_Result_GuildBattle_Star_02");
        tStar3 = GameUtil.FindChildRecursiveType<Transform>(this.transform, "Group_NeedStar/FX_ETC_UI_Result_GuildBattle_Star_03");
    }

    /// <summary>
    /// 레이블들 초기화
    /// </summary>
    private void SetLabels()
    {
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_MyResult/Label_MyResult"), StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_MYSCORE));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_MyResult/Label_BattleResultCaption"), StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_TITLE));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_MyResult/Label_NeedFriendPointCaption"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_GET_POINT));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_NeedStar/Label_NeedStar"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_GET_STAR));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_MainButton/Button_OK/Label_OK"), StringManager.GetUIString(eUIString.UISTRING_BUTTON4));        
    }


    /// <summary>
    /// 메인 UI에서 길드전을 하고 난후라면 여기에 들어온다.
    /// </summary>
    public void Setting()
    {
        // N0 adds group separators and drops decimals, so 12345 points display as 12,345 in an
        // en-US culture before being placed into the format string.
        GameUtil.SetLabelText(m_labelNeedFriendPoint, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_FRIENDSHIP_VALUE), RecvGlobalValue.g_GuildBattleGetheart.ToString("N0")));

        // Only star counts 0 to 3 light an effect; any other value leaves all four hidden, while
        // the result label below is still set.
        switch (RecvGlobalValue.g_GuildBattleGetStar)
        {
            case 0:
                GameUtil.SetActive(tStar0, this.transform);
                break;
            case 1:
                GameUtil.SetActive(tStar1, this.transform);
                break;
            case 2:
                GameUtil.SetActive(tStar2, this.transform);
                break;
            case 3:
                GameUtil.SetActive(tStar3, this.transform);
                break;
        }

        // 패배
        if (RecvGlobalValue.g_GuildBattleGetStar <= 0)
        {
            GameUtil.SetLabelText(m_labelBattleResult, StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_UI_LOSE));
        }
        else
        {
            GameUtil.SetLabelText(m_labelBattleResult, StringManager.GetUIString(eUIString.UISTRING_GUILDWAR_UI_WIN));
        }

        
    }

    /// <summary>
    /// 확인 버튼이 OnClick
    /// </summary>
    public void OnButtonOk()
    {
        // The flag is cleared on the first press and never set back in this class, so repeated
        // taps while the request is in flight send only one packet.
        if (false == m_bEnableButton)
            return;

        m_bEnableButton = false;

        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1, false);

        // 길드전 시간 조회하지 않으므로, Match_Ing 이면 별도의 체크 불필요
        CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(this.Send_Packet);
    }

    /// <summary>
    /// Runs as the completion callback of the guild battle check and reads the status that reply
    /// stored in g_RecvGuildCheckData.
    /// </summary>
    private void Send_Packet()
    {
        // Normal and Match_Ing return to the main scene and destroy this panel; every other status
        // fetches match info first and moves to the lobby from that reply.
        if (RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Normal ||
            RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Match_Ing)
        {
            GameFramework.Instance.GotoScene(SceneMain.sceneName, false);
            Destroy(gameObject);
        }
        else
        {
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(null, GotoGuildWarScene);
        }
    }

    private void GotoGuildWarScene()
    {
        // The flag is set before the scene change so it is already in place when the lobby scene
        // starts.
        RecvGlobalValue.g_NoAwakeSendMatchInfo = true;
        GameFramework.Instance.GotoScene("SceneGuildWarLobby", true);
    }

    /// <summary>
    /// 도움말 버튼이 OnClick
    /// </summary>
    public void OnButtonHelp() 
    {
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1, false);
        // 기획측 요청으로 자세히 보기 버튼을 누르면 본 도움말 열리도록 변경
        DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GUILD_GUILDWAR_HINT);
    }

    #endregion // method
}
