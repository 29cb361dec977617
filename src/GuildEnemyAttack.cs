/*
 * Builds the guild attack confirmation popup. Start looks up its labels and three star sprites,
 * sets the fixed button and caption texts, and then fills in both players' names, guild marks and
 * stars from the global guild data. OnStart sends the attack request.
 */
using UnityEngine;

public class GuildEnemyAttack : MonoBehaviour
{
    UILabel LableMyName;
    UILabel LableYouName;

    UISprite Star1;
    UISprite Star2;
    UISprite Star3;

    void Start()
    {
        LableMyName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Lable_My");
        LableYouName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Lable_You");

        Transform tar = GameUtil.FindChildRecursiveType<Transform>(transform, "Star");

        Star1 = GameUtil.FindChildRecursiveType<UISprite>(tar, "Star1");
        Star2 = GameUtil.FindChildRecursiveType<UISprite>(tar, "Star2");
        Star3 = GameUtil.FindChildRecursiveType<UISprite>(tar, "Star3");

        UILabel tarLabel = GameUtil.FindChildRecursiveType<UILabel>(tar, "Label_Star");
        GameUtil.SetLabelText(tarLabel, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_TAKE_POSSIBLE)); //도전 가능 수

        // The slash in the name points to the Label child under each button.
        tarLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Cancel" + "/" + "Label");
        GameUtil.SetLabelText(tarLabel, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_CANCLE)); //취소 하기
        tarLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Start" + "/" + "Label");
        GameUtil.SetLabelText(tarLabel, StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_START)); //공격 시작

        // The fixed texts above are set before this check, so they appear even when guild data is
        // missing; the names, marks and stars do not.
        RecvGuildMainData query = RecvGlobalValue.g_RecvGuildMainData;

        if (query == null)
            return;

        RecvGuildUserData user = null;

        // Only user_list2 is searched, and the loop has no break, so if several entries match, the
        // last one is kept.
        if (null != query.user_list2)
        {
            for (int i = 0; i < query.user_list2.Count; i++)
            {
                if (query.user_list2[i].account_seq == RecvGlobalValue.g_GuildBattleUserNpcEnemySeq)
                {
                    user = query.user_list2[i];
                }
            }
        }

        if (user == null)
            return;

        LableMyName.text = RecvGlobalValue.g_strUserNickName;
        LableYouName.text = user.nick_name;

        //상대방이랑 내꺼 세팅
        GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>(transform, "GuildMark_My"), query.guild_mark_1);
        GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>(transform, "GuildMarkWing_My"), query.guild_mark_wing_1);
        GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>(transform, "GuildMark_You"), query.guild_mark_2);
        GameUtil.SetUISprite(GameUtil.FindChildRecursiveType<UISprite>(transform, "GuildMarkWing_You"), query.guild_mark_wing_2);

        //별 세팅
        Star1.color = Color.black;
        Star2.color = Color.black;
        Star3.color = Color.black;

        switch (user.guild_user_current_score)
        {
            case 0: break;
            case 1: Star1.color = Color.white; break;
            case 2: { Star1.color = Color.white; Star2.color = Color.white; break; }
            case 3: { Star1.color = Color.white; Star2.color = Color.white; Star3.color = Color.white; break; }
        }
    }

    /// <summary>
    /// Unity does not call this automatically; it runs only when something invokes it by name or
    /// reference.
    /// </summary>
    void OnStart()
    {
        CommonWebPacketProcess.kInst.Send_Packet_GuildBattleAttack(null);
    }
}
