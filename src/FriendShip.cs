/*
 * Holds one friend's profile fields as public data, with no logic or validation.
 */
using UnityEngine;
using System;

public class FriendShip
{
	public long		userID;
	public string	userName;
	public string	userNickName;

	public int		userClass;

	public int		userLV;
	public string	userImgURL;
	public string	KakaoID;
	/// <summary>
	/// A TimeSpan duration, not a point in time.
	/// </summary>
	public TimeSpan	expire_time;
	public string	whatFriend;
}
