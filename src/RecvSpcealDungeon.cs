using UnityEngine;
using System.Collections.Generic;
using System;
using Boomlagoon.JSON;

/// <summary>
/// 스페셜 던전 : 기간제 던전
/// </summary>
public class RecvSpcealDungeon
{
	/// <summary>
	/// 각종 던전 정보
	/// </summary>
	public class Info
	{
		public int count;
		public string end_time;
		public string start_time;
		public int stage_id;
		public DateTime startTime;
		public DateTime endTime;

		public StageData stageData;

		public Info()
		{

		}

		public void parse(JSONObject jsonObject)
		{
			// A missing "count" leaves count at 0, and the reward text then keeps its unformatted
			// form.
			if (jsonObject.ContainsKey("count"))
			{
				count = (int)jsonObject.GetNumber("count");
			}
			end_time = jsonObject.GetString("end_time");
			start_time = jsonObject.GetString("start_time");
			stage_id = (int)jsonObject.GetNumber("stage_id");

			startTime = GameUtil.ConvertDungeonScheduleTimeToDateTime(start_time);
			endTime = GameUtil.ConvertDungeonScheduleTimeToDateTime(end_time);

			// When the stage table has no row for this ID, stageData stays null, and the
			// return-position check skips it.
			GameFramework.Instance._StageTable.GetData((uint)stage_id, out stageData);
		}
	}

	/// <summary>
	/// 던젼 켈린더 정보 (key = stage_id)
	/// </summary>
	private Dictionary<int, Info> infoMap_ = new Dictionary<int, Info>();

	/// <summary>
	/// 열려있는 특별 던전이 종료되어 리턴해야 할 위치를 찾으려고 확인 하려는 던전 테이블 ID(TableID)
	/// </summary>
	int closedSpecialDungeonTableID;

	public int ClosedSpecialDungeonTableID
	{
		set
		{
			closedSpecialDungeonTableID = value;
		}
	}

	/// <summary>
	/// 인게임에서 스페셜 던젼 종료시 호출
	/// </summary>
	public void ClosedSpecialDungeonOnIngame(int closedSpecialDungeonTableID)
	{
		this.closedSpecialDungeonTableID = closedSpecialDungeonTableID;
		// Setting this before Send makes the reply's checkReturnPosition skip moving the player
		// mid-play. The ID is kept so changeMapFlagFromReturnPosition can use it later.
		closedSpecialDungeonOnIngame = true;

		// 서버정보 갱신
		Send();
	}

	public enum ReturnPosition
	{
		None,
		StageList,
		ThemaList,
		WorldMap,
	}

	private ReturnPosition GetReturnPosition()
	{
		// 던전 종료를 확인해야 하는 closedSpecialDungeonTableID 가 없을 경우
		if (0 >= closedSpecialDungeonTableID)
		{
			return ReturnPosition.None;
		}

		int tableID = closedSpecialDungeonTableID;
		// The ID is cleared before anything else is checked, so each closed dungeon is resolved at
		// most once: a second call returns None until a new ID is set.
		closedSpecialDungeonTableID = 0;

		// 현재 열려있는 스페셜 던젼이 하나도 없는 경우
		if (0 >= infoMap_.Count)
		{
			return ReturnPosition.WorldMap;
		}

		// 해당 던젼이 아직 열려있는 목록에 있는 경우
		Info info;
		// The closed dungeon is still reported open, so there is nothing to return from.
		if (infoMap_.TryGetValue(tableID, out info))
		{
			return ReturnPosition.None;
		}

		// stage 테이블에서 idKey를 찾는다.
		StageData stageData;
		// StageList is chosen only when the closed stage's table row exists and another open
		// dungeon has the same dungeonType. Otherwise the player goes to the theme list.
		if (GameFramework.Instance._StageTable.GetData((uint)tableID, out stageData))
		{
			// 같은 던젼 타입이 열려있는지 확인한다.
			foreach (KeyValuePair<int, Info> keyvalue in infoMap_)
			{
				Info opendInfo = keyvalue.Value;
				// An open entry whose stage_id had no table row has a null stageData and is
				// skipped.
				if (null != opendInfo.stageData)
				{
					if (stageData.dungeonType == opendInfo.stageData.dungeonType)
					{
						// 같은 던젼의 stage list 위치로 이동 한다.
						return ReturnPosition.StageList;
					}
				}
			}
		}

		// themaList 위치로 이동한다.
		return ReturnPosition.ThemaList;
	}

	/// <summary>
	/// 특별 던젼 종료된 시점 에서 복귀 위치를 확인하여 이동한다.
	/// </summary>
	private void checkReturnPosition()
	{
		// 인게임 중이라면 복귀하지 않는다.
		if (closedSpecialDungeonOnIngame)
			return;

		// 길드던전은 복귀하지 않는다 
		if (GameFramework.Instance.IsGuildDungeon)
			return;

		switch (GetReturnPosition())
		{
			case ReturnPosition.StageList:

				DungeonMapPanel.instance.returnSpecialDungeonStageListPage();
				break;

			case ReturnPosition.ThemaList:

				DungeonMapPanel.instance.returnSpecialDungeonThemaListPopup();
				break;


			case ReturnPosition.WorldMap:

				DungeonMapPanel.instance.OnButtonWorldMap();
				break;
		}
	}

	/// <summary>
	/// 클리어된 인게임 플레이 중이였는지 확인
	/// </summary>
	public bool closedSpecialDungeonOnIngame = false;

	/// <summary>
	/// 스페셜 던젼 복귀처리한 맵 플래그 
	/// </summary>
	public bool changeMapFlagFromReturnPosition()
	{
		// Clearing the in-game flag here lets later server replies move the player again. This
		// method consumes the pending table ID, so a later checkReturnPosition finds nothing to
		// act on.
		closedSpecialDungeonOnIngame = false;

		switch (GetReturnPosition())
		{
			case ReturnPosition.StageList:
				DungeonMapPanel.isArea = true;
				DungeonMapPanel.isReady = false;
				break;

			case ReturnPosition.ThemaList:
				DungeonMapPanel.isArea = false;
				DungeonMapPanel.isReady = false;
				DungeonMapPanel.openSpecialPanel = true;
				break;

			case ReturnPosition.WorldMap:
				DungeonMapPanel.isArea = false;
				DungeonMapPanel.isReady = false;
				break;
			default:
				return false;
		}

		return true;
	}

	/// <summary>
	/// 해당 던전의 인포창에 보여줄 문자열을 가져온다.
	/// </summary>
	public string getSpecialDungeonInfo(StageData stageData)
	{
		// 추천 레벨
		string strRecommendLevel = StringManager.GetUIString(eUIString.UISTRING_STAGE_RECOMMEND_LEVEL_ONLY);
		string valueColor = StringManager.GetUIString(eUIString.UISTRING_STAGE_RECOMMEND_LEVEL_ONLY_VALUE_COLOR);
		strRecommendLevel += string.Format(valueColor, stageData.iRecommendLevel);

		string strSpecialReward = string.Empty;

		// 길드 던전인 경우
		if (GameFramework.Instance.IsGuildDungeon)
		{
			strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_GUILD_GDUNGEON_GEXP);
		}
		else
		{
			Info info;
			if (infoMap_.TryGetValue((int)stageData.StageNo, out info))
			{
				switch (stageData.dungeonType)
				{
					case DungeonType.Special_Coin:
						strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_REWARD_FORM);
						break;
					case DungeonType.Special_NPC:
						strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_REWARD_NPC);
						break;
					case DungeonType.Special_GOLD:
						strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_REWARD_GOLD);
						break;
					case DungeonType.Special_EXP:
						strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_REWARD_EXP);
						break;
					case DungeonType.Special_STONE_FIRE:
						strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_REWARD_STONE_FIRE);
						break;
					case DungeonType.Special_STONE_WATER:
						strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_REWARD_STONE_WATER);
						break;
					case DungeonType.Special_STONE_WIND:
						strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_REWARD_STONE_WIND);
						break;
				}
				// Only the coin reward text is formatted with the count, and only when the count
				// is positive.
				if (DungeonType.Special_Coin == stageData.dungeonType)
				{
					if (0 < info.count)
					{
						strSpecialReward = string.Format(strSpecialReward, info.count);
					}
				}
			}
			else
			{
				// A stage that the server did not report shows the coming-soon text instead of a
				// reward.
				strSpecialReward = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_OPEN_COMING_SOON);
			}
		}

		
		// This joins a literal backslash and n, not a newline. GetLineFeed is applied to the
		// result afterwards.
		string strDungeonInfo = strRecommendLevel + "\\n" + strSpecialReward;
		strDungeonInfo = GameUtil.GetLineFeed(strDungeonInfo);
		return strDungeonInfo;
	}

	/// <summary>
	/// 해당 스프셜 던전의 보상 문자열을 가져온다.
	/// </summary>
	public bool GetSpecialRewardString(int stageNo, ref string out_strSpecialRewardString)
	{
		Info info;
		if (infoMap_.TryGetValue(stageNo, out info))
		{
			if (0 < info.count)
			{
				out_strSpecialRewardString = StringManager.GetUIString(eUIString.UISTRING_SPECIAL_REWARD_FORM);
				out_strSpecialRewardString = string.Format(out_strSpecialRewardString, info.count);
				return true;
			}
		}
		return false;
	}

	
	/// <summary>
	/// json 파서
	/// </summary>
	public void parse(JSONArray jsonArray)
	{
		foreach (JSONValue item in jsonArray)
		{
			JSONObject jsonObject = item.Obj;
			if (null != jsonObject)
			{
				Info info = new Info();
				info.parse(jsonObject);

				// When the server sends a stage_id twice, the first entry is kept and the later
				// one is only logged.
				if (false == infoMap_.ContainsKey(info.stage_id))
				{
					infoMap_.Add(info.stage_id, info);
				}
				else
				{
					MGDebug.LogError(eLogType.SpecialDungeon, "Error Same Key : " + info.stage_id);
				}
			}
		}
	}

	/// <summary>
	/// 정보를 리셋
	/// </summary>
	public void Clear()
	{
		infoMap_.Clear();
	}

	/// <summary>
	/// 패킷 전송
	/// </summary>
	public void Send()
	{
		if (GlobalVersionDefine.g_bIsNetwork)
		{
			RecvGlobalValue.g_bPacketLoad = true;

			JSONObject reqBody = new JSONObject();
			reqBody.Add("USERKEY", RecvGlobalValue.g_iUserID);
			reqBody.Add("USERDB", (long)RecvGlobalValue.g_iUserDBID);
			reqBody.Add("SESSION", RecvGlobalValue.g_iSessionID);

			string strPacket = reqBody.ToString();
			WebPacketModule.kInst.SendPacket("Packet_DungeonCheck",
				strPacket, new RecvCallbackFun(Receive), null, true, true);
		}
	}

	/// <summary>
	/// 패킷 수신
	/// </summary>
	public void Receive(string packet)
	{
		MGDebug.LogWarning(eLogType.WebProtocol, "Packet_DungeonCheck : " + packet);

		// The map is cleared before the result is checked, so a result of 0, an unknown result or
		// a reply that fails to parse all leave no dungeon open.
		Clear();
		RecvGlobalValue.g_bPacketLoad = false;

		JSONObject jsonValue = JSONObject.Parse(packet);

		if (null != jsonValue)
		{
			int iResult = (int)jsonValue.GetNumber("result");

			if (1 == iResult)
			{
				JSONArray jsonArray = jsonValue.GetArray("specialdungeon_list");
				parse(jsonArray);
			}
			else if (0 == iResult)
			{
				MGDebug.Log(eLogType.SpecialDungeon, "special dungeon all closed");
			}
			else
			{
				MGDebug.LogError(eLogType.SpecialDungeon, "iResult error : " + iResult);
			}
		}
		else
		{
			MGDebug.LogError(eLogType.SpecialDungeon, "jsonObject is null");
		}

		// This runs after the map has been rebuilt from the reply, so the return position is
		// judged against the dungeons that are open now. It also runs when the reply failed and
		// the map stayed empty, which sends the player to the world map.
		checkReturnPosition();
	}

	/// <summary>
	/// 해당 스페셜 던전이 오픈되어있는지 확인
	/// </summary>
	public bool GetDungeonScheduleState(int stageNo)
	{
		Info info;
		if (infoMap_.TryGetValue(stageNo, out info))
		{
			DateTime time = GlobalUtils.GetNowTime(false);

			// Both bounds are strict, so the dungeon counts as closed at exactly its start or end
			// time.
			if (info.startTime < time && time < info.endTime)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 스페셜 던젼이 열려있는지?
	/// </summary>
	public bool GetExistSpecialDungeonOpen()
	{
		foreach (KeyValuePair<int, Info> keyvalue in infoMap_)
		{
			Info info = keyvalue.Value;
			DateTime time = GlobalUtils.GetNowTime(false);

			if (info.startTime < time && time < info.endTime)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 던전정보를 초기화합니다.
	/// </summary>
	public void SetSpecialStage()
	{
		List<StageInfo> list = GameFramework.Instance.GetStageInfoList();

		foreach (StageInfo item in list)
		{
			if (GameUtil.IsSpcialDungeonType(item.dungeonType))
			{
				// Special stages that are missing from the map are marked closed.
				item.bOpen = GetDungeonScheduleState(item.TableID);
			}
		}
	}

	public DateTime GetSpecialDungeonEndTime(int stageNo)
	{
		Info info;
		if (infoMap_.TryGetValue(stageNo, out info))
		{
			DateTime time = GlobalUtils.GetNowTime(false);

			if (info.startTime < time && time < info.endTime)
			{
				return info.endTime;
			}
		}
		// This fixed 1970-01-01 value means not open or unknown.
		return new DateTime(1970, 1, 1, 0, 0, 0);
	}
	
	/// <summary>
	/// 열려있는 스페셜 던젼의 종료일과 현재 날짜의 일(Day) 차이를 가져온다.
	/// 열려있지 않으면 -1, 정보가 없으면 0.
	/// </summary>
	public int GetEndDay(int stageNo)
	{
		Info info;
		if (infoMap_.TryGetValue(stageNo, out info))
		{
			DateTime time = GlobalUtils.GetNowTime(false);

			if (info.startTime < time && time < info.endTime)
			{
				// The calendar dates are subtracted; for example, an end on the 20th
				// checked on the 17th gives 3.
				return (info.endTime.Date - time.Date).Days;
			}

			// The stage is listed, but the current time is outside its window.
			return -1;
		}
		return 0;
	}
}
