using System.Collections.Generic;

/// <summary>
/// Turns the game's events into mission progress: each event that a mission kind counts is sent on
/// to the mission update with its count, class and check value. Events no mission counts pass by.
/// </summary>
public class ActionManager
{
	static ActionManager ms_kInst = null;

	public static ActionManager kInst
	{
		get
		{
			if (ms_kInst == null)
				ms_kInst = new ActionManager();
			return ms_kInst;
		}
	}

	/// <summary>
	/// Per event, whether a mission it finishes skips the finish notice cut scene.
	/// </summary>
	Dictionary<eGameEventAction, bool> m_dicSkipCheckingCutScene = new Dictionary<eGameEventAction, bool>();

	public void setSkipCheckingCutScene(eGameEventAction action, bool bSkip)
	{
		m_dicSkipCheckingCutScene[action] = bSkip;
	}

	/// <summary>
	/// iValue1 is the event's main value: a class, an amount, a grade, a level or a table ID.
	/// iValue2 is a second value where the event has one (a troop's attribute).
	/// </summary>
	public void Play(eGameEventAction action, int iValue1 = 0, int iValue2 = 0, uint iValue3 = 0, int iValue4 = 0)
	{
		if (CommonWebPacketProcess.kInst == null)
			return;

		switch (action)
		{
			case eGameEventAction.Action_Levelup:
				PlayLevelup(action, iValue1);
				break;
			case eGameEventAction.Action_GetGold:
				Send(action, eMissionType.Mission_Get_Gold, iValue1);
				break;
			case eGameEventAction.Action_PVP:
				Send(action, eMissionType.Mission_Try_PVP, 1);
				break;
			case eGameEventAction.Action_GetTroop:
				PlayGetTroop(action, iValue1, (PropertyType)iValue2);
				break;
			case eGameEventAction.Action_Gacha:
				PlayGacha(action, iValue1);
				break;
			case eGameEventAction.Action_SendFriendShip:
				Send(action, eMissionType.Mission_Send_FriendShip, 1);
				break;
			case eGameEventAction.Action_Troop_Enchant:
				Send(action, eMissionType.Mission_Try_Troop_Enchant, 1);
				break;
			case eGameEventAction.Action_Troop_SkillLevelup:
				// Skill levels 2 to 5 each have their own mission kind, in order.
				if (2 <= iValue1 && iValue1 <= 5)
					Send(action, eMissionType.Mission_Troop_2Level_Skill_Levelup + (iValue1 - 2), 1);
				break;
			case eGameEventAction.Action_Troop_Levelup:
				if (iValue1 >= 30)
					Send(action, eMissionType.Mission_Get_30Level_Troop, 1);
				break;
			case eGameEventAction.Action_Write_GuildBoard:
				Send(action, eMissionType.Mission_Write_GuildBoard, 1);
				break;
			case eGameEventAction.Action_GuildWar_Start:
				Send(action, eMissionType.Mission_GuildWar_Start, 1);
				break;
			case eGameEventAction.Action_GuildWar_Win:
				Send(action, eMissionType.Mission_GuildWar_Win, 1);
				break;
			case eGameEventAction.Action_GuildWar_Lose:
				Send(action, eMissionType.Mission_GuildWar_Lose, 1);
				break;
			case eGameEventAction.Action_GuildMember_SendHeart:
				Send(action, eMissionType.Mission_GuildMember_SendHeart, 1);
				break;
			case eGameEventAction.Action_Sns_connection:
				Send(action, eMissionType.Mission_Sns_connection, 1);
				break;
			case eGameEventAction.Action_GuildCreateOrJoin:
				Send(action, eMissionType.Mission_GuildCreateOrJoin, 1);
				break;
			case eGameEventAction.Action_GuildDonate:
				Send(action, eMissionType.Mission_GuildDonate, 1);
				break;
			case eGameEventAction.Action_GuildDungeon:
				Send(action, eMissionType.Mission_GuildDungeon, 1);
				break;
			case eGameEventAction.Action_GuildAttendance:
				Send(action, eMissionType.Mission_GuildAttendance, 1);
				break;
			case eGameEventAction.Action_WaveDungeonPlayCount:
				Send(action, eMissionType.Mission_WaveDungeonPlayCount, 1);
				break;
			case eGameEventAction.Action_NpcUpgradeCount:
				Send(action, eMissionType.Mission_NpcUpgradeCount, 1);
				break;
			case eGameEventAction.Action_NpcSkillLevelUpCount:
				Send(action, eMissionType.Mission_NpcSkillLevelUpCount, 1);
				break;
			case eGameEventAction.Action_NpcEvolutionCount:
				Send(action, eMissionType.Mission_NpcEvolutionCount, 1);
				break;
			case eGameEventAction.Action_Compose:
				Send(action, eMissionType.Mission_Compose, 1);
				break;
			case eGameEventAction.Action_LevelExpand:
				Send(action, eMissionType.Mission_LevelExpand, 1);
				break;
			case eGameEventAction.Action_FriendInvite:
				Send(action, eMissionType.Mission_FriendInvite, 1);
				break;
			// The counting events carry how many were done at once.
			case eGameEventAction.Action_DailyMissionClear:
				SendClear(action, eMissionType.Mission_DailyMissionClear, iValue1);
				break;
			case eGameEventAction.Action_WeeklyMissionClear:
				SendClear(action, eMissionType.Mission_WeeklyMissionClear, iValue1);
				break;
			case eGameEventAction.Action_MonthlyMissionClear:
				SendClear(action, eMissionType.Mission_MonthlyMissionClear, iValue1);
				break;
			case eGameEventAction.Action_QuestMissionComplete:
				SendClear(action, eMissionType.Mission_QuestMissionComplete, iValue1);
				break;
			case eGameEventAction.Action_GetGearItem:
				Send(action, eMissionType.Mission_GetGearItem, iValue1);
				break;
		}
	}

	/// <summary>
	/// Classes 1 to 3 are the knight, archer and mage; the check value is the class's hero level.
	/// </summary>
	void PlayLevelup(eGameEventAction action, int iClass)
	{
		RecvCharData charData = RecvGlobalValue.GetRecvClassData(iClass);
		if (charData == null || iClass < 1 || iClass > 3)
			return;

		eMissionType missionType = eMissionType.Mission_Knight_LevelUp + (iClass - 1);
		Send(action, missionType, 1, iClass, GameUtil.GetLevel(charData.iPlayerID));
	}

	/// <summary>
	/// A new troop counts once for its grade and once for its attribute. Grades 1 to 7 follow each
	/// other in the mission kinds; grade 8 has its own kind.
	/// </summary>
	void PlayGetTroop(eGameEventAction action, int iGrade, PropertyType attribute)
	{
		if (1 <= iGrade && iGrade <= 7)
			Send(action, eMissionType.Mission_Get_FirstGrade_Troop + (iGrade - 1), 1);
		else if (iGrade == 8)
			Send(action, eMissionType.Mission_Get_EighthGrade_Troop, 1);

		switch (attribute)
		{
			case PropertyType.None:
				Send(action, eMissionType.Mission_Get_NoAttr_Troop, 1);
				break;
			case PropertyType.Fire:
				Send(action, eMissionType.Mission_Get_Fire_Troop, 1);
				break;
			case PropertyType.Water:
				Send(action, eMissionType.Mission_Get_Warter_Troop, 1);
				break;
			case PropertyType.Wind:
				Send(action, eMissionType.Mission_Get_Wind_Troop, 1);
				break;
			case PropertyType.All:
			case PropertyType.Max:
				// Max is what callers pass when the troop's attribute is unknown.
				break;
			default:
				Send(action, eMissionType.Mission_Get_Dark_Troop, 1);
				break;
		}
	}

	/// <summary>
	/// The shop row tells which currency the draw took: friendship points or garnets.
	/// </summary>
	void PlayGacha(eGameEventAction action, int iShopTableID)
	{
		CashShopData shopData;
		if (!GameFramework.Instance._CashShopTable.GetData((uint)iShopTableID, out shopData))
			return;

		if (shopData.friendPoint > 0)
			Send(action, eMissionType.Mission_Try_Gacha_Use_FriendShip, 1);
		else if (shopData.juwel > 0)
			Send(action, eMissionType.Mission_Try_Gacha_Use_Garnet, 1);
	}

	/// <summary>
	/// A mission reward waits (CommonWebPacketProcess.Recv_Packet_MissionComplete_Co) until the clears
	/// it made are counted; they are counted on the device at once, so its wait ends here.
	/// </summary>
	void SendClear(eGameEventAction action, eMissionType missionType, int iCount)
	{
		Send(action, missionType, iCount);
		CommonWebPacketProcess.kInst.MissionCompleteUpdateEndFunc();
	}

	void Send(eGameEventAction action, eMissionType missionType, long count, int iClass = 0, int iCheckValue = 0)
	{
		bool bSkip = false;
		m_dicSkipCheckingCutScene.TryGetValue(action, out bSkip);

		CommonWebPacketProcess.kInst.Send_Packet_MissionUpdate(missionType, count, iClass, iCheckValue, null, bSkip);
	}
}
