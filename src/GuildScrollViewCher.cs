/*
 * Fills a party panel with card prefabs for a list of character keys and shows the party's total
 * troop score. Start writes the score caption and value into the sibling Sprite_Rank labels, then
 * calls UpdateList to rebuild the grid. When OneEquipGroup is set, the score counts only members
 * of equip group 0. UpdateList destroys every existing grid child and creates one card per
 * non-null key. It records each card in m_listNpcPartyCard so ShowCardAbilityPoint can toggle
 * ability display later. OnReady sends a guild battle ready request; its callback closes the panel
 * and, when the lobby exists, asks for fresh match info.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildScrollViewCher : MonoBehaviour
{
    /// <summary>
    /// Card prefab; each instance needs both an NPCCard and a ScrollItemChar component, because
    /// UpdateList uses both without null checks.
    /// </summary>
    public Transform prefab;
	
	/// <summary>
	/// Local scale given to every card after it is parented to the grid.
	/// </summary>
	private float scaleX = 0.9f;
	private float scaleY = 0.9f;

    /// <summary>
    /// Cards built by the last UpdateList call; cleared and refilled each time, so
    /// ShowCardAbilityPoint only touches the current cards.
    /// </summary>
    public List<NPCCard> m_listNpcPartyCard = new List<NPCCard>();
    /// <summary>
    /// Request to show property relation icons. UpdateList turns it off for the rest of the pass
    /// when there is no stage info panel, no reward data, or the stage number is below the
    /// threshold.
    /// </summary>
    public bool m_bIsShowPropertyRelation = false;

    /// <summary>
    /// Keys to display and score; null entries are skipped in both places.
    /// </summary>
    public List<CharKey> m_NpcList = new List<CharKey>();
    public bool OneEquipGroup = false; // 하나의 장착 그룹의 카드메이트만 표시하는가.

    // Use this for initialization
    void Start()
    {
        Transform t = transform.parent.FindChild("Sprite_Rank");

        var l = t.FindChild("Label_Caption").GetComponent<UILabel>();
        l.text = StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_PARTY_SCORE);

        int score = 0;
        
        // This filter matches the one in UpdateList, so the score counts the same cards the grid
        // shows.
        if (OneEquipGroup)
        {
            List<CharKey> li = new List<CharKey>();
            for (int i = 0; i < m_NpcList.Count; ++i)
            {
                var ck = m_NpcList[i];
                if (ck == null)
                    continue;

                if (OneEquipGroup && !GameUtil.IsPartyEquipGroup(ck.genericID, 0))
                    continue; // 1번 장착그룹 카드만 표시하는 모드이면 1번 장착그룹 카드만 표시한다.

                li.Add(m_NpcList[i]); // 장착해제 상태의 NPC는 제외시킨다.
            }
            
            score = GetEquipTroopsTotalScore(li);
        }
        else
        {
            score = GetEquipTroopsTotalScore(m_NpcList);
        }

        l = t.FindChild("Label_Value").GetComponent<UILabel>();
        l.text = score.ToString();

        UpdateList(m_NpcList);
    }

    public void UpdateList(List<CharKey> nNpcList)
    {
        UIGrid uigrid = transform.Find("Grid").GetComponent<UIGrid>();

        // DestroyImmediate removes the child at once, so childCount drops each pass. A deferred
        // Destroy would leave GetChild(0) on the same object, and the loop would never end.
        while (uigrid.transform.childCount > 0)
        {
            GameObject.DestroyImmediate(uigrid.transform.GetChild(0).gameObject);
        }

        m_listNpcPartyCard.Clear();

        Vector3 fScale = new Vector3(scaleX, scaleY, 1);
        for (int i = 0; i < nNpcList.Count; ++i)
        {
            var ck = nNpcList[i];
            if (ck == null)
                continue;
            
            if (OneEquipGroup && !GameUtil.IsPartyEquipGroup(ck.genericID, 0))
                continue; // 1번 장착그룹 카드만 표시하는 모드이면 1번 장착그룹 카드만 표시한다.

            Transform child = Instantiate(prefab) as Transform;
            
            var note = child.GetComponent<NPCCard>();

            // The main character's card gets the prefix '0_'. Other cards get their list position
            // plus one, so the third entry becomes '3_...'. Because i also counts skipped entries,
            // the numbers can have gaps.
            if (nNpcList[i].genericID == RecvGlobalValue.g_iMainNpc)
            {
                note.transform.name = "0_" + note.transform.name;
            }
            else
            {
                child.name = (i + 1) + "_" + child.name;
            }

            GlobalUtils.SetLayer(note.gameObject, uigrid.gameObject.layer);
            note.charKey = nNpcList[i];
            note.transform.parent = uigrid.transform;
			// Set after parenting, because assigning a parent keeps world scale and changes
			// localScale; setting it here leaves every card at 0.9.
			note.transform.localScale = fScale;
            note.EnableTooltip(false);
            note.isEquip = true;
            note.UpdateUI();

            if (m_bIsShowPropertyRelation)
            {
                if (UIPanel_StageInfo.instance != null)
                {
                    if (UIPanel_StageInfo.instance.rewardData != null)
                    {
                        // Example: with a threshold of 5 and stageNo 4, the card hides the
                        // relation and the flag is cleared, so the remaining cards skip the stage
                        // lookup.
                        if (RecvGlobalValue.g_iShowStageForPropertyRelation <= UIPanel_StageInfo.instance.rewardData.stageNo)
                            note.ShowPropertyRelation(true, GameUtil.GetStageProperty((int)UIPanel_StageInfo.instance.rewardData.stageNo));
                        else
                        {
                            note.ShowPropertyRelation(false, PropertyType.None);
                            m_bIsShowPropertyRelation = false;
                        }
                    }
                    else
                    {
                        m_bIsShowPropertyRelation = false;
                        note.ShowPropertyRelation(false, PropertyType.None);
                    }
                }
                else
                {
                    m_bIsShowPropertyRelation = false;
                    note.ShowPropertyRelation(false, PropertyType.None);
                }
            }
            else
            {
                note.ShowPropertyRelation(false, PropertyType.None);
            }

            ScrollItemChar item4 = child.GetComponent("ScrollItemChar") as ScrollItemChar;
            item4.ItemIndex = nNpcList[i].genericID;
            item4.ItemTableID = nNpcList[i].TableID;

            m_listNpcPartyCard.Add(note);

            // Runs inside the loop, so cards added earlier are refreshed again on each pass; the
            // last pass covers every card.
            if (PartyStatusPanel.g_bIsShowAbility)
            {
                ShowCardAbilityPoint(true);
            }
            else
            {
                ShowCardAbilityPoint(false);
            }
        }

        // Lays out all new cards once, after every one has been parented.
        uigrid.Reposition();
    }
	
	// 특성점을 보여줘라.
    public void ShowCardAbilityPoint(bool isShow)
    {
        // Set_NPCAbility runs only when showing, and always before Show_NPCAbility, so hidden
        // cards are not recalculated.
        for (int total = 0; total < m_listNpcPartyCard.Count; total++)
        {
            if (isShow)
            {
                m_listNpcPartyCard[total].Set_NPCAbility();
            }
            m_listNpcPartyCard[total].Show_NPCAbility(isShow);
        }
    }
	
    public void OnEndButton()
    {
        // Destroys the grandparent, which closes the whole panel that holds this scroll view.
        Destroy(transform.parent.parent.gameObject);
        
    }

    /// <summary>
    /// Static, so it can score any key list. Null keys and keys whose level-adjusted data lookup
    /// returns null add nothing, and an empty list yields 0.
    /// </summary>
    public static int GetEquipTroopsTotalScore(List<CharKey> nNpcList)
    {
        int TotalScore = 0;
        foreach (var ck in nNpcList)
        {
            if (ck == null)
                continue;

            NPCData tempData = NPCUtil.GetNpcDataOnAbilityAdd(ck.TableID, ck.iLevel, ck.enchant, ck.iLevelExpandCount, false);

            if (tempData == null)
                continue;

            TotalScore += NPCUtil.GetTroopRankScoreInAbilityAddedNpcData(tempData);
        }
        return TotalScore;
    }
    
    public void OnReady()
    {
        // The ready request goes out only while the guild main data is in Ready_Ing; in any other
        // status the tap does nothing.
        if (RecvGlobalValue.g_RecvGuildMainData.status_type == GuildBattleStatusType.Ready_Ing)
		{
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleReady(GuildUserStatusType.Ready, GuildBattleReadyCallBack);
		}
    }
    
    void GuildBattleReadyCallBack()
    {
        // Closing first queues this object's destruction with the panel. The code below still runs
        // because Destroy is deferred to the end of the frame.
        OnEndButton();

        // Uses Unity's bool conversion, so a destroyed lobby or framework skips the match info
        // refresh.
        if (Panel_GuildWarLobby.kInst && GameFramework.Instance)
        {
            CommonWebPacketProcess.kInst.Send_Packet_GuildBattleMatchInfo(Panel_GuildWarLobby.kInst.ReSettingInfo, null);
        }
    }
}
