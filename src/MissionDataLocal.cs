/*
 * Tracks local progress for one mission: its MissionData row, main category (Skip by default),
 * subcategory number, completion date, MissionState and TypeCount.
 */
using System;

public class MissionDataLocal
{
    public MissionData tableData;

    public MissionData.MissionMainCategory eMainCategoryNo = MissionData.MissionMainCategory.Skip;

    public int m_iSubCategoryNo = 0;
    public DateTime CompleteDate;

    public MissionState missionState;

    public int TypeCount = 0;
}
