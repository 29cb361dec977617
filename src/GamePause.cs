/*
 * Pause menu for a battle. Awake fills the button labels from UI strings. The exit button asks for
 * confirmation before OnClickGoTo closes the panel, clears g_bGameStart and leaves the battle in a
 * way that depends on the game mode. Stage exits go through a dungeon-close request, and its reply
 * records gold and picks the next scene.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GamePause : MonoBehaviour
{
	void Awake() {
		SetLabelString();
	}

	//게임 종료버튼
	public void OnClickExit()
	{
		// OnClickGoTo runs only if the player confirms the yes/no box.
		DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_GAMEEXITMESSAGE, eMessageBox.MSG_TYPE_YES_NO , new OkButtonCallbackFun(OnClickGoTo));
	}

	public void OnClickGoTo()
    {
        GameFramework.Instance.Panel_close(string.Empty,PanelType.None);
        GameManager.g_bGameStart = false;

        // STAGE leaves the scene change to the packet reply, and PVP hands off to ClearPVP. The
        // remaining branches load the main scene directly. Any other mode only closes the panel
        // and clears g_bGameStart.
        if ((int)GameManager.g_eGameMode == (int)eGAMEMODE.STAGE)
        {
            GameFramework.Instance.Send_Packet_DungeonClose(Recv_Packet_DungeonCloseResultPass, true);
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.PVP)
        {
            GameManager.instance.ClearPVP(false, 1.0f);
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.GPVP)
        {
            // g_bIsSceneOut stops a repeated exit press from starting a second scene change.
            if (RecvGlobalValue.g_bIsSceneOut) return;

            RecvGlobalValue.g_bIsSceneOut = true;
            GameFramework.Instance.GotoScene(SceneMain.sceneName);
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.Wave)
        {
            GameFramework.Instance.GotoScene(SceneMain.sceneName);
            SceneMain.OpenPanel(PanelType.Wave);
        }
        else if (GameManager.g_eGameMode == eGAMEMODE.NweGPVP)
        {
            // Restores the auto-skill and speed-up settings saved before the guild battle, then
            // sends the attack result with 0, null, null and false before leaving.
            GameManager.instance.UseAutoSkill = GameFramework.Instance.BeforNweGPVPUseAutoSkill;
            GameManager.instance.UseSpeedUp = GameFramework.Instance.BeforNweGPVPUseUseSpeedUp;
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleAttackResult(0, null, null, false);
            GameFramework.Instance.GotoScene(SceneMain.sceneName);
        }
	}


	//게임 옵션버튼
	void OnButtonOption()
	{
		if (TopMenuPanel.instance != null)
		{
			TopMenuPanel.instance.OnClickSetting();
		}
	}

	//던전 클리어패킷 리턴
	private void Recv_Packet_DungeonCloseResultPass(JSONObject jsonObject) 
	{
		int iOldGold = RecvGlobalValue.g_kRecvUserData.iGold;
		RecvGlobalValue.g_iGetGold = (int)jsonObject.GetNumber("getgold");

		// A negative getgold value from the reply is clamped to 0 before it drives the gold
		// action.
		if (RecvGlobalValue.g_iGetGold < 0)
			RecvGlobalValue.g_iGetGold = 0;
		
		ActionManager.kInst.Play(eGameEventAction.Action_GetGold, RecvGlobalValue.g_iGetGold, 0, 0, 0);
		
		// 마블 로그 
		string strReason = "F";
		ServiceManager.kInst.MarbleLog_GameEnd(strReason, RecvGlobalValue.g_iresultNpcTake);

		// Guild dungeons return to the main scene. Other stages set the replay and area flags,
		// then open the dungeon list.
		if (GameFramework.Instance.IsGuildDungeon)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName);
		}
		else
		{
			RecvGlobalValue.g_DungeonReplay = true;
			DungeonMapPanel.isArea = true;
			GameFramework.Instance.GotoScene("SceneDungeonList");
		}
	}

	public void OnClickClose()
	{
		RecvGlobalValue.ResumeCameraMove();
		GameFramework.Instance.Panel_close(string.Empty,PanelType.None);
	}

	void GotoFirstScene()
	{
		RecvGlobalValue.ResumeCameraMove();
		GameFramework.Instance.GotoScene("SceneLoading");
	}

	void StartDungeon(int iTableID)
	{
		StageData TableData = null;
		// Looks the stage row up by id and loads its scene only when one is named. Camera movement
		// is resumed either way.
		GameFramework.Instance._StageTable.GetData((uint)iTableID, out TableData);

		if (TableData.SceneString != null)
		{
			GameFramework.Instance.GotoScene(TableData.SceneString);
		}
		RecvGlobalValue.ResumeCameraMove();
	}

	void CloseCallBack()
	{
		GameManager.instance.ClosePauseMenu();
	}

	/// <summary>
	/// Labels are found by child path under this object, so renaming those children breaks the
	/// lookups.
	/// </summary>
	private void SetLabelString()
	{
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "1_UILabel");
		GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_MENU));

		UILabel label1 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Button/Button_End/1_UILabel");
		GameUtil.SetLabelText(label1, StringManager.GetUIString(eUIString.UISTRING_GUIDE_STOPAREA));

		UILabel label2 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Button/Button_Continue/1_UILabel");
		GameUtil.SetLabelText(label2, StringManager.GetUIString(eUIString.UISTRING_CONTINUE));

		UILabel label3 = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Group_Button/Button_Option/1_UILabel");
		GameUtil.SetLabelText(label3, StringManager.GetUIString(eUIString.UISTRING_TITLE13));
	}
}
