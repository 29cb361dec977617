/*
 * Builds cutscene scripts from the rows of a table under "Table/". Each row names a group, a fire
 * condition with its value, and one command with an option and a value. Parse appends each row's
 * command to an entry, creating the entry the first time its key (or its group, for condition
 * None) is seen, and indexes new keyed entries by key, group, ordering condition and hero level.
 * The parse state in currentKey, preCutSceneGroupNo and skipGroup carries across calls, so
 * EndScene handling and group skipping depend on the rows that came before. After loading,
 * checkFireCutScene, getData, getDataByFireCondition, getDataByCndValueList and the DragonAppear
 * property each return null when nothing matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CutSceneTable : CSVParser
{
	/// <summary>
	/// Keyed entries only, stored under makeKey strings such as "StageClear3"; rows with condition
	/// None never land here.
	/// </summary>
	private Dictionary<string, CutSceneData> data_ = new Dictionary<string, CutSceneData>();
	/// <summary>
	/// Every entry by its group number, from both the None branch and the keyed branch of Parse;
	/// Add throws if a group is registered twice.
	/// </summary>
	private Dictionary<int, CutSceneData> dataByGroup_ = new Dictionary<int, CutSceneData>();
	/// <summary>
	/// Holds only entries whose condition lies strictly between OrderingStart and OrderingEnd, one
	/// per condition, because a second entry with the same condition makes Add throw.
	/// </summary>
	private Dictionary<FireCondition, CutSceneData> dataByDungeonFailType_ = new Dictionary<FireCondition, CutSceneData> ();
	/// <summary>
	/// HLevel entries grouped by their condition value, so several groups can share one level.
	/// </summary>
	private Dictionary<int, List<CutSceneData>> dataByCndValue_ = new Dictionary<int, List<CutSceneData>>();
	/// <summary>
	/// Key of the last keyed row; EndScene rows set gotoScene on the entry stored under it.
	/// </summary>
	private string currentKey = string.Empty;
	/// <summary>
	/// Group of the last keyed row, or -1 until one is parsed; used to detect a second group
	/// reaching an existing key.
	/// </summary>
	private int preCutSceneGroupNo = -1;
	
	/// <summary>
	/// Set whenever a DragonAppear entry is created, so if the table has several, the last one
	/// wins.
	/// </summary>
	private CutSceneData cutSceneData_DragonAppear;
	public CutSceneData CutSceneData_DragonAppear { get { return cutSceneData_DragonAppear; } }
	
	// 가독성, 판별 용이성, 정의 순서를 참고하여 아래 순서대로 정의해 주세요.

	public enum FireCondition
	{
		// 시작 시에는 None
		None = 0,
		
		// 스테이지-N 시작
		StageBegin,
		
		// 스테이지-N 클리어 
		StageClear,
		
		// 메인 스테이지 입장
		StageEnter,
		
		// 영웅 N레벨 도달
		HLevel,
		
		// NPC N레벨 도달
		NPCLevel,
		
		// 미션-N 클리어
		MissionFinish,
		
		// 드래곤 등장
		DragonAppear,
		
		// 컷신 불러오기, (Momentariliy, MomPost) Event
		CallCameraEvent,

		// Ordering 조건 Start
		OrderingStart,

		// 영웅 N명 보유
		NeedFirst,

        // 부대 N개 보유
        NeedPlatoons,

        NeedMaxPlt,

		// 힐 N레벨 보유
		NonHealer,

		// 방어 N레벨 보유
		NonDefender,

		// 공격 N레벨 보유
		NonAttacker,
		
		// 방어구 보유
		NeedArmor,

		// 방어구 속성 보유
		NeedArmAttrt,

		// 진화 재료 보유
		NeedEvolve,

        // 장비 강화 재료 보유
        NeedEnchant,

        // 스킬 강화 재료 보유
        NeedSklEncht,

		// 성장 재료 보유
		NeedGrowth,

		// 소환 재료 보유
		NeedPull,

		// 속성 조각 보유
		NeedAttribute,

		// 친구 보유
		NeedFriends,

        NeedBuff,

		// Ordering 조건 End
		OrderingEnd,

		// 룬 갯수 체크
		NeedRune,

		// 룬 강화 재료 갯수 체크
		NeedRunEncht,

		// 아이템 강화 재료 갯수 체크
		NeedItmEncht,

		// 모두 0이면 EndScene
		EndScene,
		
		/// <summary>
		/// Sentinel, not a condition: it bounds the name search in getFireCondition and is returned
		/// for an unmatched name.
		/// </summary>
		Max
	}

    public enum CommandOption
    {
        None = 0,
        Flip,
		Shade,
        /// <summary>
        /// Bounds the name search and is returned by getCommandOption when the option column
        /// matches no name.
        /// </summary>
        Max
    }

    public enum CommandType
    {
        BGI = 0,
        BGID,
        BGMP,
        BGMS,
        LPD,
        MPD,
        RPD,
        LPS,
        MPS,
        RPS,
        MIS,
        MID,
        LPSH,
        MPSH,
        RPSH,
        PCS,
        PNS,
        CLK,
        CSC,
        CSD,
        CSI,
        SKIPHIDE,
        MFS,
		MFD,
		FadeOut,
		FadeIn,
		CrossFade,
        /// <summary>
        /// Returned by getCommandType when the command word matches no name; a newly created entry
        /// does not store a first command of this type.
        /// </summary>
        Max
    }

	/// <summary>
	/// Column positions within a row, used directly as array indexes, so their order must match the
	/// table's columns.
	/// </summary>
	private enum Field
	{
		index = 0,
		ScGroup,
		skipKeyword,
		CndType,
		CndValue,
		CmdWrd,
		CmdWrdOpt,
		CmdValue
	}

    /// <summary>
    /// One scripted step of a cutscene: the command, an optional modifier, and the raw string
    /// argument from the CmdValue column.
    /// </summary>
    public class Command
    {
        public CommandType commandType;
		public CommandOption commandOption;
		public string commandValue;

        public Command()
        { 
        }

        /// <summary>
        /// Declared without override, so it applies only when called through a Command-typed
        /// reference; object.ToString is used otherwise.
        /// </summary>
        public string ToString()
        {
			return (commandType + ", " + commandOption + ", " + commandValue);
        }
    }

	/// <summary>
	/// Group whose rows are being dropped, with 0 meaning none; because it starts at 0, rows with
	/// group 0 are dropped as well.
	/// </summary>
	private int skipGroup;

    public CutSceneTable() { }

    public CutSceneTable(string fileName) 
	{
		Load(fileName);
	}
	
	/// <summary>
	/// Prefixes the name with "Table/" and hands the path to LoadFile_TXT.
	/// </summary>
	public override void Load(string fileName)
	{
	    string strTablePath = "Table/" + fileName;
	    LoadFile_TXT(strTablePath);
	}

	public Dictionary<string, CutSceneData> GetDataMap() {
		return data_;
	}

	/// <summary>
	/// Builds the same key that Parse used, e.g. StageBegin with 5 becomes "StageBegin5". For
	/// non-stage conditions that key holds the group, so stageNo must then be the group number;
	/// None gives an empty key and always null.
	/// </summary>
	public CutSceneData checkFireCutScene(FireCondition fireCondition, int stageNo)
	{
		string key = makeKey(fireCondition, stageNo);
		CutSceneData targetCutSceneData;
		if (data_.TryGetValue(key, out targetCutSceneData))
		{
			return targetCutSceneData;
		}

		return null;
	}

	/// <summary>
	/// Finds any entry by group, including entries built from condition None rows.
	/// </summary>
	public CutSceneData getData(int group)
	{
		CutSceneData targetCutSceneData;
		if (dataByGroup_.TryGetValue(group, out targetCutSceneData))
		{
			return targetCutSceneData;
		}
		
		return null;
	}

	/// <summary>
	/// Only ordering conditions, NeedFirst through NeedBuff, were indexed, so any other condition
	/// returns null.
	/// </summary>
	public CutSceneData getDataByFireCondition(FireCondition fireCondition)
	{
		CutSceneData targetCutSceneData;
		if (dataByDungeonFailType_.TryGetValue(fireCondition, out targetCutSceneData))
		{
			return targetCutSceneData;
		}
		
		return null;
	}

	/// <summary>
	/// Returns the stored list of HLevel entries for this level, not a copy, or null when there are
	/// none.
	/// </summary>
	public List<CutSceneData> getDataByCndValueList(int HeroLevel)
	{
		List<CutSceneData> targetCutSceneDataList;
		if (dataByCndValue_.TryGetValue(HeroLevel, out targetCutSceneDataList))
		{
			return targetCutSceneDataList;
		}
		
		return null;
	}

	/// <summary>
	/// A stage condition with value 0 marks its group as disabled; every other combination, None
	/// included, keeps the row.
	/// </summary>
	private bool IsSkipLine(FireCondition fireCondition, int fireConditionValue)
	{
		if(fireCondition == FireCondition.None)
		{
			return false;
		}
		else if(fireCondition == FireCondition.StageBegin ||
			fireCondition == FireCondition.StageClear ||
			fireCondition == FireCondition.StageEnter)
		{
			return (0 == fireConditionValue);
		}

		return false;
	}
	
	/// <summary>
	/// Handles one row: skipping is checked first, then EndScene finishes the current keyed entry,
	/// None builds group-only entries, and any other condition appends to a keyed entry.
	/// </summary>
	public override void Parse(string[] inputData)
	{
		FireCondition fireCondition = getFireCondition ("CutSceneTable", inputData, (int)Field.CndType);
		int skipTutorialType = Convert.ToInt32 (inputData [(int)Field.skipKeyword]);
		int fireConditionValue = Convert.ToInt32(inputData[(int)Field.CndValue]);
		int group = Convert.ToInt32(inputData[(int)Field.ScGroup]);

		// Once a disabled row is seen, skipGroup holds its group, and the early return below drops
		// it and the following rows of that group until a row from another group resets skipGroup
		// to 0.
		if(IsSkipLine(fireCondition, fireConditionValue))
		{
			skipGroup = group;
		}

		if(skipGroup == group)
		{
			return;
		}

		skipGroup = 0;


		// EndScene carries the target scene in its value column and adds no command; it needs a
		// keyed entry to have been created by an earlier row.
		if(fireCondition == FireCondition.EndScene)
		{
			CutSceneData targetData = null;
			if(data_.TryGetValue(currentKey, out targetData))
			{
				targetData.gotoScene = fireConditionValue;
			}
			else
			{
				Debug.LogError("CutSceneTable Parse error EndScene, line : " + GameUtil.StringArrayToString(inputData));
			}
		}
		else if(fireCondition == FireCondition.None) // 처음 컷신 체크시 none을 사용함. 
		{
			// None rows are stored only by group, not in data_, so checkFireCutScene never finds
			// them but getData does. An existing entry receives the command even when its type is
			// Max.
			Command data = new Command();
			data.commandType = getCommandType(inputData);
			data.commandOption = getCommandOption(inputData);
			data.commandValue = inputData[(int)Field.CmdValue];

			CutSceneData targetData = null;

			if(dataByGroup_.TryGetValue(group, out targetData))
			{
				targetData.commandList.Add(data);
			}
			else
			{
				targetData = new CutSceneData();
				targetData.skipTutorialType = skipTutorialType;
				targetData.fireCondition = fireCondition;
				targetData.fireConditionValue = fireConditionValue;
				targetData.group = group;
				targetData.commandList = new List<Command>();

				// A first row whose command word matched nothing creates the entry without a
				// command, so that row carries only the condition.
				if(data.commandType != CommandType.Max)
				{
					targetData.commandList.Add(data);
				}

				dataByGroup_.Add(targetData.group, targetData);			
			}
		}
		else
		{
			// Stage conditions are keyed by their stage value, e.g. StageClear with 3 gives
			// "StageClear3". All other conditions are keyed by group, e.g. HLevel in group 12
			// gives "HLevel12", which lets several HLevel groups share one level value.
			int findConditionValue = 0;
			switch (fireCondition) {
			case FireCondition.StageBegin:
			case FireCondition.StageClear:
			case FireCondition.StageEnter:
				findConditionValue = fireConditionValue;
				break;
			default:
				findConditionValue = group;
				break;
			}

			// column 마다 fireCondition : 값 이렇게 되어 있어서 key를 생성해서 묶음 단위로 처리 됨.
			string newKey = makeKey(fireCondition, findConditionValue);
			// fireCondition is never None in this branch, so newKey is never empty and currentKey
			// always ends up equal to newKey.
			if(currentKey == string.Empty || ((newKey != string.Empty) && (currentKey != newKey)))
			{
				currentKey = newKey;
			}

			Command data = new Command();
			data.commandType = getCommandType(inputData);
			data.commandOption = getCommandOption(inputData);
			data.commandValue = inputData[(int)Field.CmdValue];
			
			CutSceneData targetData = null;
			
			if(data_.TryGetValue(currentKey, out targetData))
			{
				// Reaching an existing key from a group other than the previous keyed row means
				// two groups map to one key, e.g. two groups both using StageClear 3. The command
				// is still appended to the first group's entry.
				if(preCutSceneGroupNo != -1 && preCutSceneGroupNo != group)
				{
					Debug.LogError("Scenario.txt Parsing Error  Same CndValue: " + fireConditionValue 
					               + ", Group1: " + group + ", Group2: " + targetData.group);
				}

				targetData.commandList.Add(data);
			}
			else
			{
				targetData = new CutSceneData();
				targetData.skipTutorialType = skipTutorialType;
				targetData.fireCondition = fireCondition;
				targetData.fireConditionValue = fireConditionValue;
				targetData.group = group;
				targetData.commandList = new List<Command>();

				if(data.commandType != CommandType.Max)
				{
					targetData.commandList.Add(data);
				}
				
				// Both Add calls throw on a repeated key, so a group must not appear under two
				// different keys, nor earlier as a None group.
				data_.Add(currentKey, targetData);
				dataByGroup_.Add(targetData.group, targetData);

				if(targetData.fireCondition == FireCondition.DragonAppear)
				{
					cutSceneData_DragonAppear = targetData;
				}

				// The strict comparisons rely on declaration order: only members placed between
				// OrderingStart and OrderingEnd are indexed.
				if(FireCondition.OrderingStart < targetData.fireCondition && targetData.fireCondition < FireCondition.OrderingEnd)
				{
					dataByDungeonFailType_.Add(targetData.fireCondition, targetData);
				}

				if(targetData.fireCondition == FireCondition.HLevel)
				{
					List<CutSceneData> CndValueDataList = null;
					if(!dataByCndValue_.TryGetValue(targetData.fireConditionValue, out CndValueDataList))
					{
						CndValueDataList = new List<CutSceneData>();
						dataByCndValue_.Add(targetData.fireConditionValue, CndValueDataList);
					}
					CndValueDataList.Add(targetData);
				}
			}
			
			// Updated only by keyed rows, so None rows do not reset the duplicate-group check.
			preCutSceneGroupNo = group;		
		}
	}
	
	/// <summary>
	/// Compares the column text with each FireCondition name, e.g. "StageClear" gives StageClear,
	/// and "0" gives None. Unmatched text logs the whole row with callerClass and returns Max,
	/// which Parse then treats like any other keyed condition.
	/// </summary>
	public static FireCondition getFireCondition(string callerClass, string[] inputData, int fieldIndex)
	{
		string data = inputData[fieldIndex];
		if(data == "0") { return FireCondition.None; }
		
		int count = (int)FireCondition.Max;
		for(int index = 0; index < count; index++)
		{
			FireCondition type = (FireCondition)index;
			if(type.ToString() == data)
			{
				return type;
			}
		}
		
		string allData = string.Empty;
		for(int i = 0; i < inputData.Length; i++){
			allData += inputData[i] + ", ";
		}
		
		string error = string.Format("{2} Parse error , {0}, line:{1}", data, allData, callerClass);
		Debug.LogError(error);
		
		return FireCondition.Max;
	}
	
	/// <summary>
	/// Compares CmdWrd with each CommandType name and returns Max on no match. The error is logged
	/// only when CndType is empty or "0", so rows with a real condition may omit the command
	/// without a log.
	/// </summary>
	private CommandType getCommandType(string[] inputData)
	{
		Field field = Field.CmdWrd;
		string data = inputData[ (int)Field.CmdWrd ];
		
		int count = (int)CommandType.Max;
		for(int index = 0; index < count; index++)
		{
			CommandType type = (CommandType)index;
			if(type.ToString() == data)
			{
				return type;
			}
		}

		Field cndField = Field.CndType;
		string CmdValue = inputData [(int)cndField];
		if( string.IsNullOrEmpty(CmdValue) )
		{
			Debug.LogError( "Scenario.txt     " + cndField.ToString() + "      string.IsNullOrEmpty(inputData["+ ( (int)cndField ) +"])      Parse error inputData[" + (int)field + "] : " + inputData[ (int)field ] + ", line : " + GameUtil.StringArrayToString(inputData) );
		}
		else if( CmdValue == "0" )
		{
			Debug.LogError( "Scenario.txt     " + cndField.ToString() + "      inputData["+ ( (int)cndField ) +"] == 0      Parse error inputData[" + (int)field + "] : " + inputData[ (int)field ] + ", line : " + GameUtil.StringArrayToString(inputData) );
		}
		
		return CommandType.Max;
	}

	/// <summary>
	/// "0" means no option; any other text must equal a CommandOption name, or the row is logged
	/// and Max is returned.
	/// </summary>
	CommandOption getCommandOption(string[] inputData)
	{
		Field field = Field.CmdWrdOpt;
		string data = inputData[(int)field];
		if(data == "0") { return CommandOption.None; }
		
		int count = (int)CommandOption.Max;
		for(int index = 0; index < count; index++)
		{
			CommandOption type = (CommandOption)index;
			if(type.ToString() == data)
			{
				return type;
			}
		}

		Debug.LogError( "Scenario.txt       " + field.ToString() + "       Parse error " + field.ToString() + " : " + inputData[(int)field] + ", line : " + GameUtil.StringArrayToString(inputData) );
		
		return CommandOption.Max;
	}

	/// <summary>
	/// Joins the enum name and the number with no separator, e.g. NeedFirst with 7 gives
	/// "NeedFirst7".
	/// </summary>
	public string makeKey(FireCondition fireCondition, int fireConditionValue)
	{
		if(fireCondition == FireCondition.None) { return string.Empty; }
		
		return fireCondition.ToString() + fireConditionValue.ToString();
	}
}
