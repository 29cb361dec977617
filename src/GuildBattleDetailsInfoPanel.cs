/*
 * Lists guild battle attack log entries, one row per entry from
 * RecvGlobalValue.g_RecvGuildAttackLogData, walking the list from its last entry to its first. For
 * each row it puts the member of the player's guild in the "my" name slot and lights the matching
 * attacker marker. It shows 1 to 3 stars with a gain or loss message, or for any other score hides
 * the stars and shows a fail message. GuildBattleDetailsInfoPanelBox pairs each new row object
 * with its GuildBattleDetailsInfoItem. Closing goes through GameFramework, which is expected to
 * call CloseCallBack.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBattleDetailsInfoPanelBox
{
	public GameObject _widget ;
	public GuildBattleDetailsInfoItem	_GRewardBox;
	
	/// <summary>
	/// _widget must be set before this call, since the item component is read from it.
	/// </summary>
	public void SettingValue()
	{
		_GRewardBox 		= _widget.GetComponent<GuildBattleDetailsInfoItem>();
	}
}


public class GuildBattleDetailsInfoPanel : MonoBehaviour 
{
	public UIGrid UIGrid;
	public GameObject prefabItem;

	
	void Awake()
	{
		SetLabelString();
		GameFramework.Instance.Panel_add (this.gameObject);
		
		SettingGuildRewardBox ();
	}
	
	void SettingGuildRewardBox()
	{
		// 획득 기여도에 따른 등급 입력 ( 1 ~ 3성 )
		int tempScore = 0;
		
		List<RecvGuildAttackLogData> data =  RecvGlobalValue.g_RecvGuildAttackLogData;
		
		// Walks backwards, so the last log entry becomes the first row created.
		for(int i = data.Count -1; i >= 0; i--)
		{
			GuildBattleDetailsInfoPanelBox item_GuildBattleDetailsInfoPanelBox = new GuildBattleDetailsInfoPanelBox();
			item_GuildBattleDetailsInfoPanelBox._widget = Instantiate(prefabItem) as GameObject;
			item_GuildBattleDetailsInfoPanelBox.SettingValue();
			
			item_GuildBattleDetailsInfoPanelBox._widget.transform.parent = UIGrid.transform;
			item_GuildBattleDetailsInfoPanelBox._widget.transform.localScale =  Vector3.one;
			// Prefixes the row name with its log index, giving each row a distinct name.
			item_GuildBattleDetailsInfoPanelBox._widget.name = i.ToString () + "_____" + item_GuildBattleDetailsInfoPanelBox._widget.name;
			
			// When the player's guild attacked, the attacker goes in the "my" slot; otherwise the
			// two names swap so the player's side is still on the "my" side.
			if(data[i].guild_seq_attack ==  RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq)
			{
			GameUtil.SetLabelText(item_GuildBattleDetailsInfoPanelBox._GRewardBox._MyName, data[i].user_name_attack);
			GameUtil.SetLabelText(item_GuildBattleDetailsInfoPanelBox._GRewardBox._EnemyName, data[i].user_name_defense);
			}
			else
			{
				GameUtil.SetLabelText(item_GuildBattleDetailsInfoPanelBox._GRewardBox._EnemyName, data[i].user_name_attack);
				GameUtil.SetLabelText(item_GuildBattleDetailsInfoPanelBox._GRewardBox._MyName, data[i].user_name_defense);
			}
			
			//Guild on / off
			GameUtil.SetActive(item_GuildBattleDetailsInfoPanelBox._GRewardBox._MyAttack, false);
			GameUtil.SetActive(item_GuildBattleDetailsInfoPanelBox._GRewardBox._EnemyAttack, false);
			if(data[i].guild_seq_attack ==  RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq)
			{
				GameUtil.SetActive(item_GuildBattleDetailsInfoPanelBox._GRewardBox._MyAttack, true);
			}
			else
			{
				GameUtil.SetActive(item_GuildBattleDetailsInfoPanelBox._GRewardBox._EnemyAttack, true);
			}
			
			
			tempScore = (int)data[i].gain_score_cnt;
			// A score of 2 lights the first two stars white and leaves the third black. A score of
			// 0, 4 or more hides the star block and shows the fail text instead.
			if(tempScore == 1 || tempScore == 2|| tempScore == 3)
			{
				GameUtil.SetActive(item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content1, false);
				switch(tempScore)
				{
				case 1:
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star1.color = Color.white;
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star2.color = Color.black;
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star3.color = Color.black;
					break;
				case 2:
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star1.color = Color.white;
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star2.color = Color.white;
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star3.color = Color.black;
					break;
				case 3:
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star1.color = Color.white;
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star2.color = Color.white;
					item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Star3.color = Color.white;
					break;
				}
					
				// The same star count reads as stars gained when the player's guild attacked and
				// as stars lost when it defended.
				if(data[i].guild_seq_attack ==  RecvGlobalValue.g_lMyGuildMemberData.MemberGuildSeq)
				{
					GameUtil.SetLabelText(item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_GET_STAR));
				}
				else
				{
					GameUtil.SetLabelText(item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2_Label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_LOST_STAR));
					
				}
				
			}
			else 
			{
				item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content2.SetActive(false);
				GameUtil.SetLabelText(item_GuildBattleDetailsInfoPanelBox._GRewardBox._Content1_Label, StringManager.GetGameMessage(eGameMessage.MESSAGE_GUILD_BATTLE_FAIL_STAR));
			}
			
			item_GuildBattleDetailsInfoPanelBox = null;
		}
		
		this.UIGrid.Reposition();
		// Expects the grid's direct parent to hold the UIScrollView, and resets it so the list
		// starts at its first row.
		this.UIGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	private void SetLabelString()
	{
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Title"), StringManager.GetUIString(eUIString.UISTRING_GUILD_INFODETAIL));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Ok/Label"), StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
	}
	
	public void OnOk()
	{
		// Plays the cancel sound before closing.
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1, false);
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}
	
	
	public void CloseCallBack()
	{
		Destroy (this.gameObject);
	}
}
