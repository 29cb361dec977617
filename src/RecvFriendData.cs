/*
 * Record of one friend entry: identity, level, Kakao fields, timestamps, PVP rating and ranking,
 * guild, dummy-friend markers and hero ID. ToString joins every field into one labelled line for
 * logs.
 */
using System;
using UnityEngine;
public class RecvFriendData
{
	public long userid;

	public string nickname;

	public int selectChar;

	public int Level;

	public string message;

	/// <summary>
	/// imgURL, KakaoNickName and dummyname start empty, and the other string fields start null.
	/// </summary>
	public string imgURL = string.Empty;

	public string KakaID;

	public string KakaoNickName = string.Empty;

	public DateTime expireTime;

	public long friendDB;

	public int friendtype;

	public DateTime lastPartyTime;

	public DateTime lastLoginTime;

	public int rating;

	public int ranking;

	public DateTime PVP_Time;

	public int delegateNpcTableID;

	public int delegateNpcGrade;

	public int GameFriendState;

	public DateTime GiftPleaseTime;

	public long pester_seq;

	public long GuildSeq;

	public int guildRank;

	public string dummyname = string.Empty;

	public bool dummyfriend;

	public int dummyNumber;

	/// <summary>
	/// Starts at -1 rather than 0, so a set hero can be told apart from the default.
	/// </summary>
	public int iHeroID = -1;

	public int iOpenOption;

	public int Rating_Grade;

	public string ToString()
	{
		// Builds one comma-separated "name: value" string. iHeroID is placed last, after
		// Rating_Grade, not in declaration order. Null strings come out empty. DateTime fields use
		// the current culture's format, so an unset time prints as DateTime.MinValue, for example
		// 1/1/0001 12:00:00 AM under en-US.
		return string.Concat(new object[]
		{
			"userid: ",
			this.userid,
			", nickname: ",
			this.nickname,
			", selectChar: ",
			this.selectChar,
			", Level: ",
			this.Level,
			", message: ",
			this.message,
			", imgURL: ",
			this.imgURL,
			", KakaID: ",
			this.KakaID,
			", KakaoNickName: ",
			this.KakaoNickName,
			", expireTime: ",
			this.expireTime,
			", friendDB: ",
			this.friendDB,
			", friendtype: ",
			this.friendtype,
			", lastPartyTime: ",
			this.lastPartyTime,
			", lastLoginTime: ",
			this.lastLoginTime,
			", rating: ",
			this.rating,
			", ranking: ",
			this.ranking,
			", PVP_Time: ",
			this.PVP_Time,
			", delegateNpcTableID: ",
			this.delegateNpcTableID,
			", delegateNpcGrade: ",
			this.delegateNpcGrade,
			", GameFriendState: ",
			this.GameFriendState,
			", GiftPleaseTime: ",
			this.GiftPleaseTime,
			", pester_seq: ",
			this.pester_seq,
			", GuildSeq: ",
			this.GuildSeq,
			", guildRank: ",
			this.guildRank,
			", dummyname: ",
			this.dummyname,
			", dummyfriend: ",
			this.dummyfriend,
			", dummyNumber: ",
			this.dummyNumber,
			", iOpenOption: ",
			this.iOpenOption,
			", Rating_Grade: ",
			this.Rating_Grade,
			", iHeroID: ",
			this.iHeroID
		});
	}
}
