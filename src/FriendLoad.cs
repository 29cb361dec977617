/*
 * Requests friend lists from the game server and fills the shared RecvGlobalValue dictionaries
 * from the replies. It also keeps a small per-user file that holds invite times and a daily count
 * of deleted game friends. SelectFriendLoad and FriendLoadAll each build a JSON request with the
 * user keys and a TABNO, send it through WebPacketModule and store a callback in loadFunc. The
 * matching receive handler clears g_bPacketLoad, picks an array by the keys the reply holds and
 * turns each entry into a RecvFriendData. It then calls loadFunc with FriendLoad.friend_type and
 * clears it; FriendLoadAll's handler first keeps requesting tabs until the kakao, game and
 * recommend loaded flags are all set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;


using System.IO;

public static class FriendLoad
{
	//0이면 카카오친구, 1이면 게임친구(미사용), 2면 카카오 게임친구 3이면 추천친구리스트, 4면 선물 받은 내역

	static int friend_type;
	/// <summary>
	/// Callback for the pending request. Each request overwrites it, so the last caller's callback
	/// is the one invoked. Handlers set it to null after calling it, and the FriendLoadAll chain
	/// hands it to the next request instead of calling it.
	/// </summary>
	public static FriendLoadFunc loadFunc;

	// 추가친구 초대일때문에...
	private const int KakaoInviteDay = 31;				// 카카오친구 초대기간	
	private const int WaitCount 	 = 30;

	private static string filepath 	 = string.Empty;
	/// <summary>
	/// A static field initializer, evaluated once when the class is first used, so the nickname in
	/// RecvGlobalValue at that moment fixes the file name for the rest of the run.
	/// </summary>
	private static string fileName 	 = RecvGlobalValue.g_strUserNickName + "Friend.txt";
	/// <summary>
	/// Set to true before SettingLoad runs, so the file is read at most once through the two
	/// request methods, even if that read throws.
	/// </summary>
	private static bool bFriendSavedDataLoad = false;						// 친구 추가때문에 불러옴

	/// <summary>
	/// Compared by calendar date in ingameDayReset and SettingLoad; GameFriendDelete also stamps
	/// it, so it holds the time of the last delete or reset.
	/// </summary>
	public static DateTime tLastDeleteResetTime;							// 마지막으로 삭제한 시간...
	/// <summary>
	/// Incremented by GameFriendDelete, zeroed when the date changes, and stored in the file as
	/// DeleteCount.
	/// </summary>
	public static int iDailyGameFriendDeleteCount = 0;						// 게임친구를 몇명이나 삭제했나...

	/// <summary>
	/// Call From EventTrigger
	/// </summary>
	/// <param name="type">Type.</param>
	public static void SelectFriendLoad(int type, FriendLoadFunc fun = null, string searchName = "")
	{
		// Lazy load of the settings file on the first request, so invite history and the delete
		// count exist before any list is shown.
		if (bFriendSavedDataLoad == false)
		{
			bFriendSavedDataLoad = true;
			SettingLoad();
		}

		// Without network mode nothing is sent, but loadFunc is still stored below.
		if (GlobalVersionDefine.g_bIsNetwork == true)
		{
			friend_type = type;

			JSONObject jsonObj = new JSONObject();
			JSONArray array = new JSONArray();
			
			// UserData
			jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonObj.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			jsonObj.Add("TABNO", type);

			// For tab 0 the userid of every entry in KakaoFriends.Instance.appFriends is sent as
			// FRIENDS; a null list sends an empty array.
			if(type == 0)
			{
				var friends = KakaoFriends.Instance.appFriends;

				if(friends != null)
				{
					for(int i=0;i<friends.Count;i++)
					{
						array.Add(friends[i].userid);
					}
				}

				jsonObj.Add("FRIENDS", array);
			}
			else if(type == 3)
			{ //내 카카오친구들
				// Tab 3 also sends the search text as NICKNAME (empty by default) and the same
				// FRIENDS array. Every other tab sends only USERKEY, USERDB and TABNO.
				jsonObj.Add("NICKNAME", searchName);

				array = new JSONArray();

				var friends = KakaoFriends.Instance.appFriends;
				
				if(friends != null)
				{
					for(int i=0;i<friends.Count;i++)
					{
						array.Add(friends[i].userid);
					}
				}

				jsonObj.Add("FRIENDS", array);
			}

			string packet = jsonObj.ToString();

			// The reply goes to Recv_Packet_FriendSelectLoad, which fills one list and calls back
			// without requesting further tabs.
			WebPacketModule.kInst.SendPacket("Packet_FriendSelect", packet, Recv_Packet_FriendSelectLoad);
			// Stays true until the receive handler clears it as its first step.
			RecvGlobalValue.g_bPacketLoad = true;
		}

		loadFunc = fun;
	}

	/// <summary>
	/// Parses one reply, fills the dictionary for the list it carries, then invokes loadFunc once.
	/// </summary>
	static void Recv_Packet_FriendSelectLoad(string packet)
	{
		GameFramework.Instance.SDK_Warring("START - Recv_Packet_FriendSelectLoad", true);
		Debug.Log(packet);

		// A local that shadows the static field. It is derived from the reply's keys, not from the
		// tab that was requested.
		int friend_type = 0;
		RecvGlobalValue.g_bPacketLoad = false;

		JSONObject jsonObj = JSONObject.Parse(packet);

		if(jsonObj != null)
		{
			JSONObject tempObj = null;
			JSONArray jsonArray = null;

			// Keys are tested in a fixed order and each match overwrites jsonArray, so the last
			// key present wins. Example: a reply holding both gamefriend and recommend sets both
			// loaded flags but parses only the recommend array as type 3.
			if (jsonObj.ContainsKey("kakaofriend")) {
				RecvGlobalValue.g_bKakaoFriendLoad = true;
				jsonArray = jsonObj.GetArray ("kakaofriend");
				friend_type = 0;
			}
			
			if(jsonObj.ContainsKey("gamefriend"))
			{
				RecvGlobalValue.g_bGameFriendLoad = true;

				jsonArray = jsonObj.GetArray("gamefriend");
				friend_type = 2;
			}

			if(jsonObj.ContainsKey("recommend"))
			{
				RecvGlobalValue.g_bRecommendFriendLoad = true;

				jsonArray = jsonObj.GetArray("recommend");
				friend_type = 3;
			}

			if(jsonObj.ContainsKey("callfriend"))
			{
				jsonArray = jsonObj.GetArray("callfriend");
				friend_type = 4;
			}

			if(jsonObj.ContainsKey("pestersel"))
			{
				jsonArray = jsonObj.GetArray("pestersel");
				friend_type = 5;
			}

			// A reply that failed to parse, or that has none of the five keys, skips straight to
			// the final callback.
			if(jsonArray != null)
			{
				if(friend_type == 0 || friend_type == 2)
				{
					List<string> kakaoIDList = new List<string>();

					Dictionary<long, RecvFriendData> tempObject;

					// Types 0 and 2 share the parsing below but go into separate dictionaries
					// keyed by userid.
					if(friend_type == 0)
						tempObject = RecvGlobalValue.g_listKakaoFriendRecvFriends;
					else
						tempObject = RecvGlobalValue.g_listGameFriendRecvFriends;

					for(int i = 0;i<jsonArray.Length;i++)
					{
						tempObj = jsonArray[i].Obj;

						RecvFriendData temp = null;

						// Entries without game_connect_no or nick_name are skipped entirely.
						if(tempObj.ContainsKey("game_connect_no") && tempObj.ContainsKey("nick_name"))
						{
							temp = new RecvFriendData();
							temp.friendDB = (long)tempObj.GetNumber("game_connect_no");
						}
						else
							continue;

						// For these tabs the friend_seq value is the dictionary key.
						temp.userid = (long)tempObj.GetNumber("friend_seq");
						temp.nickname = GlobalUtils.Base64Decoding(tempObj.GetString("nick_name"));
						temp.selectChar = (int)tempObj.GetNumber("last_class_no");
						temp.friendtype = friend_type;
						// DateTime.Parse throws FormatException on a malformed string, which would
						// end the handler before loadFunc is called.
						temp.expireTime = DateTime.Parse(tempObj.GetString("expire_date"));
						temp.lastPartyTime = DateTime.Parse(tempObj.GetString("use_expire_time"));
						temp.lastLoginTime = DateTime.Parse(tempObj.GetString("last_login_date"));
						temp.PVP_Time = DateTime.Parse(tempObj.GetString("pk_update_date"));
						temp.message = GetLastLoginTime(temp.lastLoginTime);

						if(tempObj.ContainsKey("game_firend"))
						{
							temp.GameFriendState = (int)tempObj.GetNumber("game_firend");
						}
						else
						{
							// An entry without game_firend gets state 1.
							temp.GameFriendState = 1;
						}

						if(tempObj.ContainsKey("pester_expire_time"))
						{
							temp.GiftPleaseTime = DateTime.Parse(tempObj.GetString("pester_expire_time"));
						}
						else
						{
							// Without pester_expire_time the value is default(DateTime), i.e.
							// DateTime.MinValue.
							temp.GiftPleaseTime = new DateTime();
						}

						// Channel ids of type-0 entries are gathered into kakaoIDList. The list is
						// used to look up images now and later to find appFriends that the server
						// did not return.
						if (tempObj.ContainsKey ("channel_user_id"))
						{
							temp.KakaID = tempObj.GetString("channel_user_id");
							
							if (friend_type == 0)
							{
								kakaoIDList.Add(temp.KakaID);
							}
						}

						// The default open option applies unless the entry carries open_profile.
						temp.iOpenOption = LocalDataUtil.DefaultOpenOption;

						if(tempObj.ContainsKey("open_profile"))
						{
							temp.iOpenOption = (int)tempObj.GetNumber("open_profile");
						}

						List<KakaoFriends.Friend> friends = null;

						if (!RecvGlobalValue.g_bGuestLogin)
						{
							friends = KakaoFriends.Instance.appFriends;
						}

						// A game friend that is also in the kakao dictionary reuses that entry's
						// KakaoNickName, and its imgURL when profile_url is present and the open
						// option allows the profile image. Otherwise the image comes from
						// profile_url alone.
						if(friend_type == 2)
						{//내 게임친구들
							if(RecvGlobalValue.g_listKakaoFriendRecvFriends.ContainsKey(temp.userid))
							{
								temp.KakaoNickName = RecvGlobalValue.g_listKakaoFriendRecvFriends[temp.userid].KakaoNickName;
								
								if(tempObj.ContainsKey("profile_url") && LocalDataUtil.OpenOptionCheck(temp.iOpenOption, OpenOptionType.ProfileImg))
                    			{
									temp.imgURL = RecvGlobalValue.g_listKakaoFriendRecvFriends[temp.userid].imgURL;
								}
							}
							else
							{
								if(tempObj.ContainsKey("profile_url"))
								{
									if(LocalDataUtil.OpenOptionCheck(temp.iOpenOption, OpenOptionType.ProfileImg))
                    				{
										temp.imgURL = GlobalUtils.Base64Decoding(tempObj.GetString("profile_url"));
									}
								}
							}
						}
						else if(friend_type == 0)
						{
							// Scans every id gathered so far, not only this entry's id. The last
							// id in kakaoIDList that matches an appFriend sets imgURL, so when
							// this entry has a matching channel id, its own image is the one kept.
							List<KakaoFriends.Friend> tempList = new List<KakaoFriends.Friend>();

							for(int k = 0 ; k < KakaoFriends.Instance.appFriends.Count ; k++)
							{
								tempList.Add(KakaoFriends.Instance.appFriends[k]);
							}

							for(int j = 0;j<kakaoIDList.Count;j++)
							{
								for(int n = 0;n<tempList.Count;n++)
								{
									if(tempList[n].userid == kakaoIDList[j])
									{
										temp.imgURL = tempList[n].profileImageUrl;
										break;
									}
								}
							}
						}
						
						// The level is derived by GameUtil.GetLevel from last_player_id.
						temp.Level = GameUtil.GetLevel((int)tempObj.GetNumber("last_player_id"));
						int rating = (int)tempObj.GetNumber("rating");

						temp.rating = rating;

						temp.delegateNpcTableID = (int)tempObj.GetNumber("delegate_npc_id");
						if(tempObj.ContainsKey("delegate_npc_grade"))
						{
							temp.delegateNpcGrade = (int)tempObj.GetNumber("delegate_npc_grade");
						}

						temp.GuildSeq = (long)tempObj.GetNumber("guild_seq");
						temp.guildRank = (int)tempObj.GetNumber("guild_rn");

						// Upsert: a newer reply replaces an entry with the same userid. Entries
						// absent from the reply stay, because this dictionary is never cleared
						// here.
						if(!tempObject.ContainsKey(temp.userid))
						{
							tempObject.Add(temp.userid, temp);
						}
						else
						{
							tempObject[temp.userid] = temp;
						}
					}

					// For a non-guest kakao load, app friends the server did not return are added
					// as placeholder entries.
					if(friend_type == 0 && !RecvGlobalValue.g_bGuestLogin)
					{
						List<KakaoFriends.Friend> tempList = new List<KakaoFriends.Friend>();
						
						for(int k = 0 ; k < KakaoFriends.Instance.appFriends.Count ; k++)
						{
							tempList.Add(KakaoFriends.Instance.appFriends[k]);
						}

						for(int j = 0;j<kakaoIDList.Count;j++)
						{
							for(int n = 0;n<tempList.Count;n++)
							{
								if(tempList[n].userid == kakaoIDList[j])
								{
									// The break removes at most one appFriend per id, and it also
									// keeps the loop from going on over the list it just changed.
									tempList.Remove(tempList[n]);
									break;
								}
							}
						}

						for(int n = 0 ; n < tempList.Count ; n++)
						{
							RecvFriendData nFriend = new RecvFriendData();
							
							// Placeholders get negative keys from their position: with appFriends
							// [A, B, C] and only A returned, B gets -1 and C gets -2. An existing
							// key is not replaced, so an older placeholder at -1 survives a
							// reload.
							nFriend.userid = (n + 1 )* -1;
							nFriend.nickname = tempList[n].nickname;
							nFriend.selectChar = 0;	//Default Warior
							nFriend.friendtype = friend_type;
							nFriend.message = string.Empty;
							nFriend.imgURL = tempList[n].profileImageUrl;
							nFriend.KakaID = tempList[n].userid;

							if(!tempObject.ContainsKey(nFriend.userid))
							{
								tempObject.Add(nFriend.userid, nFriend);
							}
						}
					}
				}
				else if(friend_type == 3)
				{
					// Recommend entries are keyed by account_seq and added only when the key is
					// new. Existing entries are neither refreshed nor removed, since the
					// dictionary isn't cleared.
					for(int i = 0;i<jsonArray.Length;i++)
					{
						RecvFriendData temp = null;
						tempObj = jsonArray[i].Obj;

						if(tempObj.ContainsKey("game_connect_no") && tempObj.ContainsKey("nick_name"))
						{
							temp = new RecvFriendData();
							temp.friendDB = (long)tempObj.GetNumber("game_connect_no");
						}
						else
							continue;

						temp.userid = (long)tempObj.GetNumber("account_seq");
						temp.nickname = GlobalUtils.Base64Decoding(tempObj.GetString("nick_name"));
						temp.selectChar = (int)tempObj.GetNumber("last_class_no");
						temp.lastLoginTime = DateTime.Parse(tempObj.GetString("last_login_date"));

						temp.Level = GameUtil.GetLevel((int)tempObj.GetNumber("last_player_id"));

						temp.delegateNpcTableID = (int)tempObj.GetNumber("delegate_npc_id");
						if(tempObj.ContainsKey("delegate_npc_grade"))
						{
							temp.delegateNpcGrade = (int)tempObj.GetNumber("delegate_npc_grade");
						}

						if(tempObj.ContainsKey("open_profile"))
						{
							temp.iOpenOption = (int)tempObj.GetNumber("open_profile");
						}

						temp.KakaID = tempObj.GetString("channel_user_id");

						temp.friendtype = 3;

						temp.GuildSeq = (long)tempObj.GetNumber("guild_seq");
						temp.guildRank = (int)tempObj.GetNumber("guild_rn");
						
						if(!RecvGlobalValue.g_listRecvRecommendFriends.ContainsKey(temp.userid))
						{
							RecvGlobalValue.g_listRecvRecommendFriends.Add(temp.userid, temp);
						}
					}
				}
				else if(FriendLoad.friend_type == 4)
				{
					// This list is rebuilt from scratch on each reply, keyed by account_seq.
					RecvGlobalValue.g_listRecvAgreeWaitFriends.Clear();

					for(int i = 0;i<jsonArray.Length;i++)
					{
						RecvFriendData temp = null;
						tempObj = jsonArray[i].Obj;

						if(tempObj.ContainsKey("game_connect_no") && tempObj.ContainsKey("nick_name"))
						{
							temp = new RecvFriendData();
							temp.friendDB = (long)tempObj.GetNumber("game_connect_no");
						}
						else
							continue;

						temp.userid = (long)tempObj.GetNumber("account_seq");
						temp.nickname = GlobalUtils.Base64Decoding(tempObj.GetString("nick_name"));
						temp.selectChar = (int)tempObj.GetNumber("last_class_no");
						temp.lastLoginTime = DateTime.Parse(tempObj.GetString("last_login_date"));
						temp.message = GetLastLoginTime(temp.lastLoginTime);
						temp.Level = GameUtil.GetLevel((int)tempObj.GetNumber("last_player_id"));
						temp.friendtype = 4;

						temp.delegateNpcTableID = (int)tempObj.GetNumber("delegate_npc_id");
						if(tempObj.ContainsKey("delegate_npc_grade"))
						{
							temp.delegateNpcGrade = (int)tempObj.GetNumber("delegate_npc_grade");
						}
						
						temp.GuildSeq = (long)tempObj.GetNumber("guild_seq");
						temp.guildRank = (int)tempObj.GetNumber("guild_rn");

						if(!RecvGlobalValue.g_listRecvAgreeWaitFriends.ContainsKey(temp.userid))
						{
							RecvGlobalValue.g_listRecvAgreeWaitFriends.Add(temp.userid, temp);
						}
					}
				}
				else if(friend_type == 5)
				{
					// The same dictionary as tab 4, but keyed by pester_seq, so loading either tab
					// replaces the other's contents.
					RecvGlobalValue.g_listRecvAgreeWaitFriends.Clear();

					for(int i = 0;i<jsonArray.Length;i++)
					{
						RecvFriendData temp = null;
						tempObj = jsonArray[i].Obj;

						if(tempObj.ContainsKey("game_connect_no") && tempObj.ContainsKey("nick_name"))
						{
							temp = new RecvFriendData();
							temp.friendDB = (long)tempObj.GetNumber("game_connect_no");
						}
						else
							continue;

						temp.nickname = GlobalUtils.Base64Decoding(tempObj.GetString("nick_name"));
						temp.selectChar = (int)tempObj.GetNumber("last_class_no");
						temp.userid = (long)tempObj.GetNumber("friend_seq");
						temp.pester_seq = (long)tempObj.GetNumber("pester_seq");
						if(tempObj.ContainsKey("delegate_npc_id"))
						{
							temp.delegateNpcTableID = (int)tempObj.GetNumber("delegate_npc_id");
						}
						if(tempObj.ContainsKey("delegate_npc_grade"))
						{
							temp.delegateNpcGrade = (int)tempObj.GetNumber("delegate_npc_grade");
						}
						temp.friendtype = 5;
						
						if(!RecvGlobalValue.g_listRecvAgreeWaitFriends.ContainsKey(temp.pester_seq))
						{
							RecvGlobalValue.g_listRecvAgreeWaitFriends.Add(temp.pester_seq, temp);
						}
					}
					
					// Tab 5 calls back and returns early, skipping the status log below.
					if(loadFunc != null)
					{
						loadFunc(FriendLoad.friend_type);
					}
					loadFunc = null;
					return;
				}
			}					
		}
		
		Debug.Log("KakaoFriend : " + RecvGlobalValue.g_bKakaoFriendLoad.ToString() + "\n"
			              + "GameFriend : " + RecvGlobalValue.g_bGameFriendLoad.ToString());

		// Runs for every outcome except tab 5, including unparsed replies, with the static tab of
		// the request.
		if(loadFunc != null)
		{
			loadFunc(FriendLoad.friend_type);
		}
		
		FriendLoad.loadFunc = null;
	}

	/// <summary>
	/// Call From EventTrigger
	/// </summary>
	/// <param name="type">Type.</param>
	public static void FriendLoadAll(int type, FriendLoadFunc fun = null, string searchName = "")
	{
		// Same lazy settings load as in SelectFriendLoad.
		if (bFriendSavedDataLoad == false)
		{
			bFriendSavedDataLoad = true;
			SettingLoad();
		}

		// A guest login has no kakao list to request. The kakao flag is set without a request, and
		// the call is redirected to the first unloaded list of game (2) or recommend (3). Example:
		// a guest with all flags false calling with tab 0 ends up sending TABNO 2. If both lists
		// are already loaded, the requested tab is sent as is.
		if(type != 5 &&
				          !RecvGlobalValue.g_bKakaoFriendLoad &&
				         RecvGlobalValue.g_bGuestLogin)
		{
			RecvGlobalValue.g_bKakaoFriendLoad = true;

			if(!RecvGlobalValue.g_bGameFriendLoad)
			{
				FriendLoad.FriendLoadAll(2, fun);

				return;
			}

			if(!RecvGlobalValue.g_bRecommendFriendLoad)
			{
				FriendLoad.FriendLoadAll(3, fun);

				return;
			}
		}

		if(GlobalVersionDefine.g_bIsNetwork == true)
		{
			// Stores the tab that loadFunc receives when the chain finishes.
			FriendLoad.friend_type = type;

			JSONObject jsonObj = new JSONObject();
			JSONArray array = new JSONArray();
			
			// UserData
			jsonObj.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jsonObj.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			jsonObj.Add("TABNO", type);

			// The request body matches SelectFriendLoad: FRIENDS for tabs 0 and 3, plus NICKNAME
			// for tab 3.
			if(type == 0)
			{
				var friends = KakaoFriends.Instance.appFriends;

				if(friends != null)
				{
					for(int i=0;i<friends.Count;i++)
					{
						array.Add(friends[i].userid);
					}
				}

				jsonObj.Add("FRIENDS", array);
			}
			else if(type == 3)
			{
				jsonObj.Add("NICKNAME", searchName);

				array = new JSONArray();
				var friends = KakaoFriends.Instance.appFriends;

				if(friends != null)
				{
					for(int i=0;i<friends.Count;i++)
					{
						array.Add(friends[i].userid);
					}
				}
				
				jsonObj.Add("FRIENDS", array);
			}

			string packet = jsonObj.ToString();
			
			// The reply goes to Recv_Packet_FriendSelect, which may issue follow-up requests.
			WebPacketModule.kInst.SendPacket("Packet_FriendSelect", packet, Recv_Packet_FriendSelect);
			RecvGlobalValue.g_bPacketLoad = true;
		}

		// The callback is stored after the send and carried through the whole chain.
		loadFunc = fun;
	}

	/// <summary>
	/// Parses a reply like Recv_Packet_FriendSelectLoad. Afterwards it requests whichever of the
	/// kakao, game and recommend lists is still unloaded, and calls loadFunc only once all three
	/// flags are set.
	/// </summary>
	static void Recv_Packet_FriendSelect(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, " Recv_Packet_FriendSelect : " + packet);

		int friend_type = 0;
		RecvGlobalValue.g_bPacketLoad = false;
		
		JSONObject jsonObj = JSONObject.Parse(packet);

		if(jsonObj != null)
		{
			JSONObject tempObj = null;
			JSONArray jsonArray = null;

			// The same key order applies: the last key present decides jsonArray and the local
			// type.
			if (jsonObj.ContainsKey("kakaofriend")) {
				RecvGlobalValue.g_bKakaoFriendLoad = true;
				jsonArray = jsonObj.GetArray ("kakaofriend");
				friend_type = 0;
			}
			
			if(jsonObj.ContainsKey("gamefriend"))
			{
				RecvGlobalValue.g_bGameFriendLoad = true;

				jsonArray = jsonObj.GetArray("gamefriend");
				friend_type = 2;
			}

			if(jsonObj.ContainsKey("recommend"))
			{
				RecvGlobalValue.g_bRecommendFriendLoad = true;

				jsonArray = jsonObj.GetArray("recommend");
				friend_type = 3;
			}

			if(jsonObj.ContainsKey("callfriend"))
			{
				jsonArray = jsonObj.GetArray("callfriend");
				friend_type = 4;
			}

			if(jsonObj.ContainsKey("pestersel"))
			{
				jsonArray = jsonObj.GetArray("pestersel");
				friend_type = 5;
			}
			
			if(jsonArray != null)
			{
				if(friend_type == 0 || friend_type == 2)
				{
					List<string> kakaoIDList = new List<string>();

					Dictionary<long, RecvFriendData> tempObject;

					if(friend_type == 0)
						tempObject = RecvGlobalValue.g_listKakaoFriendRecvFriends;
					else
						tempObject = RecvGlobalValue.g_listGameFriendRecvFriends;

					for(int i = 0;i<jsonArray.Length;i++)
					{
						tempObj = jsonArray[i].Obj;

						RecvFriendData temp = null;

						if(tempObj.ContainsKey("game_connect_no") && tempObj.ContainsKey("nick_name"))
						{
							temp = new RecvFriendData();
							temp.friendDB = (long)tempObj.GetNumber("game_connect_no");
						}
						else
							continue;

						temp.userid = (long)tempObj.GetNumber("friend_seq");
						temp.nickname = GlobalUtils.Base64Decoding(tempObj.GetString("nick_name"));

						// Here last_class_no is optional; without it selectChar keeps its default.
						if(tempObj.ContainsKey("last_class_no"))
						{
							temp.selectChar = (int)tempObj.GetNumber("last_class_no");
						}
						
						temp.friendtype = friend_type;
						temp.expireTime = DateTime.Parse(tempObj.GetString("expire_date"));
						temp.lastPartyTime = DateTime.Parse(tempObj.GetString("use_expire_time"));
						temp.lastLoginTime = DateTime.Parse(tempObj.GetString("last_login_date"));
						temp.PVP_Time = DateTime.Parse(tempObj.GetString("pk_update_date"));
						temp.message = GetLastLoginTime(temp.lastLoginTime);

						temp.iOpenOption = LocalDataUtil.DefaultOpenOption;

						if(tempObj.ContainsKey("open_profile"))
						{
							temp.iOpenOption = (int)tempObj.GetNumber("open_profile");
						}

						if(tempObj.ContainsKey("game_firend"))
						{
							temp.GameFriendState = (int)tempObj.GetNumber("game_firend");
						}
						else
						{
							temp.GameFriendState = 1;
						}

						if(tempObj.ContainsKey("pester_expire_time"))
						{
							temp.GiftPleaseTime = DateTime.Parse(tempObj.GetString("pester_expire_time"));
						}
						else
						{
							temp.GiftPleaseTime = new DateTime();
						}

						if (tempObj.ContainsKey ("channel_user_id"))
						{
							temp.KakaID = tempObj.GetString("channel_user_id");

							if (friend_type == 0)
							{
								kakaoIDList.Add(temp.KakaID);
							}
						}

						// profile_url is decoded for every entry when the open option allows the
						// image. The branches below may then replace it.
						if (tempObj.ContainsKey ("profile_url"))
						{
							if(LocalDataUtil.OpenOptionCheck(temp.iOpenOption, OpenOptionType.ProfileImg))
                    		{
								temp.imgURL = GlobalUtils.Base64Decoding(tempObj.GetString("profile_url"));
							}
						}

						List<KakaoFriends.Friend> friends = null;

						if (!RecvGlobalValue.g_bGuestLogin)
						{
							friends = KakaoFriends.Instance.appFriends;
						}

						if(friend_type == 2)
						{
							if(RecvGlobalValue.g_listKakaoFriendRecvFriends.ContainsKey(temp.userid))
							{
								temp.KakaoNickName = RecvGlobalValue.g_listKakaoFriendRecvFriends[temp.userid].KakaoNickName;
								
								// A game friend found in the kakao dictionary takes that entry's
								// imgURL whenever the open option allows it, even if the reply has
								// no profile_url.
								if(LocalDataUtil.OpenOptionCheck(temp.iOpenOption, OpenOptionType.ProfileImg))
                    			{
									temp.imgURL = RecvGlobalValue.g_listKakaoFriendRecvFriends[temp.userid].imgURL;
								}
							}
							else
							{
								if(tempObj.ContainsKey("profile_url"))
								{
									if(LocalDataUtil.OpenOptionCheck(temp.iOpenOption, OpenOptionType.ProfileImg))
                    				{
										temp.imgURL = GlobalUtils.Base64Decoding(tempObj.GetString("profile_url"));
									}
								}
							}
						}
						else if(friend_type == 0)
						{
							List<KakaoFriends.Friend> tempList = new List<KakaoFriends.Friend>();

							for(int k = 0 ; k < KakaoFriends.Instance.appFriends.Count ; k++)
							{
								tempList.Add(KakaoFriends.Instance.appFriends[k]);
							}

							for(int j = 0;j<kakaoIDList.Count;j++)
							{
								for(int n = 0;n<tempList.Count;n++)
								{
									if(tempList[n].userid == kakaoIDList[j])
									{
										// Unlike the other handler, the app friend's image is
										// taken only when the entry's open option allows the
										// profile image. If it doesn't, the inner loop keeps
										// scanning.
										if(LocalDataUtil.OpenOptionCheck(temp.iOpenOption, OpenOptionType.ProfileImg))
                    					{
											temp.imgURL = tempList[n].profileImageUrl;
											GameFramework.Instance.SDK_Warring("friend.imgURL = " + temp.imgURL, true);
											break;
										}
									}
								}
							}
						}
						
						temp.Level = GameUtil.GetLevel((int)tempObj.GetNumber("last_player_id"));
						int rating = (int)tempObj.GetNumber("rating");
						
						temp.rating = rating;

						temp.delegateNpcTableID = (int)tempObj.GetNumber("delegate_npc_id");
						if(tempObj.ContainsKey("delegate_npc_grade"))
						{
							temp.delegateNpcGrade = (int)tempObj.GetNumber("delegate_npc_grade");
						}

						temp.GuildSeq = (long)tempObj.GetNumber("guild_seq");
						temp.guildRank = (int)tempObj.GetNumber("guild_rn");

						if(!tempObject.ContainsKey(temp.userid))
						{
							tempObject.Add(temp.userid, temp);
						}
						else
						{
							tempObject[temp.userid] = temp;
						}
					}

					// Placeholders for app friends missing from the reply use the same
					// negative-key scheme as in Recv_Packet_FriendSelectLoad.
					if(friend_type == 0 && !RecvGlobalValue.g_bGuestLogin)
					{
						List<KakaoFriends.Friend> tempList = new List<KakaoFriends.Friend>();
						
						for(int k = 0 ; k < KakaoFriends.Instance.appFriends.Count ; k++)
						{
							tempList.Add(KakaoFriends.Instance.appFriends[k]);
						}

						for(int j = 0;j<kakaoIDList.Count;j++)
						{
							for(int n = 0;n<tempList.Count;n++)
							{
								if(tempList[n].userid == kakaoIDList[j])
								{
									tempList.Remove(tempList[n]);
									break;
								}
							}
						}

						for(int n = 0 ; n < tempList.Count ; n++)
						{
							RecvFriendData nFriend = new RecvFriendData();
							
							nFriend.userid = (n + 1 )* -1;
							nFriend.nickname = tempList[n].nickname;
							nFriend.selectChar = 0;	//Default Warior
							nFriend.friendtype = friend_type;
							nFriend.message = string.Empty;
							nFriend.imgURL = tempList[n].profileImageUrl;
							nFriend.KakaID = tempList[n].userid;

							if(!tempObject.ContainsKey(nFriend.userid))
							{
								tempObject.Add(nFriend.userid, nFriend);
							}
						}
					}
				}
				else if(friend_type == 3)
				{
					// An empty recommend reply is treated as a failed search. A message box is
					// shown only when Dialog_Friend.findID holds a search name.
					if(jsonArray.Length > 0)
					{
						for(int i = 0;i<jsonArray.Length;i++)
						{
							RecvFriendData temp = null;
							tempObj = jsonArray[i].Obj;

							if(tempObj.ContainsKey("game_connect_no") && tempObj.ContainsKey("nick_name"))
							{
								temp = new RecvFriendData();
								temp.friendDB = (long)tempObj.GetNumber("game_connect_no");
							}
							else
								continue;

							temp.userid = (long)tempObj.GetNumber("account_seq");
							temp.nickname = GlobalUtils.Base64Decoding(tempObj.GetString("nick_name"));
							temp.selectChar = (int)tempObj.GetNumber("last_class_no");
							temp.lastLoginTime = DateTime.Parse(tempObj.GetString("last_login_date"));

							temp.Level = GameUtil.GetLevel((int)tempObj.GetNumber("last_player_id"));

							temp.delegateNpcTableID = (int)tempObj.GetNumber("delegate_npc_id");
							if(tempObj.ContainsKey("delegate_npc_grade"))
							{
								temp.delegateNpcGrade = (int)tempObj.GetNumber("delegate_npc_grade");
							}

							if(tempObj.ContainsKey("open_profile"))
							{
								temp.iOpenOption = (int)tempObj.GetNumber("open_profile");
							}

							temp.KakaID = tempObj.GetString("channel_user_id");

							temp.friendtype = 3;

							temp.GuildSeq = (long)tempObj.GetNumber("guild_seq");
							temp.guildRank = (int)tempObj.GetNumber("guild_rn");

							if(!RecvGlobalValue.g_listRecvRecommendFriends.ContainsKey(temp.userid))
							{
								RecvGlobalValue.g_listRecvRecommendFriends.Add(temp.userid, temp);
							}
						}
					}
					else
					{
						if(!string.IsNullOrEmpty(Dialog_Friend.findID))
						{
							string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_NOT_EXIST_FRIEND_TO);
							// The search name and a second game message fill the placeholders of
							// MESSAGE_NOT_EXIST_FRIEND_TO; GameUtil.GetLineFeed then processes the
							// text before display.
							string FindMessage = string.Format(strMessage, Dialog_Friend.findID, StringManager.GetGameMessage(eGameMessage.MESSAGE_NOT_EXIST_FRIEND));
							FindMessage = GameUtil.GetLineFeed(FindMessage);

							DynamicUIManager.ShowMessageBox(FindMessage, eMessageBox.MSG_TYPE_OK, null, null, null, null, null);
						}
					}
				}
				else if(FriendLoad.friend_type == 4)
				{
					RecvGlobalValue.g_listRecvAgreeWaitFriends.Clear();

					for(int i = 0;i<jsonArray.Length;i++)
					{
						RecvFriendData temp = null;
						tempObj = jsonArray[i].Obj;

						if(tempObj.ContainsKey("game_connect_no") && tempObj.ContainsKey("nick_name"))
						{
							temp = new RecvFriendData();
							temp.friendDB = (long)tempObj.GetNumber("game_connect_no");
						}
						else
							continue;

						temp.userid = (long)tempObj.GetNumber("account_seq");
						temp.nickname = GlobalUtils.Base64Decoding(tempObj.GetString("nick_name"));
						temp.selectChar = (int)tempObj.GetNumber("last_class_no");
						temp.lastLoginTime = DateTime.Parse(tempObj.GetString("last_login_date"));
						temp.message = GetLastLoginTime(temp.lastLoginTime);
						temp.Level = GameUtil.GetLevel((int)tempObj.GetNumber("last_player_id"));
						temp.friendtype = 4;

						temp.delegateNpcTableID = (int)tempObj.GetNumber("delegate_npc_id");
						if(tempObj.ContainsKey("delegate_npc_grade"))
						{
							temp.delegateNpcGrade = (int)tempObj.GetNumber("delegate_npc_grade");
						}
						
						temp.GuildSeq = (long)tempObj.GetNumber("guild_seq");
						temp.guildRank = (int)tempObj.GetNumber("guild_rn");

						if(!RecvGlobalValue.g_listRecvAgreeWaitFriends.ContainsKey(temp.userid))
						{
							RecvGlobalValue.g_listRecvAgreeWaitFriends.Add(temp.userid, temp);
						}
					}
				}
				else if(friend_type == 5)
				{
					// This shares the tab-4 dictionary, which is cleared here and keyed by
					// pester_seq.
					RecvGlobalValue.g_listRecvAgreeWaitFriends.Clear();

					for(int i = 0;i<jsonArray.Length;i++)
					{
						RecvFriendData temp = null;
						tempObj = jsonArray[i].Obj;

						if(tempObj.ContainsKey("game_connect_no") && tempObj.ContainsKey("nick_name"))
						{
							temp = new RecvFriendData();
							temp.friendDB = (long)tempObj.GetNumber("game_connect_no");
						}
						else
							continue;

						temp.nickname = GlobalUtils.Base64Decoding(tempObj.GetString("nick_name"));
						temp.selectChar = (int)tempObj.GetNumber("last_class_no");
						temp.userid = (long)tempObj.GetNumber("friend_seq");
						temp.pester_seq = (long)tempObj.GetNumber("pester_seq");
						if(tempObj.ContainsKey("delegate_npc_id"))
						{
							temp.delegateNpcTableID = (int)tempObj.GetNumber("delegate_npc_id");
						}
						if(tempObj.ContainsKey("delegate_npc_grade"))
						{
							temp.delegateNpcGrade = (int)tempObj.GetNumber("delegate_npc_grade");
						}
						temp.friendtype = 5;

						// Only this handler also records the channel id for tab-5 entries.
						temp.KakaID = tempObj.GetString("channel_user_id");
						
						if(!RecvGlobalValue.g_listRecvAgreeWaitFriends.ContainsKey(temp.pester_seq))
						{
							RecvGlobalValue.g_listRecvAgreeWaitFriends.Add(temp.pester_seq, temp);
						}
					}
					
					if(loadFunc != null)
					{
						loadFunc(FriendLoad.friend_type);
					}
					loadFunc = null;
					return;
				}
			}					
		}

		Debug.Log("KakaoFriend : " + RecvGlobalValue.g_bKakaoFriendLoad.ToString() + "\n"
			          + "GameFriend : " + RecvGlobalValue.g_bGameFriendLoad.ToString() + "\n"
			          + "RecommendFriend : " + RecvGlobalValue.g_bRecommendFriendLoad.ToString());

		// Chains requests in a fixed order: kakao, then game, then recommend. Each reply sets its
		// own flag, so the chain advances one tab per reply. Example: with all flags false, tab 0
		// is followed by tab 2 and then tab 3, and the callback fires after the third reply.
		if(!RecvGlobalValue.g_bKakaoFriendLoad)
		{
			FriendLoad.FriendLoadAll(0, loadFunc);

			FriendLoad.friend_type = 0;
			return;
		}
		else if(!RecvGlobalValue.g_bGameFriendLoad)
		{
			FriendLoad.FriendLoadAll(2, loadFunc);
			
			FriendLoad.friend_type = 0;
			return;
		}
		else if(!RecvGlobalValue.g_bRecommendFriendLoad)
		{
			FriendLoad.FriendLoadAll(3, loadFunc);
			
			FriendLoad.friend_type = 0;
			return;
		}
		else if(loadFunc != null)
		{
			// Reached only when all three flags are set, so the callback sees complete lists.
			loadFunc(FriendLoad.friend_type);
		}

		FriendLoad.loadFunc = null;
	}


	/// <summary>
	/// Builds a "last connected" text from the time since lastloginTime, measured against
	/// GlobalUtils.GetNowTime(false).
	/// </summary>
	public static string GetLastLoginTime(DateTime lastloginTime)
	{
		int[] times = new int[3];
		string[] timeText = {StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS) + " ", StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS) + " ", StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " "};
		DateTime currenttime = GlobalUtils.GetNowTime(false);
		string resultmessage;
		double distancetime = (currenttime - lastloginTime).TotalSeconds;
		// More than seven days returns "..." as is, without the UISTRING_CONNECT_TIME format.
		if (distancetime > 7 * 24 * 60 * 60)
		{ //7일 이상 이전이면...
			resultmessage = "...";
		}
		else
		{			
			resultmessage = string.Empty;
			// Splits the elapsed seconds into whole days, hours and minutes, truncating at each
			// step. For example, 98,400 seconds gives 1 day, 3 hours and 20 minutes.
			times[0] = (int)(distancetime / (24 * 60 * 60));
			distancetime -= times[0] * (24 * 60 * 60);
			times[1] = (int)distancetime / (60 * 60);
			distancetime -= times[1] * (60 * 60);
			times[2] = (int)(distancetime / (60));
			
			// The first non-zero unit among days and hours is shown together with the next unit,
			// and the loop stops; times[i + 1] is read only for i below 2. If days and hours are
			// both zero, the minute text is the last one written. Examples: 1d 3h 20m shows days
			// and hours; 2h 5m shows hours and minutes; 45 minutes shows minutes only; 30 seconds,
			// or a login time slightly in the future, shows 1 minute.
			for (int i = 0; i < times.Length; i++)
			{
				if (times[i] > 0 && i != 2)
				{
					resultmessage = times[i].ToString() + timeText[i] + times[i + 1].ToString() + timeText[i + 1];
					break;
				}
				else if (times[i] > 0)
				{
					resultmessage = times[i].ToString() + timeText[i];
				}
				else
				{
					resultmessage = "1" + timeText[i]; //1분가량
				}
			}
			
			// The unit text is inserted into the UISTRING_CONNECT_TIME format string.
			string temp = StringManager.GetUIString(eUIString.UISTRING_CONNECT_TIME);
			string result = string.Format(temp, resultmessage);
			resultmessage = result;
		}


		return resultmessage;

	}

	/// <summary>
	/// Counts every kakao entry, including the negative-key placeholders for app friends the server
	/// did not return.
	/// </summary>
	public static int getSocialFriendCount()
	{
		return RecvGlobalValue.g_listKakaoFriendRecvFriends.Count;
	}

	public static int getGameFriendCount()
	{
		return RecvGlobalValue.g_listGameFriendRecvFriends.Count;
	}

	/// <summary>
	/// Keeps the first invite time for an id, so re-inviting doesn't extend the 31-day window that
	/// SettingLoad applies. The daily invite count rises unless isRevive is set. Every call
	/// rewrites the settings file, which stores invites but not g_iDailyInviteCount.
	/// </summary>
	public static void KakaoInviteAdd(string kakaoID, bool isRevive = false)
    {
		if(!RecvGlobalValue.g_tRecvInvitedFriends.ContainsKey(kakaoID))
		{
			RecvGlobalValue.g_tRecvInvitedFriends.Add(kakaoID, GlobalUtils.GetNowTime(false));
		}
		
		if(!isRevive)
		{
			RecvGlobalValue.g_iDailyInviteCount++;
		}

		SettingSave();
    }
        
    
	/// <summary>
	/// Removes the id in memory only; the file changes at the next SettingSave.
	/// </summary>
	public static void KakaoInviteRemove(string kakaoID)
	{
		if(RecvGlobalValue.g_tRecvInvitedFriends.ContainsKey(kakaoID))
		{
			RecvGlobalValue.g_tRecvInvitedFriends.Remove(kakaoID);
		}
	}

	/// <summary>
	/// Counts one delete, stamps now as the last reset time, and persists both.
	/// </summary>
	public static void GameFriendDelete()
	{
		iDailyGameFriendDeleteCount++;
		tLastDeleteResetTime = GlobalUtils.GetNowTime(false);
		SettingSave();
	}

	/// <summary>
	/// Returns true and zeroes the delete count when the stored stamp falls on a different calendar
	/// date than now. A reset also saves the file.
	/// </summary>
	public static bool ingameDayReset()
	{
		DateTime nowTime = GlobalUtils.GetNowTime(false);
		if (tLastDeleteResetTime.Date != nowTime.Date)
		{
			tLastDeleteResetTime = nowTime;
			iDailyGameFriendDeleteCount = 0;
			SettingSave();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rewrites the whole settings file. FileMode.Create truncates an existing file.
	/// </summary>
	public static void SettingSave()
	{
		filepath = ServiceManager.g_strAppSavePath + "/";
		string savefileName = fileName;
		StreamWriter sw;
		FileStream fs = new FileStream(filepath + savefileName, FileMode.Create, FileAccess.Write);
		
		sw = new StreamWriter(fs, System.Text.Encoding.Default);
		
		// The stored layout is
		// {"Count":{"DeleteCount","Date"},"InviteFriend":[{"ID","InviteDate"}]}, passed through
		// GlobalUtils.Base64Incoding before writing.
		JSONObject jsonObj = new JSONObject();
		JSONObject deleteObj = new JSONObject();
		
		deleteObj.Add("DeleteCount", iDailyGameFriendDeleteCount);
		// Dates are written with DateTime.ToString() and read back with DateTime.Parse, both using
		// the current culture, so a stored file reads back only under a compatible culture.
		deleteObj.Add("Date", tLastDeleteResetTime.ToString());

		JSONArray array = new JSONArray();

		// With no invites an empty InviteFriend array is written.
		if(RecvGlobalValue.g_tRecvInvitedFriends.Count > 0)
		{
			foreach(KeyValuePair<string, DateTime> temp in RecvGlobalValue.g_tRecvInvitedFriends)
			{
				JSONObject container = new JSONObject();
				container.Add("ID", temp.Key);
				container.Add("InviteDate", temp.Value.ToString());
				array.Add(container);
			}
		}

		jsonObj.Add ("Count", deleteObj);

		jsonObj.Add ("InviteFriend", array);
		
		string temp2 = GlobalUtils.Base64Incoding(jsonObj.ToString());
		sw.Write(temp2);
		// Closing the writer also closes the FileStream beneath it.
		sw.Close();
	}

	/// <summary>
	/// Reads the settings file, applies the day reset and the invite expiry, and writes the file
	/// back if anything changed.
	/// </summary>
	public static void SettingLoad()
	{
		filepath = ServiceManager.g_strAppSavePath + "/";
		string savefileName = fileName;

		string readlines = string.Empty;
		
		StreamReader sr;
		// OpenOrCreate makes an empty file when none exists, so a first run reads empty text and
		// ends in the else branch below.
		FileStream fs = new FileStream(filepath + savefileName, FileMode.OpenOrCreate, FileAccess.Read);
		sr = new StreamReader(fs, System.Text.Encoding.Default);
		readlines = GlobalUtils.Base64Decoding(sr.ReadToEnd());

		sr.Close();

		JSONObject jsonObj;

		// Text that is empty after decoding, or that parses to null, is treated as having no saved
		// data.
		if(readlines != string.Empty)
			jsonObj = JSONObject.Parse(readlines);
		else
			jsonObj = null;

		if(jsonObj != null)
		{
			bool needSave = false;

			if(jsonObj.ContainsKey("Count"))
			{
				JSONObject deleteObj = jsonObj.GetObject("Count");

				// Parses the stamp written by SettingSave.
				DateTime date = DateTime.Parse(deleteObj.GetString("Date"));

				// The stored date must be set before the day check so the saved count is kept
				// only when it was written today; otherwise the count is zeroed and saved after
				// the invites below are loaded.
				tLastDeleteResetTime = date;

				DateTime nowTime = GlobalUtils.GetNowTime(false);
				if(tLastDeleteResetTime.Date != nowTime.Date)
				{
					tLastDeleteResetTime = nowTime;
					iDailyGameFriendDeleteCount = 0;
					needSave = true;
				}
				else
				{
					iDailyGameFriendDeleteCount = (int)deleteObj.GetNumber("DeleteCount");
				}
			}

			if(jsonObj.ContainsKey("InviteFriend"))
			{ 
				JSONArray jsonArray = jsonObj.GetArray("InviteFriend");
				
				// Invites older than KakaoInviteDay days are not loaded and trigger a save, so the
				// rewritten file no longer holds them. For example, an invite 40 days old is
				// dropped, while one 10 days old is added unless the id is already in memory, in
				// which case the in-memory date is kept.
				if(jsonArray.Length>0)
				{
					for(int i=0;i<jsonArray.Length;i++)
					{
						JSONObject tempObj = jsonArray[i].Obj;
						string id = tempObj.GetString("ID");
						DateTime date = DateTime.Parse(tempObj.GetString("InviteDate"));

						if((GlobalUtils.GetNowTime(false) - date).TotalDays > (double)KakaoInviteDay)
						{
							needSave = true;
						}
						else if(!RecvGlobalValue.g_tRecvInvitedFriends.ContainsKey(id))
						{
							RecvGlobalValue.g_tRecvInvitedFriends.Add(id, date);
						}
					}
				}
			}

			// One save covers both the day reset and any expired invites.
			if(needSave)
			{
				SettingSave();
			}
		}
		else
		{
			// With no usable file, the delete stamp starts at the user's login time with a count
			// of 0, and a fresh file is written.
			tLastDeleteResetTime = RecvGlobalValue.g_tUserLoginTime;
			iDailyGameFriendDeleteCount = 0;

			SettingSave();
		}
	}
}
