/*
 * Loads missions keyed by ID and keeps a second map from each featured value to a function key.
 * Names and captions are resolved from NameStringTable and DescriptionTable during parsing, so
 * both must be loaded first. GetDataList hands out the live mission map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionTable : CSVParser
{
    Dictionary<int, MissionData> dataMap = new Dictionary<int, MissionData>();
    /// <summary>
    /// Holds the function key of the first row seen for each featured value.
    /// </summary>
    Dictionary<eFeatured, string> featuredMap = new Dictionary<eFeatured, string>();

    public MissionTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    public bool GetData(int index, out MissionData data)
    {
        if (false == dataMap.TryGetValue(index, out data))
        {
            Debug.LogWarning("None Mission Data By ID" + index.ToString());
            return false;
        }
        return true;
    }

    public Dictionary<int, MissionData> GetDataList()
    {
        return dataMap;
    }

    /// <summary>
    /// A featured value no row claimed logs an error and returns an empty string.
    /// </summary>
    public string GetFeaturedKey(eFeatured eFeatured_)
    {
        if (featuredMap.ContainsKey(eFeatured_))
            return featuredMap[eFeatured_];

        MGDebug.LogError(eLogType.TableNotFound, "None Mission Data By eFeatured : " + eFeatured_.ToString());
        return string.Empty;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;
        MissionData data = new MissionData();
        data.ID = Convert.ToInt32(inputData[i++]);
        data.MissionNo = Convert.ToInt32(inputData[i++]);
        data.eMainCategoryNo = (MissionData.MissionMainCategory)(Convert.ToInt32(inputData[i++]));

        // Skip rows stop after three columns and are never stored.
        if (data.eMainCategoryNo == MissionData.MissionMainCategory.Skip) return;

        data.SubCategoryNo = Convert.ToInt32(inputData[i++]);
        data.MissionOrder = Convert.ToInt32(inputData[i++]);
        data.SortNo = Convert.ToInt32(inputData[i++]);
        data.Repeat = Convert.ToInt32(inputData[i++]);
        data.NextAdd = Convert.ToInt32(inputData[i++]);
        data.IconSpriteName = inputData[i++];
        data.missionType = (eMissionType)(Convert.ToInt32(inputData[i++]));
        data.TypeValue = Convert.ToInt32(inputData[i++]);
        data.NextMissionID = Convert.ToInt32(inputData[i++]);
        data.RewardType = Convert.ToInt32(inputData[i++]);
        data.RewardValue = Convert.ToInt32(inputData[i++]);
        data.StartMissionID = Convert.ToInt32(inputData[i++]);
        data.CheckValue = Convert.ToInt32(inputData[i++]);
        data.Grade = Convert.ToInt32(inputData[i++]);
        data.JobClass = Convert.ToInt32(inputData[i++]);
        ++i;//Map 이동 경로
        data.cutSceneGroup = Convert.ToInt32(inputData[i++]);
        int nameID = Convert.ToInt32(inputData[i++]);
        // An unknown name id leaves Name empty rather than failing.
        data.Name = NameStringTable.GetNameString(nameID);
        uint descID = Convert.ToUInt32(inputData[i++]);
        // The description text is fetched at parse time, so a DescriptionTable loaded afterwards
        // is not seen here.
        data.Caption = GameUtil.GetLineFeed(DescriptionTable.GetDescriptionString(descID));
        data.FeaturedID = (eFeatured)(Convert.ToInt32(inputData[i++]));
        string functionKey = inputData[i++];
        // The mission is added before the featured entry, so a duplicate ID throws before its
        // featured key is registered.
        dataMap.Add(data.ID, data);

        // Later rows with an already-used featured value keep the first function key, and None is
        // never recorded.
        if (data.FeaturedID != eFeatured.None && false == featuredMap.ContainsKey(data.FeaturedID))
        {
            featuredMap.Add(data.FeaturedID, functionKey);
        }
    }
}
