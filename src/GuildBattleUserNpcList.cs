/*
 * On start, finds the guild member whose account_seq matches the global enemy sequence value. It
 * fills the title label with that member's nickname followed by a UI string, and sets the OK
 * button's label. Nothing is changed if no member matches.
 */
using UnityEngine;

public class GuildBattleUserNpcList : MonoBehaviour
{
    void Start()
    {
        RecvGuildUserData user = GetUser();
        if (user == null)
            return;

        UILabel Label_title = transform.FindChild("Label_title").GetComponent<UILabel>();
        Label_title.text = user.nick_name + StringManager.GetUIString( eUIString.UISTRING_GUILD_BATTLE_ANYONE_PARTY );

        UILabel Label_Ok = transform.FindChild("Button_Ok").FindChild( "Label" ).GetComponent<UILabel>();
        Label_Ok.text = StringManager.GetUIString( eUIString.UISTRING_GUILD_BATTLE_OK );

    }

    /// <summary>
    /// Searches user_list1 first and then user_list2, returning the first match. It returns null
    /// when the main guild data is absent or neither list contains the sequence.
    /// </summary>
    RecvGuildUserData GetUser()
    {
        RecvGuildMainData query = RecvGlobalValue.g_RecvGuildMainData;
        if (query == null)
            return null;

        for (int i = 0; i < query.user_list1.Count; i++)
        {
            if (query.user_list1[i].account_seq == RecvGlobalValue.g_GuildBattleUserNpcEnemySeq)
                return query.user_list1[i];
        }

        for (int i = 0; i < query.user_list2.Count; i++)
        {
            if (query.user_list2[i].account_seq == RecvGlobalValue.g_GuildBattleUserNpcEnemySeq)
                return query.user_list2[i];
        }

        return null;
    }
}
