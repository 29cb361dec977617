// Stands in for the Kakao SDK's friend list (KakaoFriends, KakaoFriends.Friend): a guest has no friends, so the lists stay empty.
using System.Collections.Generic;

public class KakaoFriends
{
	public static readonly KakaoFriends Instance = new KakaoFriends();

	public class Friend
	{
		public string userid;
		public string nickname;
		public string profileImageUrl;
		public bool messageBlocked;
		public bool supportedDevice;
	}

	// Friends who play the game, and friends who can be invited.
	public readonly List<Friend> appFriends = new List<Friend>();
	public readonly List<Friend> friends = new List<Friend>();

	public Friend FindFriend(string userid) { return appFriends.Find(f => f.userid == userid) ?? friends.Find(f => f.userid == userid); }

	public void clearFriends() { appFriends.Clear(); friends.Clear(); }

	/// <summary>Fills the invitable list from the channel's friends that do not play; a guest has none.</summary>
	public void ParseUnPlayedFriend() { friends.Clear(); }
}
