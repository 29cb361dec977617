using System.Collections.Generic;

/// <summary>
/// Guild war reward boxes by rating range and result, kept in file order, which the reward list
/// shows them in. Columns: id, rating max, rating min, result, reward item id.
/// </summary>
public class GuildBattleRewardRatingTable : CSVParser
{
	List<GuildBattleRewardRatingData> dataList = new List<GuildBattleRewardRatingData>();

	public GuildBattleRewardRatingTable( string fileName ) : base()
	{
		string filePath = "Table/" + fileName;
		LoadFile_TXT( filePath, false );
	}

	public List<GuildBattleRewardRatingData> GetDataList()
	{
		return dataList;
	}

	public override void Parse( string[] inputData )
	{
		int iCount = 0;

		GuildBattleRewardRatingData data = new GuildBattleRewardRatingData();

		data.GUILD_BATTLE_REWARD_RATING_ID = System.Convert.ToInt32(inputData[iCount++]);
		data.GUILD_BATTLE_REWARD_RATING_MAX = System.Convert.ToInt32(inputData[iCount++]);
		data.GUILD_BATTLE_REWARD_RATING_MIN = System.Convert.ToInt32(inputData[iCount++]);
		data.GUILD_BATTLE_REWARD_RATING_RESULT = (GuildBattleRewardRatingResultType)System.Convert.ToInt32(inputData[iCount++]);
		data.GUILD_BATTLE_REWARD_ITEM_ID = System.Convert.ToInt32(inputData[iCount++]);

		dataList.Add(data);
	}
}
