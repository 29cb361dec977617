/*
 * Parses rows laid out like LoadingDisplayTable's but keeps only Category 2 rows. It stores each
 * under a key derived from its ID, and callers read records by that key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GrowGuideTable : CSVParser
{
    private Dictionary<int, GrowGuideData> GrowGuideDataMap = new Dictionary<int, GrowGuideData>();

    public GrowGuideTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// Counts only stored Category 2 rows, not every row in the file.
    /// </summary>
    public int GetMaxCount()
    {
        return GrowGuideDataMap.Count;
    }

    public bool GetData(int index, out GrowGuideData data)
    {
        if (GrowGuideDataMap.TryGetValue(index, out data) == false)
        {
            Debug.LogWarning("None LoadingDisplayDataMap Data By INDEX" + index.ToString());
            return false;
        }

        return true;
    }

    public override void Parse(string[] inputData)
    {
        // A row is read as 5 leading fields, 7 description ids and 5 image names, 17 columns in
        // all.
        int iIndex = 0;
        int iMaxDesc = 7;
        int iMaxImage = 5;

        GrowGuideData data = new GrowGuideData();

        data.ID = Convert.ToInt32(inputData[iIndex++]);
        data.Category = Convert.ToInt32(inputData[iIndex++]);

        data.Type1 = Convert.ToInt32(inputData[iIndex++]);
        data.Type2 = Convert.ToInt32(inputData[iIndex++]);

        data.LayoutType = Convert.ToInt32(inputData[iIndex++]);

        data.DescriptionID = new int[iMaxDesc];
        data.ImageName = new string[iMaxImage];

        for (int i = 0; i < iMaxDesc; ++i)
        {
            data.DescriptionID[i] = Convert.ToInt32(inputData[iIndex++]);
        }

        for (int i = 0; i < iMaxImage; ++i)
        {
            data.ImageName[i] = Convert.ToString(inputData[iIndex++]);
        }

        // Rows of other categories are still fully converted, so a malformed value throws even
        // though the row is then discarded.
        if (IsLoadingDisplayData(data.Category) == true)
        {
            GrowGuideDataMap.Add(GetLoadingDisplayData(data.ID, data.Category), data);
        }
    }

    //서버에서 Loading, GrowGuide 테이블 구별하기 위함.
    bool IsLoadingDisplayData(int Category)
    {
        return Category == 2 ? true : false;
    }

    /// <summary>
    /// With Category 2 the key is ID % 2000, so ID 2015 gives 15 and ID 4003 gives 3.
    /// </summary>
    int GetLoadingDisplayData(int ID, int Category)
    {
        return ID % (1000 * Category);
    }
}
