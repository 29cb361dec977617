/*
 * Loads description text into a static map shared by every instance and serves it through the
 * static GetDescriptionString. Loading can run from the constructor or again through Load, and
 * each row replaces any earlier entry with the same ID. MissionTable and StageModeTable read this
 * map while they parse, so it has to be filled before they load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DescriptionTable : CSVParser
{
    public DescriptionTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, true);
    }

    /// <summary>
    /// Being static, the map keeps entries across instances and later loads.
    /// </summary>
    static private Dictionary<uint, DescriptionData> DescriptionDataMap = new Dictionary<uint, DescriptionData>();

    override public void Load(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, true);
    }

    public bool GetData(uint id, out DescriptionData data)
    {
        if (false == DescriptionDataMap.TryGetValue(id, out data))
        {
            Debug.LogWarning("None DescriptionData Data By ID" + id.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Trims every leading and trailing quote and then collapses doubled quotes; "a ""b"" c"
    /// becomes a "b" c.
    /// </summary>
    static public string GetDescriptionString(uint descriptionID)
    {
        string returnString = string.Empty;
        // An unknown id returns an empty string.
        if (true == DescriptionDataMap.ContainsKey(descriptionID))
        {
            try
            {
                returnString = DescriptionDataMap[descriptionID].DescString;

                //객체 명을 클라이언트로 넘길때 "" 이 문자를 들어가지 못하게 하기 위해 트림 처리.
                while (returnString.Substring(0, 1) == "\"")
                {
                    returnString = returnString.Remove(0, 1);
                }

                while (returnString.Substring(returnString.Length - 1, 1) == "\"")
                {
                    returnString = returnString.Remove(returnString.Length - 1, 1);
                }

                returnString = returnString.Replace("\"\"", "\"");
            }
            catch (Exception)
            {
                // An empty or all-quote string makes Substring throw once nothing is left, and
                // that case returns empty here.
                returnString = string.Empty;
            }
        }

        return returnString;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;

        DescriptionData data = new DescriptionData();
        data.ID = Convert.ToUInt32(inputData[i++]);

        // LineFeeder 문자 처리
        string desString = GameUtil.GetLineFeed(inputData[i++]);

        // 와일드 카드 변경
        string finalDesc = GameUtil.ReplaseWildCard(desString);

        data.DescString = finalDesc;

        // A later row or file with the same ID overwrites the earlier text instead of throwing.
        if (true == DescriptionDataMap.ContainsKey(data.ID))
        {
            DescriptionDataMap[data.ID] = data;
            return;
        }
        else
        {
            DescriptionDataMap.Add(data.ID, data);
        }
    }
}
