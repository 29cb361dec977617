/*
 * Expands each row of a Table/ NPC placement file into one record per dummy slot, and all of a
 * row's records share one common block of stage settings. Records are keyed by theme stage, stage,
 * slot name and difficulty; the stageName argument of GetData fills the theme stage part.
 * Alongside this, Parse counts rows per theme stage and difficulty. For each such pair it also
 * keeps the strongest placement per NPC unique id.
 */
using	System;
using	System.Collections.Generic;
using	UnityEngine;
using	System.Globalization;

public class	NPCPositionTable	: CSVParser
{
	public NPCPositionTable(){
		
	}

	private Dictionary<string, NPCPositionData> dataMap = new Dictionary<string, NPCPositionData>();
	private Dictionary<string, Dictionary<int, NPCPositionData>> stageNpcList = new Dictionary<string, Dictionary<int, NPCPositionData>>();
	private Dictionary<string, StageCount> stageCountMap = new Dictionary<string, StageCount>();

	public override void Load( string fileName )
	{
		string	filename	= "Table/" + fileName;
		LoadFile_TXT( filename, false );
	}

	public bool GetData( string stageName, string groupName, string dummyName, int difficulty, out NPCPositionData data )
	{
		string key = MakeKey(stageName, groupName, dummyName, difficulty);
		if( !dataMap.TryGetValue( key, out data ) )
		{			
			Debug.LogWarning( "None NPCPosition Data By " + key );
			return false;
		}
		return true;
	}
	
	override public void Parse( string[] inputData )
	{
		// 모든 엔티티가 사용하는 정보
		NPCPositionDataCommon common	= new NPCPositionDataCommon();

		common.difficulty		= Convert.ToInt32(inputData[1]);
		common.themaStageName	= inputData[2];
		common.stageName		= inputData[3];
		// The area number is the single character at index 7 of the stage name, so an eighth
		// character of '3' gives iArea 3. A shorter name throws IndexOutOfRange, and a non-digit
		// throws FormatException.
		string	sAreaCount		= string.Format("{0}", common.stageName[7]);
		common.iArea			= int.Parse(sAreaCount);
		common.enchant			= Convert.ToInt32( inputData[4] );
		common.skillLevel		= Convert.ToInt32( inputData[5] );
		common.useBaseAggroPoint_onlyBoss = ( 0 == Convert.ToInt32( inputData[8] ) )? false : true;

		common.abilityBoss = new NPCPositionData.Ability();
		common.abilityBoss.parse(inputData, 9);

		common.abilityNormal = new NPCPositionData.Ability();
		common.abilityNormal.parse(inputData, 14);

		string mapKey = MakeKey2(common.themaStageName, common.difficulty);

		if (this.stageCountMap.ContainsKey(mapKey)) {
			this.stageCountMap[mapKey].count++;
		} else {
			StageCount stageCount = new StageCount();
			stageCount.count = 1;
			this.stageCountMap.Add(mapKey, stageCount);
		}

		// Slot columns start at 19, after the shared settings and the two ability blocks read from
		// 9 and 14.
		int entityNameIndex = 19;

		for( int i=0; i<NPCPositionData.MAX_DUMMY_ENTITY; i++ )
		{
			NPCPositionData	data	= new NPCPositionData();
			data.common			= common;
			// The slot's Header value is its starting column, so the first slot gets Header 19.
			// The name used in the key comes from this cast.
			data.dummyEntityName = (NPCPositionData.Header) entityNameIndex;

			data.npcTableID		= Convert.ToInt32( inputData[ entityNameIndex++ ] );
			data.npcLevel		= Convert.ToInt32( inputData[ entityNameIndex++ ] );
	
			data.IsBoss = false;

			// Slots differ in width. The gold box uses two columns and gets no scale or grade. The
			// boss uses two and takes its scale and grade from shared columns 6 and 7. Every other
			// slot uses four.
			if( i == NPCPositionData.DUMMY_ENTITY_GOLDBOX )
			{
			}else if( i == NPCPositionData.DUMMY_ENTITY_BOSS ){
				data.IsBoss = 	(data.npcTableID > 0);
				data.scale				= Convert.ToSingle( inputData[ 6 ], CultureInfo.InvariantCulture );
				data.gradePrefab		= Convert.ToInt32( inputData[ 7 ] );
			}
			else
			{
				data.scale			= Convert.ToSingle( inputData[ entityNameIndex++ ], CultureInfo.InvariantCulture );
				data.gradePrefab	= Convert.ToInt32( inputData[ entityNameIndex++ ] );
			}

			string	key	= MakeKey( common.themaStageName, common.stageName, data.dummyEntityName.ToString(), common.difficulty );
			dataMap.Add( key, data );

			if(data.dummyEntityName == NPCPositionData.Header.GoldBox) continue;

			// For each NPC unique id the stage list keeps the highest grade, and the higher level
			// when grades are equal. For example, grade 2 level 10 replaces grade 2 level 8 but
			// does not replace grade 3 level 1.
			if(data.npcTableID > 0){
				int uniqueID = NPCUtil.GetUniqueFromNPCTableID(data.npcTableID);

				if (this.stageNpcList.ContainsKey(mapKey)) {
					Dictionary<int, NPCPositionData> list = this.stageNpcList[mapKey];
					
					if (list.ContainsKey (uniqueID)) {
						if(NPCUtil.GetGradeFromTableID(list[uniqueID].npcTableID) < NPCUtil.GetGradeFromTableID(data.npcTableID)){
							list[uniqueID] = data;
						}else if(NPCUtil.GetGradeFromTableID(list[uniqueID].npcTableID) == NPCUtil.GetGradeFromTableID(data.npcTableID) && list[uniqueID].npcLevel<data.npcLevel){
							list[uniqueID] = data;
						}
					} else {
						list.Add (uniqueID, data);
					}
				} else {
					Dictionary<int, NPCPositionData> list = new Dictionary<int, NPCPositionData>();
					list.Add(uniqueID, data);
					this.stageNpcList.Add (mapKey, list);
				}
			}
		}
	}
	
	public Dictionary<int, NPCPositionData> getStageNpcList(string strRewardNpcKey){
		Dictionary<int, NPCPositionData> rewardNpcDatamap = null;

		if (this.stageNpcList.ContainsKey (strRewardNpcKey)) {
			rewardNpcDatamap = this.stageNpcList[strRewardNpcKey];
		}

		return rewardNpcDatamap;
	}

	string MakeKey( string stageName, string groupName, string dummyName, int difficulty )
	{
		return	stageName + "-" + groupName + "-" + dummyName +"-"+ difficulty.ToString();
	}

	string MakeKey2( string stageName, int difficulty )
	{
		return	stageName + difficulty.ToString();
	}

	public int getStageContMax(string stageName, int difficulty){
		string mapKey = MakeKey2(stageName, difficulty);

		if (this.stageCountMap.ContainsKey(mapKey)) {
			// Derives a value from the number of rows seen for this theme and difficulty: 5 rows
			// give (5-1)/2 = 2, and 1 row gives 0. An unknown key also gives 0.
			return (this.stageCountMap[mapKey].count - 1) / 2;
		}

		return 0;
	}

	public class StageCount {
		public int count;
	}
}
