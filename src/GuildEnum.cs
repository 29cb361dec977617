public class GuildEnum
{
    /// <summary>
    /// Membership states, starting from 0 for waiting.
    /// </summary>
    public enum GrildMemberMemberJoinFlagType
    {
        JoinWaiting = 0,
        JoinCompletion,
        JoinInvite,
    }

    /// <summary>
    /// Update codes start at 1 and must stay in step with the numbers the server sends. The flags
    /// that name a member by GUILDUSERKEY run from GUILD_MASTER_CHANGE to GUILD_SUB_MASTER_DEL
    /// (GuildMainPanel.Send_Packet_GuildUpdate's range).
    /// </summary>
    public enum GuildUpdateFlag
    {
        GUILD_JOIN_ACCEPT = 1, //가입수락
        GUILD_JOIN_CANCEL = 2, //가입 취소
        GUILD_NOTICE_UPDATE = 3, // 공지사항 업데이트
        GUILD_AUTO_JOIN = 4,// 자동가입 수정
        GUILD_EXIT = 5, // 길드 탈퇴
        GUILD_MASTER_CHANGE = 6, // 길드장 변경
        GUILD_SUB_MASTER_CHANGE = 7, // 부길드장 변경
        GUILD_USER_JOIN = 8,/// 유저가입
        GUILD_SUB_MASTER_DEL = 9,
        GUILD_DRAWAL = 10, // 길드 해산
        GUILD_INVITE = 11,
        GUILD_INVITE_ACCEPT = 12,
        GUILD_INVITE_CANCEL = 13,
        GUILD_WAR_JOIN = 14,
        GUILD_INFO_UPDATE = 15,
        GUILD_BOARD_INS = 16,	// 길드 게시판 글 작성
        GUILD_BOARD_DEL = 17,	// 길드 게시판 글 삭제
        GUILD_JOIN_CANCEL_ALL = 18, // 가입요청에 대한 모두 취소
        GUILD_MARK = 19, // 길드 마크
    }

    /// <summary>
    /// A member's join state as SetLeft names it (GrildMemberMemberJoinFlagType's numbers); a
    /// pending leave is 3.
    /// </summary>
    public enum GuildMemberStatus
    {
        GuildJoinAgreeFlag = (int)GrildMemberMemberJoinFlagType.JoinWaiting,
        GuildMember = (int)GrildMemberMemberJoinFlagType.JoinCompletion,
        GuildSecesionFlag = 3,
    }
    public enum GrildSeqType
    {
        NoGrild = 0,
    };

    public enum GuildShopPackageType
    {
        /// <summary>
        /// -1 stands for no package; real packages start at 0.
        /// </summary>
        None      = -1,
        DaggerAndAx = 0,
        Stone = 1,
        Box = 2,
        AccBox =3,
        FreeBuff = 4,
    }

    public enum GrildBuffType
    {
        Gold = 0,
        Exp = 1,
        NcpProbability = 2,
        EquipmentProbability = 3,
        /// <summary>
        /// Max is the number of buff types, not a buff itself.
        /// </summary>
        Max
    }
}
