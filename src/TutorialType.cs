/// <summary>
/// Tutorial steps. Each value is a bit number of RecvGlobalValue.g_tutorial_flag (a 64-bit flag
/// set the server keeps), so the numbers are fixed: callers also send them as plain numbers
/// (Send_Packet_TutorialEndFlag(33) is FirstNpcSlotOpen, ExitTutorialType = 28 is ForceMain_02).
/// </summary>
public enum TutorialType
{
	None = 0,
	FriendList = 1,
	Mission = 2,
	PartyStatus = 3,
	Evolution = 4,
	Shop = 5,
	HeroStatus = 6,
	Collection = 7,
	PVP = 8,
	NpcUpgrade = 9,
	NpcEnchant = 10,
	PVPResult = 11,
	Guild = 12,
	SpecialDungeon = 13,
	FirstDead = 14,
	ForceCharSelect = 15,
	ForceDungeonList = 16,
	Intro = 17,
	ForceMain = 18,
	Buy_PartyEquipGroup_4 = 19,
	ForceInGame_01 = 21,
	ForceInGame_02 = 22,
	ForceInGame_03 = 23,
	ForceInGame_05 = 25,
	NpcUN_FusionCannotSellStep = 26,
	ForceMain_01 = 27,
	ForceMain_02 = 28,
	ForceMain_03 = 29,
	ForceMain_05 = 30,
	ForceMain_06 = 31,
	ForceInGame_06 = 32,
	FirstNpcSlotOpen = 33,
	SecondNpcSlotOpen = 34,
	GetNPCInventory_1 = 40,
	GetNPCInventory_2 = 41,
	GetNPCInventory_3 = 42,
	ChannelingIngame_1 = 45,
	ChannelingMain_1 = 46,
	ThirdNpcSlotOpen = 53,
	NpcSourceGain1 = 54,
	/// <summary>
	/// The guild level-up guide, which is not a step of its own.
	/// </summary>
	All = 62,
	/// <summary>
	/// A guide that sends no end flag when it finishes.
	/// </summary>
	TutorialTypeEmpty = 63,
	/// <summary>
	/// One past the last bit: "no step chosen".
	/// </summary>
	Count = 64,
}
