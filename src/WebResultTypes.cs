/// <summary>
/// Web replies: WebPacketModule hands the reply text to a RecvCallbackFun; the packet helpers of
/// CommonWebPacketProcess call a PacketLogicCallbackFun once the reply is applied.
/// </summary>
public delegate void RecvCallbackFun(string packet);

public delegate void PacketLogicCallbackFun();

/// <summary>
/// The "result" number of a web reply. 1 is success, -1 a server exception and -100 a session
/// that another login replaced (the client reconnects); the other codes are per packet.
/// </summary>
public enum GlobalDefineCode
{
	WEB_RESULT_NORMALLY = 1,
	WEB_RESULT_WORKING = -1,
	WEB_RESULT_CANT_WITH_EQUIP_POSSIBLE_COUNT = -2,
	WEB_RESULT_CANT_WITH_PARTY_POSSIBLE_COUNT = -3,
	WEB_RESULT_PVP_CANT_WITHOUT_ENOUGH_PVP_POINT = -4,
	WEB_RESULT_NOT_CONNECT = -100,
}

public enum eERROR_CODE
{
	SUCCESS = 1,
	SUCCESS_OTHER = -1,
	FAIL_TICKET_LIFE_ZERO = -2,
	EXCEPTION_LOGIN = -100,
}

public enum ePacket
{
	SUCCESS = 1,
	SUCCESS_PLATFORM_EXCEPTION = -1,
	FAIL_INCORRENT_SESSION = -100,
}

public enum eResult
{
	SUCCESS = 1,
	RESULT_EQUIP_NPC_SLOT_NOT_OPEN = -2,
	RESULT_EQUIP_NPC_OVER = -3,
	RESULT_EQUIP_SAME_NPC_OVER = -4,
}

public enum ServiceErrorCode
{
	SUCCESS = 1,
	API_INTERNAL_ERROR = -1,
	INVALID_PARAMETERS_ERROR = -2,
	STAR_GATHERING_AREADY_REWARD = -3,
	STAR_GATHERING_CONDITION_NOT_ENOUGH = -4,
}

/// <summary>
/// Bits of a failed dungeon-start result; one reply may carry several.
/// </summary>
public enum PacketResult
{
	PACKET_OVER_LIFE = 2,
	PACKET_OVER_ITEM = 4,
	PACKET_OVER_NPC = 8,
}

/// <summary>
/// Kind of an ALL_CHATTING message; 0 is plain chat.
/// </summary>
public enum eShortChatType
{
	ALL_CHAT_GACHA = 1,
	ALL_CHAT_ENHANCE = 2,
	ALL_CHAT_COMPOSITION = 3,
	ALL_CHAT_GUILD = 4,
}

/// <summary>
/// FLAG of Packet_FriendCall. FriendListItem sends the others as numbers: 0 invite, 1 accept,
/// 2 reject, 3 delete, 4 friendship point, 5 Kakao invite, 6 gift request.
/// </summary>
public enum protocol
{
	FRIEND_ETC_GIFT = 7,
}
