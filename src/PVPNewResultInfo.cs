/*
 * Shows a guild battle result popup with victory or defeat, up to three stars and the points
 * gained, then leaves to a scene chosen by server status. Awake stores the component in the static
 * instance, caches labels and star sprites under Group_ResultInfo and fills their localized text.
 * setResult reads the outcome from global received values and must run after Awake. OK sends a
 * guild battle status check. Its callback either returns to the main scene or fetches match info
 * and loads the guild war lobby.
 */
using UnityEngine;

public class PVPNewResultInfo : MonoBehaviour
{
    /// <summary>
    /// Tracks one popup at a time; a later Awake replaces it, and OnDestroy sets it back to null.
    /// </summary>
    public static PVPNewResultInfo instance = null;

    UILabel LabelHeart;
    GameObject GameObjectVictory;
    GameObject GameObjectLose;
    UISprite Star1;
    UISprite Star2;
    UISprite Star3;

    private bool m_bEnableButton = true;

    void Awake()
    {
        instance = this;

        Transform pInfoRoot = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_ResultInfo");

        GameObjectVictory = pInfoRoot.FindChild("Label_Victory").gameObject;
        GameObjectLose = pInfoRoot.FindChild("Label_Lose").gameObject;
        
        GameUtil.SetLabelText(GameObjectVictory.GetComponent<UILabel>(), string.Format(StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_VICTORIES_ICON)));
        GameUtil.SetLabelText(GameObjectLose.GetComponent<UILabel>(), string.Format(StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_LOSE_ICON)));

        UILabel StarTitle = GameUtil.FindChildRecursiveType<UILabel>(pInfoRoot, "Label_StarTitle");
        UILabel HeartTitle = GameUtil.FindChildRecursiveType<UILabel>(pInfoRoot, "Label_HeartTitle");
        UILabel TitleLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Title");
        UILabel OKButton = GameUtil.FindChildRecursiveType<UILabel>(pInfoRoot, "Button_Ok/Label");

        GameUtil.SetLabelText(StarTitle, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_GET_STAR));
        GameUtil.SetLabelText(HeartTitle, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_GET_POINT));
        LabelHeart = GameUtil.FindChildRecursiveType<UILabel>(pInfoRoot, "Label_Heart");
        GameUtil.SetLabelText(TitleLabel, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_TITLE));
        GameUtil.SetLabelText(OKButton, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_OK));

        Star1 = GameUtil.FindChildRecursiveType<UISprite>(pInfoRoot, "Sprite_Star1");
        Star2 = GameUtil.FindChildRecursiveType<UISprite>(pInfoRoot, "Sprite_Star2");
        Star3 = GameUtil.FindChildRecursiveType<UISprite>(pInfoRoot, "Sprite_Star3");
    }

    void OnDestroy()
    {
        instance = null;
    }
    
    public void setResult()
    {
        // Both labels are hidden first, so exactly one of them is visible after the branch.
        GameUtil.SetActive(GameObjectVictory, false);
        GameUtil.SetActive(GameObjectLose, false);
        
        if (RecvGlobalValue.g_bIsVictory == true)
        {
            GameUtil.SetActive(GameObjectVictory, true);
        }
        else
        {
            GameUtil.SetActive(GameObjectLose, true);
        }

        // Stars reset to black, and the switch lights the first N in white; for example, 2 lights
        // Star1 and Star2. Values outside 1 to 3 leave all three black.
        Star1.color = Color.black;
        Star2.color = Color.black;
        Star3.color = Color.black;
        switch (RecvGlobalValue.g_GuildBattleGetStar)
        {
            case 1: Star1.color = Color.white; break;
            case 2: Star1.color = Color.white;
                    Star2.color = Color.white; break;
            case 3: Star1.color = Color.white;
                    Star2.color = Color.white;
                    Star3.color = Color.white; break;
        }

        // Shown as '+ ' followed by the count, for example '+ 5'.
        LabelHeart.text = "+ " + RecvGlobalValue.g_GuildBattleGetheart.ToString();
    }

    void OnButtonOk()
    {
		// Only the first tap sends a status check; the flag is never set back to true here, so
		// later taps are ignored.
		if(!m_bEnableButton)
			return;
			
		m_bEnableButton = false;
		
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
        CommonWebPacketProcess.kInst.Send_Packet_GuildBattleCheck(Send_Packet);
    }

    void Send_Packet()
    {
        // Normal and Match_Ing return to the main scene and destroy the popup. Any other status
        // fetches match info first, then loads the lobby.
        if (RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Normal || RecvGlobalValue.g_RecvGuildCheckData.status_type == GuildBattleStatusType.Match_Ing)
        {
            GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
            Destroy(gameObject);
        }
        else
        {
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(null, GotoGuildWarScene);
        }
    }

    void GotoGuildWarScene()
    {
        // Set before the lobby scene loads, since match info has just been received here.
        RecvGlobalValue.g_NoAwakeSendMatchInfo = true;
        GameFramework.Instance.GotoScene("SceneGuildWarLobby", true, false);
    }

    public void OnHelp()
    {
        DynamicUIManager.ShowMessageBox( GameUtil.GetLineFeed( StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_GUILDWAR_HINT) ), eMessageBox.MSG_TYPE_OK);
    }
}
