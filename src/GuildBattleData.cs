/// <summary>
/// Values count up from 0, so inserting a member shifts every later one.
/// </summary>
public enum GuildBattleRewardRatingResultType
{
    Draw = 0,
    Win,
    Lose,
    Weekly,
};

public enum GuildBattleStatusType
{
    Normal = 0,
    Match_Ing,
    Ready_Ing,
    Battle_Ing,
    Result_Sum_Ing,
};

public enum GuildBattleUserStatus
{
    NOT_READY = 0, // 준비 전 
    READY, // 준비
    NOT_BATTLE, // 전투 안해도 되는 상태 1. 부대 하나도 없거나 2. 혼자만 있거나
    BATTLE, // 전투
    LOSE,    // 패배
}
