using UnityEngine;

/// <summary>
/// Panels GameFramework opens and closes. TopMenuPanel keeps its own panels in an array indexed
/// from Chatting, so Chatting to Option must stay together. SkillLevelUpPanel starts the skill
/// level-up guide at step NpcSkillLevelUp: steps 0 to 2 are the party screen's (the main troop's
/// card, then its skill level-up button).
/// </summary>
public enum PanelType
{
    None = 0,
    DungeonWorld,
    DungeonArea,
    NpcSkillLevelUp = 3,
    DungeonList,
    DungeonStageInfo,
    DungeonReady,
    DungeonNotEnoughLife,
    PartyStatus,
    PartyStatus_Info,
    HeroStatus,
    CharStatus,
    CharVisit,
    NpcUpgrade,
    NpcEvolution,
    NpcEnchant,
    NpcCompose,
    NpcLevelExpand,
    Collection,
    Shop,
    ShopLotteryResult,
    MissionQuest,
    MissionPeriod,
    MissionAchievement,
    ChallengeMode,
    PVP,
    Wave,
    Guild,
    GuildWar,
    FriendList,
    Mail,
    Chatting,
    Option,
}

/// <summary>
/// Option tabs: tab i is the child "Tab_" + name and its body "Group_" + name. OPEN_NOVICEGUIDE is
/// the Packet_OptionChange TYPE that reports the novice guide as seen.
/// </summary>
public enum OptionPanelType
{
    Game = 0,
    Sound = 1,
    Notice = 2,
    Info = 3,
    AcountInfo = 4,
    Language = 5,
    Count = 6,
    OPEN_NOVICEGUIDE = 7,
}

/// <summary>
/// Bits of a user's profile-open option (the server's "open_profile" number).
/// </summary>
public enum OpenOptionType
{
    ProfileImg = 1,
    FriendInvite = 2,
    GiftSend = 4,
    KakaoMessage = 8,
    AutoOff = 16,
}

/// <summary>
/// The option bits the option panel switches on and off.
/// </summary>
public enum OpenOptionSetType
{
    FriendInvite = (int)OpenOptionType.FriendInvite,
    GiftSend = (int)OpenOptionType.GiftSend,
    KakaoMessage = (int)OpenOptionType.KakaoMessage,
    AutoOff = (int)OpenOptionType.AutoOff,
}

/// <summary>
/// Tabs of NPCAdmin: tab i is the child "i_Button_" + name and its panel "i_Panel_" + name.
/// </summary>
public enum NPCAdminCategory
{
    Upgrade = 0,
    Evolution = 1,
    Enchant = 2,
    SkillLevelUp = 3,
    Compose = 4,
    LevelExpends = 5,
    Count = 6,
}

/// <summary>
/// Where the friend list was opened from.
/// </summary>
public enum SelectScene
{
    DungeonList,
    DungeonRanking,
    PVP,
    Shop,
}

/// <summary>
/// Scene names (the member name is the scene loaded).
/// </summary>
public enum GameSceneType
{
    SceneShop,
}

public enum eDialogType
{
    DIALOG_FRIENDS,
    DIALOG_PVP,
}

/// <summary>
/// Tooltip buttons: key n of TooltipInfo.AddButton is the child "Button_n" of the tooltip.
/// </summary>
public enum TooltipButtonIndex
{
    Button_0 = 0,
    Button_1 = 1,
    Button_2 = 2,
    Button_3 = 3,
    Button_4 = 4,
    Button_Close = 5,
}

/// <summary>
/// Sort popups of the NPC lists: the item index of each popup is the value (the first popup
/// lists descending, then ascending).
/// </summary>
public enum PopupListValue1
{
    Desc,
    Asc,
}

public enum PopupListValue2
{
    Default,
    AttackPhysical,
    DefensePhysical,
    AttackMagical,
    DefenseMagical,
    Hp,
    Grade,
    Level,
    Enchant,
    Skill,
    Property,
    Unique,
}

/// <summary>
/// Item sort of the hero status popup; the popup's item index is the value, one per string from
/// UISTRING_HEROSTATUS_ITEMSORT_POPUP_INDEX_0 to UISTRING_UNITTIP_PROGRESS_ABLE. ProgressAble puts
/// the parts the player's class can wear first.
/// </summary>
public enum ItemSortOption
{
    None = 0,
    ProgressAble = 1,
}

/// <summary>
/// Guild member list order; the sort popup's item index is the value. Default keeps the
/// contribution order.
/// </summary>
public enum LineUpType
{
    Connect = 0,
    Level = 1,
    Activity = 2,
    Default = 3,
}

/// <summary>
/// Ranking tabs of the wave and PVP panels.
/// </summary>
public enum RankingTab
{
    All = 0,
    Friend = 1,
    MAX = 2,
}

public enum RankRewardIndex
{
    PVP = 0,
    GuildWar = 1,
    Wave = 2,
}

/// <summary>
/// Leaderboards reported to the featured service (the mission table's FeaturedID).
/// </summary>
public enum eFeatured
{
    None = 0,
    Leaderboard_PVP = 1,
    Leaderboard_Wave = 2,
}

/// <summary>
/// Languages of the game; the name is also what GameUtil saves and parses back.
/// </summary>
public enum Language
{
    Korean,
    English,
    French,
    German,
    Italian,
    Spanish,
    Japanese,
    Chinese,
    Portuguese,
    Russian,
    Turkish,
    Thai,
    Taiwan,
    Indonesian,
    Count,
}

/// <summary>
/// Values of BuildInfo, in the order of the build-info attributes its loader reads.
/// </summary>
public enum eBuildInfoKey
{
    FileVersion,
    CDNInfoURL,
    GameServerDomain,
    IAPApplicationID,
    UsingGameServerDomainCDN,
    UsingBundle,
    UsingSceneBundle,
}

/// <summary>
/// Component naming the slot of a button (a GameObject child index or an enum value).
/// </summary>
public class ButtonIndex : MonoBehaviour
{
    public int index;
}

/// <summary>
/// Component naming the wave ranking tab of a tab button.
/// </summary>
public class RankingTabEnumIndex : MonoBehaviour
{
    public RankingTab m_eWaveRankingTab;
}

public delegate void OkButtonCallbackFun();

public delegate void NextFuncHandler();

public delegate void PanelCloseNextfunc();

public delegate void LoadingNextFunc();

public delegate void ModelObjectClickFunc();

public delegate void ViewModeNextFunc();

public delegate void RankingPacketNextFunc();

public delegate void MissionSelectFunc();

public delegate void MissionResetFunc();

public delegate void ItemCompleteNextFunc();

public delegate void NPCCompleteNextFunc();

public delegate void SetSkillLevelUpPriceString(int price);

public delegate void deleteItem();
