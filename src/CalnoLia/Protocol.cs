namespace CalnoLia
{
	/// <summary>
	/// Packet ids of the chat / guild-war TCP server (Packet.SetID writes them as a ushort).
	/// A request is odd and its answer is the next even number; GLOBAL_MESSAGE_ACK,
	/// CLIENT_RESULT_ACK and the war server's GUILDWAR_END_ACK are sent by the server unasked.
	/// </summary>
	public enum Protocol : ushort
	{
		CLIENT_KEEP_ALIVE_REQ = 1,
		CLIENT_KEEP_ALIVE_ACK = 2,
		CLIENT_INFO_UPDATE_REQ = 3,
		CLIENT_INFO_UPDATE_ACK = 4,
		TEST_ACK = 6,
		CHATTING_REQ = 7,
		CHATTING_ACK = 8,
		CLIENT_GET_PVPPOOL_REQ = 9,
		CLIENT_GET_PVPPOOL_ACK = 10,
		CLIENT_ROOM_CHANGE_REQ = 11,
		CLIENT_ROOM_CHANGE_ACK = 12,
		CLIENT_GUILDROOM_CHANGE_REQ = 13,
		CLIENT_GUILDROOM_CHANGE_ACK = 14,
		ALL_CHATTING_REQ = 15,
		ALL_CHATTING_ACK = 16,
		GLOBAL_MESSAGE_ACK = 18,
		CLIENT_RESULT_ACK = 20,
		CLIENT_ECHO_TEST_REQ = 21,
		CLIENT_ECHO_TEST_ACK = 22,
		CLIENT_GET_WAVERANK_REQ = 23,
		CLIENT_GET_WAVERANK_ACK = 24,
		CLIENT_GET_PVPRANK_REQ = 25,
		CLIENT_GET_PVPRANK_ACK = 26,
		GUILDWAR_END_ACK = 28,
	}
}
