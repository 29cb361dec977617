/*
 * Loads hero definitions into GameDataHero records keyed by ID. Parse reads 47 columns per row in
 * fixed order: the identity and name code, combat stats, three attribute values, one skipped
 * column, targeting and movement tuning, and a preemptive flag. These are followed by ten skill ID
 * and animation pairs, then the prefab, party cost and bundle address. GetData returns the record,
 * or logs a warning and returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class HeroTable : CSVParser
{
	Dictionary<uint, GameDataHero> gameDataMap = new Dictionary<uint, GameDataHero>();
	
	public HeroTable():base()
	{}
   
    public override void Load(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }
	
	public bool GetData(uint ID, out GameDataHero gameData)
	{
		if (gameDataMap.TryGetValue(ID, out gameData) == false)
		{
			Debug.LogWarning("None Game Data By ID" + ID.ToString());
			return false;
		}
		
		return true;
	}
	
	public override void Parse(string[] inputData)
	{
		int iCount = 0;
		GameDataHero gameData = new GameDataHero();

        gameData.ID = System.Convert.ToUInt32(inputData[iCount++]);
        gameData.Level = System.Convert.ToInt32(inputData[iCount++]);

        int nameCode = System.Convert.ToInt32(inputData[iCount++]);

		gameData.Name = NameStringTable.GetNameString(nameCode);
       
        gameData.attackDefenseType = (AttackDefenseType)System.Convert.ToInt32(inputData[iCount++]);
        gameData.AttackPointPhysical = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        gameData.ArmorClassPhysical = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        gameData.AttackPointMagical = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        gameData.ArmorClassMagical = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);

        gameData.MoveSpeed = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        gameData.AttackRange = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);

        gameData.MaxHP = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        gameData.MaxMP = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);

        gameData.CriticalProbability = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);

        gameData.FireAttribute = System.Convert.ToInt32(inputData[iCount++]);
        gameData.WaterAttribute = System.Convert.ToInt32(inputData[iCount++]);
        gameData.WindAttribute = System.Convert.ToInt32(inputData[iCount++]);

		// The column at index 16 is consumed without being stored, which keeps the targeting
		// columns that follow aligned.
		iCount++; //   스킬TableID		

		gameData.TargetFindCycle = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
		gameData.TargetFindRange = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        gameData.ApproachRange = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);
        gameData.ApproachRenewalTime = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);

        gameData.AttackPointRandomRange = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);

        gameData.PushDamping = System.Convert.ToSingle(inputData[iCount++], CultureInfo.InvariantCulture);

        // Only a positive integer turns the flag on; zero or a negative value leaves it false.
        gameData.PreemptiveAttack = false;
        if (0 < System.Convert.ToInt32(inputData[iCount++]))
            gameData.PreemptiveAttack = true;

        // Both arrays are fixed at ten entries to match the loop below. Skill i takes its ID from
        // column 24 + 2i and its animation name from column 25 + 2i, so entry 9 uses columns 42
        // and 43, and Prefabs follows at column 44.
        gameData.SkillTableIDs = new int[10];
        gameData.SkillAnimations = new string[10];

        for (int i = 0; i < 10; i++)
		{
			gameData.SkillTableIDs[i] = System.Convert.ToInt32(inputData[iCount++]);
			gameData.SkillAnimations[i] = inputData[iCount++];
		}
		
        gameData.Prefabs = inputData[iCount++];
        gameData.PartyCost = System.Convert.ToInt32(inputData[iCount++]);
        gameData.strBundleAddress = inputData[iCount++];
       
		// Add throws on a repeated hero ID.
		gameDataMap.Add(gameData.ID, gameData);
	}
}
