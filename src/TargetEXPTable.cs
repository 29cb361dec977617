/*
 * Loads per-level experience and gold targets into TargetEXP records keyed by level, reading the
 * file from the constructor. Each row holds 18 columns: the level, eight experience values, the
 * hero experience, and then eight gold values.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetEXPTable : CSVParser
{
	Dictionary<uint, TargetEXP> targetEXPMap = new Dictionary<uint, TargetEXP>();
	
	public TargetEXPTable(string fileName) : base()
	{
		string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
	}

    public bool GetData(uint Level, out TargetEXP data)
	{
        if (targetEXPMap.TryGetValue(Level, out data) == false)
		{
            Debug.LogWarning("None Game Data By Level" + Level.ToString());
			return false;
		}
		
		return true;
	}
	
	public override void Parse( string[] inputData )
	{
		int iCount = 0;
        // This value sizes both arrays and both loops, so each row needs 1 + 8 + 1 + 8 = 18
        // columns, with the gold values in columns 10 to 17.
        int _maxTarget = 8;

		TargetEXP gameData = new TargetEXP();

        gameData.TargetGold = new uint[_maxTarget];
        gameData.Exps = new uint[_maxTarget];

        gameData.Level = System.Convert.ToUInt32(inputData[iCount++]);

        for (int i = 0; i < _maxTarget; i++)
        {
            gameData.Exps[i] = System.Convert.ToUInt32(inputData[iCount++]);
        }

        gameData.HeroExp        = System.Convert.ToUInt32(inputData[iCount++]);

        for (int i = 0; i < _maxTarget; i++)
        {
            gameData.TargetGold[i] = System.Convert.ToUInt32(inputData[iCount++]);
        }

        // Add throws on a repeated level.
        targetEXPMap.Add(gameData.Level, gameData);
	}
}
