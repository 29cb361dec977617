/*
 * Shows one guild board post or, when Board_Data is null, stands in as a next-page row. Awake
 * caches child widgets under Group_Board. SetBoardItem, called once Board_Data is assigned, fills
 * labels and sprites and rebinds the body button to OnButtonDetail or OnNextPage. Deleting goes
 * through a yes/no box, then a guild update packet via GuildMainPanel; on its callback the row
 * destroys itself and the right panel's grid is repositioned.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBoardItem : MonoBehaviour {

	public RecvGuildBoardItemData Board_Data;

	private Transform Group_Board;
	private GameObject Group_Button;
	private UILabel label_level;
	private UILabel label_name;
	private UILabel label_time;
	private UILabel label_text;
	private UISprite sprite_class;
	private UISprite sprite_guildGrade;
	private UISprite sprite_troop;
	private UISprite sprite_troopProperty;

	private UIButtonMessage body_Button;

	private GameObject obj_ToManyLong;


	void Awake() {
		Group_Board = this.transform.FindChild ("Group_Board");
		if( Group_Board != null ) {
			Transform _deleteButton = Group_Board.FindChild("Group_Button");
			if( _deleteButton != null ) {
				Group_Button = _deleteButton.gameObject;
			}

			label_level = GameUtil.FindChildRecursiveType<UILabel>(Group_Board, "Label_Level");
			label_name = GameUtil.FindChildRecursiveType<UILabel>(Group_Board, "Label_Name");
			label_time = GameUtil.FindChildRecursiveType<UILabel>(Group_Board, "Time/Label");
			label_text = GameUtil.FindChildRecursiveType<UILabel>(Group_Board, "Label_Text");

			sprite_class = GameUtil.FindChildRecursiveType<UISprite>(Group_Board, "Sprite_Class");
			sprite_guildGrade = GameUtil.FindChildRecursiveType<UISprite>(Group_Board, "Sprite_GuildGrade");
			sprite_troop = GameUtil.FindChildRecursiveType<UISprite>(Group_Board, "Sprite_Troop");

			sprite_troopProperty = GameUtil.FindChildRecursiveType<UISprite> (Group_Board, "Sprite_Troop/Sprite_TroopProperty");

			body_Button = this.transform.GetComponent<UIButtonMessage>();
			obj_ToManyLong = Group_Board.FindChild("Label_manyLong").gameObject;
			GameUtil.SetActive( obj_ToManyLong , false );
		}
	}

	public void SetBoardItem() {
		if( Board_Data != null ) {
			GameUtil.SetActive(Group_Board.gameObject, true);

			// The delete button appears for the post's author, or whenever the viewing player's
			// own guild grade is 0.
			if( Board_Data.user_seq == RecvGlobalValue.g_iUserID || RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0 ) {
				GameUtil.SetActive(Group_Button, true);
			}
			else {
				GameUtil.SetActive(Group_Button, false);
			}

			GameUtil.SetLabelText(label_level, GameUtil.GetLevelString(Board_Data.user_level));
			GameUtil.SetLabelText(label_name, Board_Data.user_nickName);
			GameUtil.SetLabelText(label_text, Board_Data.user_content);
			System.DateTime NowAddDay = GlobalUtils.GetNowTime(false);
			// Formatting to a date-only string and parsing it back drops the time, so a post
			// updated at 14:30 gives midnight at the start of the next day.
			System.DateTime CompareDay = System.DateTime.Parse( Board_Data.user_updateTime.AddDays(1.0f).ToString("yyyy/MM/dd") );
			// CompareTo returns 1 only when now is later than that midnight; older posts show
			// their date, while same-day posts, including exactly at midnight, show the today text
			// plus the time.
			if(NowAddDay.CompareTo(CompareDay) == 1)
			{
				GameUtil.SetLabelText(label_time, Board_Data.user_updateTime.ToString("yyyy.MM.dd"));
			}
			else
			{
				GameUtil.SetLabelText(label_time, StringManager.GetUIString(eUIString.UISTRING_TODAY)+" "+Board_Data.user_updateTime.ToString("HH:mm:ss"));
			}

			GameUtil.SetUISprite(sprite_class, GameUtil.GetHeroClassSpriteSmall(Board_Data.user_class));

			// Grade 10 is used when the author is not in the cached member list.
			int MemberGrade = 10;
			List<RecvGuildMemberData> _gMemData = RecvGlobalValue.g_lMyGuildMemberDataList;
			for( int i = 0; i < _gMemData.Count; i++ )
			{
				if(_gMemData[i].MemberSeq == Board_Data.user_seq)
				{
					MemberGrade = _gMemData[i].MemberGrade;
					break;
				}
			}

			GameUtil.SetUISprite(sprite_guildGrade, GameUtil.GetGuildMemberGradeSprite( MemberGrade ));

			string _prefabName = string.Empty;
			string _Property = string.Empty;
			if( Board_Data.user_delegateNpcTableID > 0 ) {
				NPCData _idx;
				// The NPC data and its unique data must both be found before the prefab and
				// property sprite names are read.
				if( GameFramework.Instance._NPCTable.GetDataFromTableID( Board_Data.user_delegateNpcTableID , out _idx ) )
				{
					NpcUniqueData _unq = NPCUtil.GetNpcUniqueData(_idx.iUnique);
					if (_unq != null) {	
						_prefabName = _idx.GetPrefabs(0);
						_Property = TypeUtil.GetPropertySpriteSmall(_unq.ePropertyType);
					}
				}
			}
			else {
				GameUtil.SetActive(sprite_troop.gameObject, false);
			}

			// UIButtonMessage calls the method named here on click, so the same body opens the
			// detail view or loads the next page depending on Board_Data.
			body_Button.functionName = "OnButtonDetail";
		}
		else {
			GameUtil.SetActive(Group_Board.gameObject, false);
			body_Button.functionName = "OnNextPage";
		}
	}

	void OnButtonDelete() {
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);


		DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_GUILD_BOARD_DELETE , eMessageBox.MSG_TYPE_YES_NO , DeleteProcess, null);
	}


	void DeleteProcess()
	{
		// Sends GUILD_BOARD_DEL with this post's board_seq; DeleteCallBack runs once the update
		// returns.
		GuildMainPanel.instance.Send_Packet_GuildUpdate (GuildEnum.GuildUpdateFlag.GUILD_BOARD_DEL, 0, string.Empty, 0, Board_Data.board_seq, 0, string.Empty, new GuildUpdateFunc(DeleteCallBack), null);
	}

	void DeleteCallBack()
	{
		// DestroyImmediate removes the row now rather than at frame end, so the grid reposition
		// below no longer counts it.
		DestroyImmediate (this.gameObject);
		GuildMainPanel.instance.Right.GetComponent<SetRight> ().GridReposition ();
	}

	void OnButtonDetail() {
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
	}

	void OnNextPage() {
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		// The next page is requested before this placeholder row is removed.
		GuildMainPanel.instance.Right.GetComponent<SetRight> ().SetNextPage ();
		DestroyImmediate (this.gameObject);
	}
}
