/*
 * Record of one guild board post with its author's profile fields and update time.
 */
using System;
public class RecvGuildBoardItemData
{
	public long board_seq;

	public long user_seq;

	public string user_nickName;

	public int user_class;

	public int user_level;

	public string user_content;

	/// <summary>
	/// Defaults to DateTime.MinValue until assigned.
	/// </summary>
	public DateTime user_updateTime;

	public int user_delegateNpcTableID;

	public int user_delegateNpcGrade;
}
