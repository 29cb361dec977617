/*
 * Loads name strings into a static map shared by every instance and serves them through the static
 * GetNameString. AttendTable, MissionTable and WaveTable call it while they parse, so this table
 * must load before them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NameStringTable : CSVParser
{
    public NameStringTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, true);
    }

    static private Dictionary<int, NameStringData> nameStringMap = new Dictionary<int, NameStringData>();

    /// <summary>
    /// Strips every leading and trailing quote, then turns doubled quotes into single ones; "x
    /// ""y""" becomes x "y".
    /// </summary>
    static public string GetNameString(int nameID)
    {
        string returnString = string.Empty;

        // Missing ids, and strings that empty out during trimming, both return an empty string.
        if (true == nameStringMap.ContainsKey(nameID))
        {
            try
            {
                returnString = nameStringMap[nameID].nameString;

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
                returnString = string.Empty;
            }
        }

        return returnString;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;
        NameStringData data = new NameStringData();
        data.tableID = Convert.ToInt32(inputData[i++]);

        // 와일드 카드 변경
        data.nameString = GameUtil.ReplaseWildCard(inputData[i++]);

        // A repeated tableID replaces the earlier string instead of throwing.
        if (nameStringMap.ContainsKey(data.tableID) == true)
        {
            nameStringMap[data.tableID] = data;
            return;
        }
        else
        {
            nameStringMap.Add(data.tableID, data);
        }
    }
}
