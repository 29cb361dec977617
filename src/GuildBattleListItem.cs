/*
 * Fills one row of the guild battle history: the time since the match record's edit_date, both
 * guilds' names, marks, star counts and star progress bars, and the win or draw markers. Awake
 * caches the child widgets and the localized day, hour and minute names, so SetItem must run after
 * Awake. The details button requests the match's attack log, and when the log arrives the right
 * panel shows the details.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildBattleListItem : MonoBehaviour
{
	private void Awake()
	{
		this.GuildBattlePlalyTime = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Label_GuildBattlePlalyTime");
		this.LeftName = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Left/Label_Name");
		this.LeftMark = GameUtil.FindChildRecursiveType<UISprite>(base.transform, "Left/Sprite_Mark");
		this.LeftMarkWing = GameUtil.FindChildRecursiveType<UISprite>(base.transform, "Left/Sprite_Mark_Wing");
		this.LeftStar = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Left/Progress_Star/Label");
		this.LeftStarProgress = GameUtil.FindChildRecursiveType<UISlider>(base.transform, "Left/Progress_Star");
		this.LeftWin = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Left/Win");
		this.LeftDraw = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Left/Draw");
		this.RightName = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Right/Label_Name");
		this.RightMark = GameUtil.FindChildRecursiveType<UISprite>(base.transform, "Right/Sprite_Mark");
		this.RightMarkWing = GameUtil.FindChildRecursiveType<UISprite>(base.transform, "Right/Sprite_Mark_Wing");
		this.RightStar = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Right/Progress_Star/Label");
		this.RightStarProgress = GameUtil.FindChildRecursiveType<UISlider>(base.transform, "Right/Progress_Star");
		this.RightWin = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Right/Win");
		this.RightDraw = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Right/Draw");
		this.SetLabelString();
		this.time_name.Add(StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS));
		this.time_name.Add(StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS));
		this.time_name.Add(StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES));
	}

	/// <summary>
	/// Stores the match for the details button and fills both sides: the left side from my_guild_*
	/// and the right side from enemy_guild_*.
	/// </summary>
	public void SetItem(RecvGuildBattleMatchData GuildBattleMatchData)
	{
		this.nGuildBattleMatchData = GuildBattleMatchData;
		double num = 0.0;
		// Elapsed seconds between now and the match's edit_date, turned into a "time ago" label by
		// GetLastLoginTimeString.
		num = (GlobalUtils.GetNowTime(false) - GuildBattleMatchData.edit_date).TotalSeconds;
		GameUtil.SetLabelText(this.GuildBattlePlalyTime, this.GetLastLoginTimeString(num));
		GameUtil.SetLabelText(this.LeftName, GuildBattleMatchData.my_guild_name);
		GameUtil.SetUISprite(this.LeftMark, GuildBattleMatchData.my_guild_mark);
		GameUtil.SetUISprite(this.LeftMarkWing, GuildBattleMatchData.my_guild_mark_wing);
		GameUtil.SetLabelText(this.LeftStar, GuildBattleMatchData.my_guild_gain_score_cnt.ToString());
		// Progress is stars gained over users times iMaxStar (3); for example, 12 stars from 5
		// users gives 12 / 15 = 0.8. A zero user count or zero score sets 0, which also avoids
		// dividing by zero.
		if (GuildBattleMatchData.my_guild_user_cnt != 0 && GuildBattleMatchData.my_guild_gain_score_cnt != 0)
		{
			this.LeftStarProgress.value = (float)GuildBattleMatchData.my_guild_gain_score_cnt / (float)(GuildBattleMatchData.my_guild_user_cnt * this.iMaxStar);
		}
		else
		{
			this.LeftStarProgress.value = 0f;
		}
		GameUtil.SetLabelText(this.RightName, GuildBattleMatchData.enemy_guild_name);
		GameUtil.SetUISprite(this.RightMark, GuildBattleMatchData.enemy_guild_mark);
		GameUtil.SetUISprite(this.RightMarkWing, GuildBattleMatchData.enemy_guild_mark_wing);
		GameUtil.SetLabelText(this.RightStar, GuildBattleMatchData.enemy_guild_gain_score_cnt.ToString());
		if (GuildBattleMatchData.enemy_guild_user_cnt != 0 && GuildBattleMatchData.enemy_guild_gain_score_cnt != 0)
		{
			this.RightStarProgress.value = (float)GuildBattleMatchData.enemy_guild_gain_score_cnt / (float)(GuildBattleMatchData.enemy_guild_user_cnt * this.iMaxStar);
		}
		else
		{
			this.RightStarProgress.value = 0f;
		}
		// Both seqs zero marks a draw on each side. Otherwise a win by my guild lights LeftWin and
		// a loss by my guild lights RightWin; if neither seq matches my guild, no marker is shown.
		if (GuildBattleMatchData.win_guild_seq == 0L && GuildBattleMatchData.lose_guild_seq == 0L)
		{
			GameUtil.SetActive(this.LeftDraw, true);
			GameUtil.SetActive(this.RightDraw, true);
		}
		else if (GuildBattleMatchData.win_guild_seq == GuildBattleMatchData.my_guild_seq)
		{
			GameUtil.SetActive(this.LeftWin, true);
		}
		else if (GuildBattleMatchData.lose_guild_seq == GuildBattleMatchData.my_guild_seq)
		{
			GameUtil.SetActive(this.RightWin, true);
		}
	}

	/// <summary>
	/// Requests the attack log for this row's match; the right panel changes only after the reply,
	/// in OnAfterGuildBattleDetailsInfo.
	/// </summary>
	private void OnGuildBattleDetailsInfo()
	{
		CommonWebPacketProcess.kInst.Send_Packet_GuildBattleAttackLog(this.nGuildBattleMatchData.guild_battle_match_seq, new PacketLogicCallbackFun(this.OnAfterGuildBattleDetailsInfo));
	}

	private void OnAfterGuildBattleDetailsInfo()
	{
		// Skips the update if the main panel instance is gone by the time the reply arrives.
		if (GuildMainPanel.instance)
		{
			GuildMainPanel.instance.Right.GetComponent<SetRight>().OnGuildBattleDetailsInfo();
		}
	}

	private void SetLabelString()
	{
		GameUtil.FindUILabelAndSetText(base.transform, "Button_GuildDetailsInfo/Label", StringManager.GetUIString(eUIString.UISTRING_GUILD_INFODETAIL_COLOR));
	}

	/// <summary>
	/// Splits seconds into days, hours and minutes in index, then returns the largest nonzero unit
	/// with its name and the "before" text. A nonzero day or hour count stops the loop at once.
	/// Otherwise each unit overwrites the text and the minutes entry wins, with a floor of 1 when
	/// it is zero. For example, 5000 s gives 0 days and 1 hour, so the result is "1" + hours; 30 s
	/// gives 0 minutes, so the result is "1" + minutes.
	/// </summary>
	private string GetLastLoginTimeString(double m_beforeTotalSecond)
	{
		double num = m_beforeTotalSecond;
		string text = string.Empty;
		this.index[0] = (int)(num / 86400.0);
		num -= (double)(this.index[0] * 86400);
		// num is cast to int before dividing, so this is integer division.
		this.index[1] = (int)num / 3600;
		num -= (double)(this.index[1] * 3600);
		this.index[2] = (int)(num / 60.0);
		for (int i = 0; i < this.index.Length; i++)
		{
			if (this.index[i] > 0 && i != 2)
			{
				text = string.Concat(new string[]
				{
					this.index[i].ToString(),
					this.time_name[i],
					StringManager.GetUIString(eUIString.UISTRING_GUILD_DAYBEFORE)
				});
				break;
			}
			if (this.index[i] > 0)
			{
				text = string.Concat(new string[]
				{
					this.index[i].ToString(),
					this.time_name[i],
					StringManager.GetUIString(eUIString.UISTRING_GUILD_DAYBEFORE)
				});
			}
			else
			{
				text = "1" + this.time_name[i] + StringManager.GetUIString(eUIString.UISTRING_GUILD_DAYBEFORE);
			}
		}
		return text;
	}

	private UILabel GuildBattlePlalyTime;

	private UILabel LeftName;

	private UISprite LeftMark;

	private UISprite LeftMarkWing;

	private UILabel LeftStar;

	private UISlider LeftStarProgress;

	private Transform LeftWin;

	private Transform LeftDraw;

	private UILabel RightName;

	private UISprite RightMark;

	private UISprite RightMarkWing;

	private UILabel RightStar;

	private UISlider RightStarProgress;

	private Transform RightWin;

	private Transform RightDraw;

	private RecvGuildBattleMatchData nGuildBattleMatchData;

	/// <summary>
	/// Stars counted per user in the progress bar's denominator.
	/// </summary>
	private int iMaxStar = 3;

	/// <summary>
	/// Scratch buffer for days, hours and minutes, overwritten on every GetLastLoginTimeString
	/// call.
	/// </summary>
	private int[] index = new int[3];

	/// <summary>
	/// Localized unit names, filled in Awake in the same day, hour, minute order as index.
	/// </summary>
	private List<string> time_name = new List<string>();
}
