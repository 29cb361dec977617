/*
 * Reads the same 17-column layout as GrowGuideTable but skips its two type columns. It keeps only
 * Category 1 rows and stores each under a key derived from its ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoadingDisplayTable : CSVParser
{
    private Dictionary<int, LoadingDisplayData> LoadingDisplayDataMap = new Dictionary<int, LoadingDisplayData>();

    public LoadingDisplayTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// Counts only stored Category 1 rows.
    /// </summary>
    public int GetMaxCount()
    {
        return LoadingDisplayDataMap.Count; 
    }

    public bool GetData(int index, out LoadingDisplayData data)
    {
        if (LoadingDisplayDataMap.TryGetValue(index, out data) == false)
        {
            Debug.LogWarning("None LoadingDisplayDataMap Data By INDEX" + index.ToString());
            return false;
        }

        return true;
    }

    public override void Parse(string[] inputData)
    {
        int iIndex = 0;
        int iMaxDesc = 7;
        int iMaxImage = 5;

        LoadingDisplayData data = new LoadingDisplayData();

        data.ID = Convert.ToInt32(inputData[iIndex++]);
        data.Category = Convert.ToInt32(inputData[iIndex++]);

        // Columns 2 and 3 are skipped so that LayoutType is read from column 4.
        iIndex++; // pass
        iIndex++; // pass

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

        // Rows of other categories are converted and then dropped, so bad numbers there still
        // throw.
        if (IsLoadingDisplayData(data.Category) == true)
        {
            LoadingDisplayDataMap.Add(GetLoadingDisplayData(data.ID, data.Category), data);
        }
    }

    //서버에서 Loading, GrowGuide 테이블 구별하기 위함.
    bool IsLoadingDisplayData(int Category)
    {
        return Category == 1 ? true : false;
    }

    /// <summary>
    /// With Category 1 the key is ID % 1000, so ID 1007 gives 7.
    /// </summary>
    int GetLoadingDisplayData(int ID, int Category)
    {
        return ID % (1000 * Category);
    }
}
