/*
 * Maps each cut scene group to its reward, read from a Table/ file at fixed column positions given
 * by Field rather than a running index. Parse also remembers the group whose fire condition is
 * NeedFirst, which NeedFirstscGroup exposes. When several rows have that condition the last one
 * parsed wins, and when none do the value stays 0.
 */
using System;
using System.Collections.Generic;
public class CutSceneRewardTable : CSVParser
{
	enum Field
	{
		ScGroup	   = 0,
		CndType    = 1,
		RwdType    = 2,
		RwdID      = 3,
		RwdCnt     = 4,
	}

	public CutSceneRewardTable () { }

	public CutSceneRewardTable (string fileName) { Load (fileName); }

	public override void Load( string fileName )
	{
		string filename = "Table/" + fileName;
		LoadFile_TXT( filename, false );
	}

	private Dictionary<int, CutSceneRewardField> data_ = new Dictionary<int, CutSceneRewardField>();
	private int needFirstscGroup;

	/// <summary>
	/// Unlike the other tables, this lookup logs nothing and returns null when the group is absent.
	/// </summary>
	public CutSceneRewardField  getData (int group)
	{
		CutSceneRewardField ret;
		if (this.data_.TryGetValue (group, out ret))
		{
			return ret;
		}
		else
		{
			return null;
		}
	}

	public override void Parse (string[] inputData)
	{
		CutSceneRewardField result = new CutSceneRewardField ();
		
		result.scGroup			= Convert.ToInt32( inputData [(int)Field.ScGroup]  );
		result.fireCondition    = CutSceneTable.getFireCondition( "CutSceneRewardTable", inputData, (int)Field.CndType);
		result.rewardType    = (CashUseType)Convert.ToInt32( inputData [(int)Field.RwdType]  );
		result.rewardIDs         = this.getRewardIDs (inputData);
		result.rewardCount   = Convert.ToInt32( inputData [(int)Field.RwdCnt]  );

		this.data_.Add (result.scGroup, result);

		if(result.fireCondition == CutSceneTable.FireCondition.NeedFirst){
			this.needFirstscGroup = result.scGroup;
		}
	}

	public int NeedFirstscGroup
	{
		get {
			return this.needFirstscGroup;
		}
	}

	/// <summary>
	/// Splits the reward id cell on semicolons, so "101;102" gives [101, 102]. An empty cell or a
	/// lone "0" yields null rather than an empty list.
	/// </summary>
	private List<int> getRewardIDs(string[] inputData)
	{
		string rewardIdStr = inputData [(int)Field.RwdID];
		if (String.IsNullOrEmpty (rewardIdStr) || rewardIdStr == "0") {
			return null;
		}

		List<int> result = new List<int> ();
		string[] items = rewardIdStr.Split (new char[]{ ';' });
		for (int i = 0; i < items.Length; i++) {
			result.Add (Convert.ToInt32 (items [i]));
		}

		return result;
	}
}
