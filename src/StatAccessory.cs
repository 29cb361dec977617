/// <summary>
/// Stat kinds of an accessory slot, read from the table as numbers; 0 is an empty slot. The
/// numbers also offset the UISTRING_ACCESORY_STAT_0 and UISTRING_ACCESORY_STAT_DESC_0 strings.
/// </summary>
public enum StatAccessory
{
	statType1 = 1,
	statType2,
	statType3,
	statType4,
	statType5,
	statType6,
	statType7,
	statType8,
	statType9,
	statType10,
	statType11,
	statType12,
	statType13,
	statType14,
	statType15,
	statType16,
}
