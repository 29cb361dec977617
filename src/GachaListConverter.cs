/*
 * Builds gachaNpcMap from JSON text read from stringReader_. For each cash shop id in
 * cashShopIdArray it keeps a map from unique id to a UniqueInfo, which holds a troop class type, a
 * sort category and a list of NPC ids. onLoad clears the map first. It returns false when there is
 * no reader, when parsing gives null, or when the root lacks cashShopIdArray, and it returns true
 * once every id has been processed. Ids arrive as JSON strings and are parsed to numbers.
 */
using System.Collections.Generic;
using Boomlagoon;
using Boomlagoon.JSON;
using UnityEngine;
using System;

public class GachaListConverter : TableLoader {
    public Dictionary<uint, Dictionary<int, UniqueInfo>> gachaNpcMap = new Dictionary<uint, Dictionary<int, UniqueInfo>>();
    public override bool onLoad()
    {

        // The map is cleared before any check, so a failed load leaves it empty instead of holding
        // data from an earlier load.
        gachaNpcMap.Clear();
        if (null == stringReader_)
        {
            Debug.LogWarning("None GachaList.txt");
            return false;
        }

        JSONObject root = JSONObject.Parse(stringReader_.ReadToEnd());

        if(null == root)
        {
            Debug.LogWarning("None GachaList.txt");
            return false;
        }

        if(false == root.ContainsKey("cashShopIdArray"))
        {
            Debug.LogWarning("Not contain cashShopIdArray in GachaList.txt");
            return false;
        }


        JSONArray cashShopIdArray = root.GetArray("cashShopIdArray");
        for(int idx=0; idx< cashShopIdArray.Length; ++idx)
        {
            string cashShopId = cashShopIdArray[idx].Str;

            // UInt32.Parse throws on text that is not an unsigned number, for example "-1", and
            // the exception propagates out of onLoad.
            uint cashShopIdUint = UInt32.Parse(cashShopId);
            Dictionary<int, UniqueInfo> uniqueGachaMap = null;
            // An id repeated in cashShopIdArray reuses its existing inner map instead of failing
            // on Add.
            if(false == gachaNpcMap.TryGetValue(cashShopIdUint, out uniqueGachaMap))
            {
                uniqueGachaMap = new Dictionary<int, UniqueInfo>();
                gachaNpcMap.Add(cashShopIdUint, uniqueGachaMap);
            }

            // The map entry was added before this check, so an id with no matching object still
            // appears in gachaNpcMap with an empty inner map.
            if(false == root.ContainsKey(cashShopId))
            {
                continue;
            }

            JSONObject cashShopObj = root.GetObject(cashShopId);
            JSONArray uniqueIdArray = cashShopObj.GetArray("uniqueIdArray");
            for (int uniqueIdArrayIdx = 0; uniqueIdArrayIdx < uniqueIdArray.Length; ++uniqueIdArrayIdx )
            {
               string uniqueid = uniqueIdArray[uniqueIdArrayIdx].Str;
               int uniqueidInt = Int32.Parse(uniqueid);
               UniqueInfo uniqueInfo = null;
               // A unique id already in the map reuses its UniqueInfo. Because GetObject then
               // returns the same object again, a unique id repeated in uniqueIdArray adds its
               // NpcList twice, which leaves duplicate NPC ids.
               if(false == uniqueGachaMap.TryGetValue(uniqueidInt, out uniqueInfo))
               {
                   uniqueInfo = new UniqueInfo();
                   uniqueGachaMap.Add(uniqueidInt, uniqueInfo);
               }

                JSONObject uniqueIdMap = cashShopObj.GetObject(uniqueid);
                string type = uniqueIdMap.GetString("TroopClassType");
                // Enum.Parse accepts a member name or a number as a string and throws when the
                // string is neither.
                uniqueInfo.troopClassType = (TroopClassType) Enum.Parse(typeof(TroopClassType), type);

                string uniqueType = uniqueIdMap.GetString("GachaListSort");
                uniqueInfo.GachaSort = (CollectionCategoty)Enum.Parse(typeof(CollectionCategoty), uniqueType);

                JSONArray npcIdArray = uniqueIdMap.GetArray("NpcList");
                for (int npcIdArrayIdx = 0; npcIdArrayIdx < npcIdArray.Length; ++npcIdArrayIdx)
                {
                    string npcId = npcIdArray[npcIdArrayIdx].Str;
                    int npcIdInt = Int32.Parse(npcId);
                    uniqueInfo.npcDataList.Add(npcIdInt);
                }
            }

        }

        return true;
    }
}
