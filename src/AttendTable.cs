/*
 * Loads an attendance table into four separate maps and serves lookups by attendance type. The
 * constructor passes "Table/" plus the file name to the base class's LoadFile_TXT. Parse reads one
 * row's columns in order and files the record under its UserType column. GetData and GetDataMap
 * take an eAttendType and pick the matching map. The display name is resolved through
 * NameStringTable at parse time, so that table must already be loaded or names come back empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AttendTable : CSVParser
{
    /// <summary>
    /// Each map is keyed by its own insertion count, not by tableID, so keys run 0, 1, 2… in row
    /// order within each UserType.
    /// </summary>
    private Dictionary<int, AttendTableInfo> attendTableMapOneDay = new Dictionary<int, AttendTableInfo>();
    private Dictionary<int, AttendTableInfo> attendTableMapNew = new Dictionary<int, AttendTableInfo>();
    private Dictionary<int, AttendTableInfo> attendTableMapExisting = new Dictionary<int, AttendTableInfo>();
    private Dictionary<int, AttendTableInfo> attendTableMapInactivity = new Dictionary<int, AttendTableInfo>();

    public AttendTable(string fileName)
    {
        string filePath = "Table/" + fileName;
        LoadFile_TXT(filePath, false);
    }

    /// <summary>
    /// Looks up id as a row position within the chosen type's map, not as the tableID column; a
    /// miss logs a warning and returns false with data null.
    /// </summary>
    public bool GetData(int id, out AttendTableInfo data, eAttendType eAttend)
    {
        if (eAttendType.AttendOneDay == eAttend)
        {
            // 출석부 에 대한 정보를 가져온다.
            if (false == attendTableMapOneDay.TryGetValue(id, out data))
            {
                Debug.LogWarning("None attendTableMapOneDay Data By ID" + id.ToString());
                return false;
            }
            return true;
        }
        else if (eAttendType.AttendNew == eAttend)
        {
            // 출석부 에 대한 정보를 가져온다.
            if (false == attendTableMapNew.TryGetValue(id, out data))
            {
                Debug.LogWarning("None attendTableMapNew Data By ID" + id.ToString());
                return false;
            }
            return true;
        }
        else if (eAttendType.AttendExisting == eAttend)
        {
            // 출석부 에 대한 정보를 가져온다.
            if (false == attendTableMapExisting.TryGetValue(id, out data))
            {
                Debug.LogWarning("None attendTableMapExisting Data By ID" + id.ToString());
                return false;
            }
            return true;
        }
        else if (eAttendType.AttendInactivity == eAttend)
        {
            // 출석부 에 대한 정보를 가져온다.
            if (false == attendTableMapInactivity.TryGetValue(id, out data))
            {
                Debug.LogWarning("None attendTableMapInactivity Data By ID" + id.ToString());
                return false;
            }
            return true;
        }
        // Reached only for an eAttendType outside the four handled values, with no warning logged.
        data = null;
        return false;
    }

    // 전체 컨테이너 리턴 맵즈 에서 사용하기 위해
    public Dictionary<int, AttendTableInfo> GetDataMap(eAttendType eAttend)
    {
        // Returns the live dictionary rather than a copy, so callers share and can modify the
        // stored records; an unhandled type yields null.
        if (eAttendType.AttendOneDay == eAttend)
            return attendTableMapOneDay;
        else if (eAttendType.AttendNew == eAttend)
            return attendTableMapNew;
        else if (eAttendType.AttendExisting == eAttend)
            return attendTableMapExisting;
        else if (eAttendType.AttendInactivity == eAttend)
            return attendTableMapInactivity;

        return null;
    }

    public override void Parse(string[] inputData)
    {
        int i = 0;

        AttendTableInfo info = new AttendTableInfo();

        // 정보 읽기. 

        info.tableID = Convert.ToInt32(inputData[i++]);
        // UserType picks the target map: 0 is one-day, 1 existing, 2 new, 3 inactivity; any other
        // value is parsed and then dropped.
        info.UserType = Convert.ToInt32(inputData[i++]);
        int nameID = Convert.ToInt32(inputData[i++]);
        // GetNameString returns an empty string for an unknown nameID, so a missing name never
        // throws here.
        info.name = NameStringTable.GetNameString(nameID);
        info.icon = inputData[i++];

        // 하루 기준 , 신규 기준, 기존 기준
        if (info.UserType == 0)
        {
            // For rows with UserType 2, 0, 2, the new-user map gets keys 0 and 1 and the one-day
            // map gets key 0.
            attendTableMapOneDay.Add(attendTableMapOneDay.Count, info);
        }
        else if (info.UserType == 2)
        {
            attendTableMapNew.Add(attendTableMapNew.Count, info);
        }
        else if (info.UserType == 1)
        {
            attendTableMapExisting.Add(attendTableMapExisting.Count, info);
        }
        else if (info.UserType == 3)
        {
            attendTableMapInactivity.Add(attendTableMapInactivity.Count, info);
        }
    }
}
