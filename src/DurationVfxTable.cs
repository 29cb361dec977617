/*
 * Loads duration-effect visuals keyed by effect type. The constructor loads nothing, so Load must
 * be called before GetData returns anything. Parse splits each row's effect code into a type and a
 * sign flag and validates both. It logs and skips rows that fail either check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DurationVfxTable : CSVParser
{
    private Dictionary<int, EffectDurationVfxData> vfxData = new Dictionary<int, EffectDurationVfxData>();
   
    public DurationVfxTable()
    {
    }

    public override void Load(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    public bool GetData(int id, out EffectDurationVfxData gameData)
    {
        if (false == vfxData.TryGetValue(id, out gameData))
        {
            Debug.LogWarning("None Game Data By ID" + id.ToString());
            return false;
        }
        return true;
    }    

    /// <summary>
    /// Builds a new list on each call and skips values already added, so the map is not exposed
    /// directly.
    /// </summary>
    public List<EffectDurationVfxData> GetDataList()
    {
        List<EffectDurationVfxData> list = new List<EffectDurationVfxData>();

        foreach (KeyValuePair<int, EffectDurationVfxData> pair in vfxData)
        {
            if (false == list.Contains(pair.Value))
            {
                list.Add(pair.Value);
            }
        }
        return list;
    }
    
    public override void Parse(string[] inputData)
    {
        int i = 0;
        EffectDurationVfxData data = new EffectDurationVfxData();

        int effectCode = Convert.ToInt32(inputData[i++]);

        // An effect code of 1203 gives type 12 and sign value 3; the type must fall between 1 and
        // 45.
        int type = effectCode / 100;
        int signFlag = effectCode % 100;

		if (type <= 0 || type >= 46)
        {   
            Debug.LogError("Effect.Type error : " + type);	
            return;
        }

        if (Effect.SingFlagRangeMin > signFlag || signFlag > Effect.SingFlagRangeMax)
        {
            Debug.LogError("Effect.Info.SignFlag error : " + signFlag);
            return;
        }

        data.effectCode = effectCode;
        data.type = (EffectType)type;
        // (signFlag - 1) % 2 maps odd sign values to 0 and even ones to 1; for example 3 gives 0
        // and 4 gives 1.
        data.signFlag = (EffectInfo.SignFlag)((signFlag - 1) % 2);

        data.durationVfx = inputData[i++];
        data.priority = Convert.ToInt32(inputData[i++]);
        data.vfxTargetIndex = Convert.ToInt32(inputData[i++]);

        // The fifth column is optional; when it is absent, effectString keeps its default.
        if (inputData.Length > i)
        {
            data.effectString = inputData[i++];
        }

        // Only one row per type can load, because codes such as 1203 and 1204 share key 12 and the
        // second Add throws.
        vfxData.Add(type, data);
    }
}
