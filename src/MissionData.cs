/// <summary>
/// Holds one mission table row: name, category and ordering numbers, repeat settings, start and
/// next mission ids, a reward type and value, plus nested enums for main categories, period and
/// achievement subcategories, and reward types.
/// </summary>
public class MissionData
{
    public int ID = 0;
    public string Name;
    public int MissionNo = 0;

    /// <summary>
    /// Defaults to Skip, the enum's 0 member, so a row whose category is never set reads as Skip.
    /// </summary>
    public MissionMainCategory eMainCategoryNo = MissionMainCategory.Skip;
    
    public int SubCategoryNo = 0;
    
    public int MissionOrder = 0;
    public int SortNo = 0;

    public int Repeat = 0;
    public int NextAdd = 0;

    public string IconSpriteName;

    /// <summary>
    /// Starts at the numeric value 0 of eMissionType.
    /// </summary>
    public eMissionType missionType = 0;
    public int TypeValue = 0;
    public int NextMissionID = 0;
    public int RewardType = 0;
    public int RewardValue = 0;

    public int StartMissionID = 0;
    public string Caption;
    public int CheckValue = 0;
    public int Grade;
    public int JobClass;
    public int cutSceneGroup = 0;
    public eFeatured FeaturedID;

    public enum MissionMainCategory
    {
        Skip = 0,
        MissionPeriod = 1,
        MissionAchievement = 2,
        MissionQuest = 3,

    };

    public enum MissionPeriodCategory
    {
        None = 0,

        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        /// <summary>
        /// Max follows Monthly and so equals 4.
        /// </summary>
        Max,
    };

    // 업적 추가시 수정
    public enum MissionAchievementCategory
    {
        None = 0,

        Battle = 1,
        Hero = 2,
        Npc = 3,
        Social = 4,        

        /// <summary>
        /// Max follows Social and so equals 5.
        /// </summary>
        Max,
    };

    public enum MissionRewardType
    {
        /// <summary>
        /// The numbers have gaps (1 to 4, then 11, 12, 15 and 31), so reward values cannot be
        /// treated as a dense range or used as array indexes.
        /// </summary>
        Garnet = 1,                 //가넷
        Gold = 2,                   //골드..
        Life = 3,                   //체력
        Gacha = 4,                  //뽑기
        Ether = 11,                 //에테르
        PVPLife = 12,               //VS체력
        FriendShipPoint = 15,       //우정포인트
        GuildMoney = 31,            //길드머니
    };
}
