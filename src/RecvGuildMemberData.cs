/*
 * Record of one guild member: identity, profile, dates, contribution, grade, reward flags and
 * delegate NPC.
 */
using System;
public class RecvGuildMemberData
{
	public long MemberSeq;

	public long MemberDB;

	public string MemberNickName;

	public int MemberLevel;

	public int MemberJoinFlag;

	public long MemberGuildSeq;

	public string MemberKakaoID;

	public int MemberClass;

	public int MemberProfileOpenOption;

	public string MemberProfileImg;

	public DateTime MemberGuildRegDate;

	public DateTime MemberLastLoginDate;

	public DateTime MemberExpireTime;

	public int MemberTotalContribution;

	/// <summary>
	/// Starts at 10 rather than 0.
	/// </summary>
	public int MemberGrade = 10;

	public int MemberRewardIsGet;

	public int MemberRewardEnableInJoinDate;

	public int MemberDelegateNpcTableID;

	public int MemberDelegateNpcLevel;

	/// <summary>
	/// Starts at -1, so an unranked member differs from rank 0.
	/// </summary>
	public int MemberContributionRank = -1;
}
