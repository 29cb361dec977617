/*
 * Static helpers shared by the game client, grouped by topic: level caps, ability and EXP ratios,
 * NPC skill table IDs, party-equip bit masks, NGUI sprite names and color tags, localized strings,
 * Transform searches, button toggling, VFX loading and language detection. Most table-backed
 * helpers read a row from GameFramework.Instance (mainly the _GlobalTable keyed by
 * GlobalContentsDefine) and fall back to a fixed default, usually 0, when the row is missing
 * instead of throwing. Server-side NPC state is read through RecvGlobalValue.GetRecvNpcData and
 * the current party group number RecvGlobalValue.g_iPartyEquipGroupNo, so equip checks and slot
 * sorts depend on that shared state being filled first. Every member is static.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;


/// <summary>
/// Deriving from MonoBehaviour lets the static helpers call the inherited Instantiate and Destroy
/// without qualification, as PlayVfx, AttachWing, DetachHighGradeFX and setEffectIcon do.
/// </summary>
public class GameUtil : MonoBehaviour
{
    /// <summary>
    /// The values match the digits above SKILL_ID_MASK in a skill ID; IsHeroSkill and IsNpcMobSkill
    /// compare the result of the integer division against them.
    /// </summary>
    public enum WHOSE_SKILL
    {
        Hero = 5,
        NpcAndMob = 6
    }
    
    public static int g_iNormalDungeonFailedCount = 0;
    public static int g_iSpecialDungeonFailedCount = 0;
    public static int g_iNpcEnchantFailedCount = 0;
    public static bool g_bRevivalKeep = false;

    public static StringBuilder nString = new StringBuilder();
    /// <summary>
    /// Reusable buffer for HandleException, which clears it before and after formatting so no text
    /// carries over between calls.
    /// </summary>
    public static StringBuilder nLog = new StringBuilder();

    /// <summary>
    /// Integer division by this drops the lowest eight digits of a skill ID and keeps the owner
    /// prefix. For example, 600123403 / 100000000 = 6, which matches WHOSE_SKILL.NpcAndMob.
    /// </summary>
    static int SKILL_ID_MASK = 100000000;

    #region CharKey

    /// <summary>
    /// 최대 레벨 체크
    /// </summary>
    /// <param name="charKey"></param>
    /// <returns></returns>
    public static bool IsMaxLevel(CharKey charKey)
    {
        // Compares against the cap stored on the CharKey itself, not a table value. There is no
        // null check, so the caller must pass a non-null charKey; the grade and global variants
        // below return false for null instead.
        return charKey.iLevel >= charKey.maxLevel;
    }

    /// <summary>
    /// 인벤최대 레벨 체크
    /// </summary>
    /// <param name="charKey"></param>
    /// <returns></returns>
    public static bool IsGradeMaxLevel(CharKey charKey)
    {
        // A missing CharKey counts as not at the cap, so UI callers can pass an empty slot without
        // a guard.
        if (charKey == null)
            return false;

        return IsGradeMaxLevel(charKey.iLevel, charKey.grade);
    }

    /// <summary>
    /// 인벤최대 레벨 체크 (level, 등급)
    /// </summary>
    /// <param name="level"></param>
    /// <param name="grade"></param>
    /// <returns></returns>
    public static bool IsGradeMaxLevel(int level, int grade)
    {
        // When the grade row is missing, GetGradeMaxLevel returns 0, so every level of 0 or more
        // reads as capped.
        return level >= GetGradeMaxLevel(grade);
    }

    /// <summary>
    /// 인벤최대 레벨 체크
    /// </summary>
    /// <param name="charKey"></param>
    /// <returns></returns>
    public static bool IsGlobalMaxLevel(CharKey charKey)
    {
        if (charKey == null)
        {
            return false;
        }
        return IsGlobalMaxLevel(charKey.iLevel);
    }

    /// <summary>
    /// 인벤최대 레벨 체크 (level)
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool IsGlobalMaxLevel(int level)
    {
        // When GLOBAL_Unit_MaxLevel is missing the cap is 0, so any non-negative level reports
        // true.
        return level >= GetGlobalMaxLevel();
    }

    /// <summary>
    /// 용사 최대 레벨 체크
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static bool IsGlobalHeroMaxLevel(int level)
    {
        // Same rule against GLOBAL_Hero_MaxLevel: a missing row gives a cap of 0.
        return level >= GetGlobalHeroMaxLevel();
    }

    /// <summary>
    /// 인벤최대 강화 체크
    /// </summary>
    /// <param name="charKey"></param>
    /// <returns></returns>
    public static bool IsMaxEnchant(CharKey charKey)
    {
        // The enchant cap is fixed at 5 in code rather than read from a table.
        // CalculateRequireEnchantItemCount returns 0 once this is true, which keeps its stonecount
        // index at 4 or below for non-negative enchants.
        return charKey.enchant >= 5;
    }

    /// <summary>
    /// 개화 가능 등급 체크
    /// </summary>
    /// <param name="charKey"></param>
    /// <returns></returns>
    public static bool IsServiceMaxGrade(CharKey charKey)
    {
        // Grade 5 is the fallback when GLOBAL_ServiceOpenNpcGrade has no row. GetServiceMaxGrade
        // returns 0 in that same case.
        int iMaxGrade = 5;

        GlobalData globalData = null;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_ServiceOpenNpcGrade, out globalData))
        {
            iMaxGrade = globalData.ValueInt;
        }

        // A grade equal to the configured value already counts as at the cap, so grade 5 against a
        // value of 5 returns true.
        return charKey.grade >= iMaxGrade;
    }

    /// <summary>
    /// 개화 가능 등급 체크
    /// </summary>
    /// <returns></returns>
    public static int GetServiceMaxGrade()
    {
        GlobalData globalData = null;
        // Reads the same global key as IsServiceMaxGrade but returns 0, not 5, when the row is
        // missing.
        if (!GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_ServiceOpenNpcGrade, out globalData))
        {
            return 0;
        }

        return globalData.ValueInt;
    }

    /// <summary>
    /// 등급별 최대 레벨
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public static int GetGradeMaxLevel(int grade)
    {
        GlobalData globalData = null;

        // Per-grade caps are consecutive global keys starting at grade 1. For example, grade 3
        // reads GLOBAL_FirstGrade_MaxLevel + 2. Grade 0 or lower reads a key before that block.
        if (!GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_FirstGrade_MaxLevel + grade - 1, out globalData))
        {
            return 0;
        }

        // Convert.ToInt32 on the float Value rounds to the nearest integer, with halves going to
        // even, while the (int) casts elsewhere in this class truncate. A stored 29.6 becomes 30
        // here but 29 under a cast.
        return Convert.ToInt32(globalData.Value);
    }

    /// <summary>
    /// 상위 최대 레벨
    /// </summary>
    /// <returns></returns>
    public static int GetGlobalMaxLevel()
    {
        GlobalData globalData = null;

        // Shared cap for all units; IsGlobalMaxLevel compares against this, and 0 comes back when
        // the row is missing.
        if (!GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Unit_MaxLevel, out globalData))
        {
            return 0;
        }

        return Convert.ToInt32(globalData.Value);
    }

    /// <summary>
    /// 상위 용사 최대 레벨
    /// </summary>
    /// <returns></returns>
    public static int GetGlobalHeroMaxLevel()
    {
        GlobalData globalData = null;

        // Hero-only cap used by IsGlobalHeroMaxLevel and CalculateHeroExpRatio; 0 when the row is
        // missing.
        if (!GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Hero_MaxLevel, out globalData))
        {
            return 0;
        }

        return Convert.ToInt32(globalData.Value);
    }

    #endregion
    #region 레벨

    /// <summary>
    /// The level is the last two decimal digits of a table ID. For example, 600123407 % 100 = 7,
    /// and an ID ending in 00 yields level 0.
    /// </summary>
    public static int GetLevel(int tableID)
    {
        return tableID % 100;
    }

    /// <summary>
    /// Npc 스킬 최대레벨
    /// </summary>
    /// <returns></returns>
    public static int GetMaxSkillLevel(int iUnique, int iGrade)
    {
        // Looks up every grade row of the NPC's unique group and takes iMaxSkillLv from the row
        // for iGrade. When either the group or that grade is absent, 5 is used.
        int iSkillMaxLevel = 0;

        Dictionary<int, NPCData> dataMap = null;
        bool bIsInTable = GameFramework.Instance._NPCTable.GetDataUniqueGroup((int)iUnique, out dataMap);
        if (bIsInTable)
        {
            if (dataMap.ContainsKey(iGrade))
            {
                iSkillMaxLevel = dataMap[iGrade].iMaxSkillLv;
            }
            else
            {
                iSkillMaxLevel = 5;
            }
        }
        else
        {
            iSkillMaxLevel = 5;
        }

        return iSkillMaxLevel;
    }

    /// <summary> 등급1은 2, 등급2는 3 ... 등등 등급 계단식 상승 공식 </summary>
    public static int GetBaseLevelFromGrade(int grade)
    {
        // Grades below 2 have no base level and return 0. Grade g of 2 or more reads key
        // GLOBAL_NPC_GARDE_ADD_LEVEL + (g - 2), so grade 4 reads the base key + 2. The (int) cast
        // truncates the stored float, and a missing row leaves 0.
        int level = 0;

        if (grade < 2)
        {
            return level;
        }

        int realGradeMinusOne = grade - 2;
        GlobalContentsDefine foundGlobal = (GlobalContentsDefine)(GlobalContentsDefine.GLOBAL_NPC_GARDE_ADD_LEVEL + realGradeMinusOne); // 계단식 증가!
        GlobalData gdata = null;

        if (GameFramework.Instance._GlobalTable.GetData(foundGlobal, out gdata))
        {
            level = (int)gdata.Value;
        }

        return level;
    }

    #endregion

    #region Ability

    /// <summary>
    /// 등급과 강화에 의한 영웅의 전투력 증가 비율을 구한다.
    /// </summary>
    /// <param name="isBoss">보스타입 여부</param>
    /// <param name="grade">NPC 등급</param>
    /// <param name="enchant">NPC 강화</param>
    /// <returns>전투력 증가 비율</returns>
    public static float CalculateNpcAbilityRatio(bool isBoss, int grade, int enchant)
    {
        // Combines two table lookups into one multiplier. The grade value multiplies the starting
        // ratio of 1, and the enchant value is added as a percent. For example, a grade value of
        // 1.2 and an enchant value of 15 give 1 * 1.2 + 0.15 = 1.35. Either lookup that misses
        // leaves that part out.
        float ratio = 1f;

        // 등급 처리 부분 계산
        if (grade >= 0)
        {
            // Bosses and common NPCs use separate blocks of consecutive keys. The offset is the
            // grade itself, so grade 0 reads the block's first key; GetGradeMaxLevel subtracts 1
            // instead.
            GlobalContentsDefine textTableKind = (GlobalContentsDefine)((isBoss ? GlobalContentsDefine.GLOBAL_BOSS_NPC_GRADE_ADD_PERCENT : GlobalContentsDefine.GLOBAL_COMMON_NPC_GRADE_ADD_PERCENT) + grade);
            if (GameFramework.Instance._GlobalTable.GetData(textTableKind, out GlobalData gradeData))
            {
                ratio *= gradeData.Value;
            }
        }

        // 강화 처리 부분 계산
        if (enchant > 0)
        {
            // Enchant 1 reads GLOBAL_NpcEnchant_AbilityRatio_Enchant1 and enchant 3 reads that key
            // + 2. Enchant 0 or below skips the lookup entirely.
            GlobalContentsDefine textTableKind = (GlobalContentsDefine)(GlobalContentsDefine.GLOBAL_NpcEnchant_AbilityRatio_Enchant1 + enchant - 1);
            if (GameFramework.Instance._GlobalTable.GetData(textTableKind, out GlobalData enchantData))
            {
                // Because the enchant bonus is added after the grade multiplication, it is not
                // scaled by the grade value.
                ratio += enchantData.Value * 0.01f; // 수치가 실수이므로 100으로 나눈다!
            }
        }
        return ratio;
    }

    /// <summary> EXP 비율값 리턴, 용사는 100% </summary>
    public static float CalculateHeroExpRatio(int level, int exp)
    {
        // Returns how far exp has progressed from this level's cumulative HeroExp toward the next
        // level's. For example, rows of 1000 and 1500 with exp 1200 give (1200 - 1000) / (1500 -
        // 1000) = 0.4.
        if (GameUtil.IsGlobalHeroMaxLevel(level))              // 만렙은 고정으로 EXP Ratio가 1이다!
        {
            return 1f;
        }
        // Both the current and the next level row are required. If either is missing, the ratio is
        // 0, which shows an empty bar.
        if (false == GameFramework.Instance._TargetEXPTable.GetData((uint)level, out TargetEXP levelExpTable))
        {
            return 0f;
        }
        if (false == GameFramework.Instance._TargetEXPTable.GetData((uint)(level + 1), out TargetEXP nextExpTable))
        {
            return 0f;
        }

        float fTotalNeedExp = nextExpTable.HeroExp - levelExpTable.HeroExp;
        float fCurrentExp = (float)exp - levelExpTable.HeroExp;
        float fFilled = fCurrentExp / fTotalNeedExp;
        // The result is clamped to 0..1 because exp can sit outside the band, for instance just
        // after a level-up before the level field changes.
        if (fFilled > 1f)
        {
            fFilled = 1f;
        }
        if (fFilled < 0f)
        {
            fFilled = 0f;
        }
        return fFilled;
    }

    /// <summary> 그에 따른 NPC EXP 비율 리턴 </summary>
    public static float CalculateNPCExpRatio(int level, int maxLevel, int grade, int exp)
    {
        // Grade 1 maps to Exps[0], grade 2 to Exps[1], and so on. Each grade has its own EXP curve
        // column in the same TargetEXP row.
        int realGrade = grade - 1; // 실제 등급은 인덱스로 쓸 수 있도록 -1 한다!
        // The max-level test comes before the grade test, so an NPC at its cap shows a full bar
        // even when its grade is invalid.
        if (level >= maxLevel)              // 만렙은 고정으로 EXP Ratio가 1이다!
        {
            return 1f;
        }
        // Grade 0 or below would index Exps with a negative value, so it returns 0 before any
        // table access.
        if (realGrade < 0)
        {
            return 0f;
        }

        if (GameFramework.Instance._TargetEXPTable.GetData((uint)level, out TargetEXP levelExpTable) == false)
        {
            return 0f;
        }
        if (GameFramework.Instance._TargetEXPTable.GetData((uint)(level + 1), out TargetEXP nextExpTable) == false)
        {
            return 0f;
        }

        // The gap between the two rows in this grade's column is the EXP needed for one level at
        // this grade.
        float fTotalNeedExp = nextExpTable.Exps[realGrade] - levelExpTable.Exps[realGrade];
        float fCurrentExp = exp - levelExpTable.Exps[realGrade];
        float fFilled = fCurrentExp / fTotalNeedExp;
        if (fFilled > 1)
        {
            fFilled = 1f;
        }
        if (fFilled < 0)
        {
            fFilled = 0f;
        }

        // Truncates to whole percent, not rounds: 0.4567 becomes FloorToInt(45.67) = 45, then 45 *
        // 0.01, which is about 0.45 in float.
        fFilled = Mathf.FloorToInt(fFilled * 100f) * 0.01f;
        return fFilled;
    }

    #endregion

    #region CharKeyHelper

    /// <summary>
    /// Linear scan of equipSkills that returns the first position holding SkillTableID, or -1 when
    /// it is absent. In lists built by ConvertToCharKey, position 0 is the active skill and later
    /// positions are passives.
    /// </summary>
    public static int GetEquipSkillIndex(int SkillTableID, CharKey _charKey)
    {
        int ret = -1;

        for (int i = 0; i < _charKey.equipSkills.Count; i++)
        {
            if (SkillTableID == _charKey.equipSkills[i])
            {
                return i;
            }
        }
        return ret;
    }

    /// <summary>
    /// Same rule as GetLevel: the skill level is the last two decimal digits of the table ID.
    /// </summary>
    public static int GetSkillLevelFromTablel_ID(int id)
    {
        return id % 100;
    }

    /// <summary>
    /// Builds a skill table ID from a base skill ID and a level, then confirms the row exists. For
    /// example, base 6001234 at level 3 gives 6001234 * 100 + 3 = 600123403.
    /// </summary>
    public static int GetSkillTableIDFromSkillLevel(int npcDataSkillID, int skillLevel, int npcDataTableID)
    {
        // Level 0 is promoted to 1, so an NPC at skill level 0 still resolves to the level-1 skill
        // row.
        if (skillLevel == 0)
        {
            skillLevel = 1; // NPC가 0레벨에서 1레벨 스킬을 가지는 경우 방어적 코딩으로 추가
        }
        int skillTableID = npcDataSkillID * 100 + skillLevel; // TableID = [SkillID 8자리] + [SkillLevel 2 자리]...
        Skill dummySkill = null;
        // On a miss, the method logs the skill ID, level and owning NPC table ID, then returns 0.
        // ConvertToCharKey adds that 0 to equipSkills without checking it.
        if (!GameFramework.Instance._SkillTable.GetData((uint)skillTableID, out dummySkill))
        {
            Debug.LogError("Not found SkillID in _SkillTable : " + npcDataSkillID + ", level : " + skillLevel + ", npcDataTableID : " + npcDataTableID);
            if (skillTableID == 0)
            {
                Debug.LogError("SkillID : " + skillTableID + ", npcDataTableID : " + npcDataTableID);
            }
            return 0;
        }
        return skillTableID;
    }

    #endregion

    #region Recv->CharKey
    /// <summary>
    /// Merges a server NPC record with its NPC table row and unique data into a new CharKey. Server
    /// values supply level, EXP, enchant, lock and flags, while grade, unique ID and attribute come
    /// from the tables. Returns null when either table lookup fails.
    /// </summary>
    public static CharKey ConvertToCharKey(RecvNpcData recvNpcData)
    {
        NPCData npcData;
        if (GameFramework.Instance._NPCTable.GetDataFromTableID(recvNpcData.iResID, out npcData) == false)
            return null;

        var uniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
        if (uniqueData == null)
            return null;

        CharKey charKey = new CharKey();
        charKey.genericID = recvNpcData.iSeq;
        charKey.TableID = recvNpcData.iResID;
        charKey.iUnique = npcData.iUnique;
        charKey.iLevel = recvNpcData.iLevel;
        charKey.maxLevel = recvNpcData.iMaxLevel;
        charKey.skillLevel = recvNpcData.iSkillLevel;
        charKey.passiveSkillLevel = recvNpcData.listPassiveSkillLevel;
        charKey.grade = npcData.iGrade;
        charKey.attribute = uniqueData.ePropertyType;
        charKey.EXP = recvNpcData.iEXP;
        charKey.enchant = recvNpcData.iEnchant;
        charKey.bMain = recvNpcData.bMain;
        charKey.isNew = recvNpcData.bIsNew;
        charKey.EquipTime = recvNpcData.equipTime;
        charKey.iLock = recvNpcData.iLock;
        charKey.iLevelExpandCount = recvNpcData.iLevelExpandCount;
        charKey.iCollection_states = recvNpcData.iCollection_states;

        //active skill
        int activeSkillTableID = GetSkillTableIDFromSkillLevel(npcData.ActiveSkillID, charKey.skillLevel, (int)npcData.iTableID);
        // The active skill is always added first, so index 0 of equipSkills is the active slot and
        // passives follow in table order.
        charKey.equipSkills.Add(activeSkillTableID);

        //passive skill
        for (int i = 0; i < charKey.passiveSkillLevel.Count; i++)
        {
            // Passive levels beyond the table's passive ID array are skipped, so equipSkills can
            // end up shorter than 1 + passiveSkillLevel.Count.
            if (i < npcData.arr_iPassiveSkillID.Length)
            {
                int passiveSkillTableID = GetSkillTableIDFromSkillLevel(npcData.arr_iPassiveSkillID[i], charKey.passiveSkillLevel[i], (int)npcData.iTableID);
                charKey.equipSkills.Add(passiveSkillTableID);
            }
        }
        return charKey;
    }

    /// <summary>
    /// Returns the index of the lowest set bit among the first g_iPartyEquipGroupCount bits of
    /// recvIndex. For example, 12 (binary 1100) returns 2. If no bit in range is set, it returns 0,
    /// the same as when bit 0 is set.
    /// </summary>
    public static int GetPartyEquipGroupIndex(int recvIndex)
    {
        for (int i = 0; i < RecvGlobalValue.g_iPartyEquipGroupCount; i++) // 방어적 Loop 형태로 전환!!  Max20개까지 가능(equipClass 가 int 이므로 32bit를 1bit씩 20개 그룹으로 나누어서 처리)
        {
            int bitBaseValue = 1;
            // C# masks int shift counts to their low five bits, so the group count must stay at 32
            // or below for each i to test a distinct bit.
            int bitFlag = bitBaseValue << i;
            if ((recvIndex & bitFlag) != 0)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary> genericId의 NPC가 현재 GLOBAL에 설정된 파티에 장착되어 있는지 체크 </summary>
    public static bool IsPartyEquipGroup(long genericID, int equipGroupIndex = -1)
    {
        // A negative index, the default, means the party group currently selected in
        // RecvGlobalValue.g_iPartyEquipGroupNo.
        if (equipGroupIndex < 0)
        {
            equipGroupIndex = RecvGlobalValue.g_iPartyEquipGroupNo;
        }
        RecvNpcData recvNpcData = RecvGlobalValue.GetRecvNpcData(genericID);

        if (null != recvNpcData)
        {
            int bitBaseValue = 1;
            int bitFlag = bitBaseValue << equipGroupIndex;
            // iEquipClass stores one bit per party group. With group 2, the mask is 1 << 2 = 4,
            // and the NPC counts as equipped there when that bit is set.
            if ((recvNpcData.iEquipClass & bitFlag) != 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary> HARD CODING </summary>
    public static bool IsNpcSlotEquiped(long genericID, NpcEquipSlot eEquipSlot)
    {
        bool isEquiped = false;
        RecvNpcData recvNpcData = RecvGlobalValue.GetRecvNpcData(genericID);
        // listEquipSlot holds one slot per party group and is indexed by the current group number.
        // The method returns true only when the NPC's slot in that group is exactly eEquipSlot.
        if (null != recvNpcData && recvNpcData.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] == eEquipSlot)
        {
            isEquiped = true;
        }
        return isEquiped;
    }

    /// <summary> ALL에 장착되어 있는지 체크 </summary>
    public static bool IsPartyEquipForAllGroup(long genericID)
    {
        RecvNpcData recvNpcData = RecvGlobalValue.GetRecvNpcData(genericID);
        if (null != recvNpcData)
        {
            // Any set bit means the NPC is equipped in at least one party group. Zero, or a
            // negative mask, counts as not equipped.
            return (recvNpcData.iEquipClass > 0);
        }
        return false;
    }

    /// <summary> NPC Lock 체크 </summary>
    public static bool isNpcLock(long genericID)
    {
        RecvNpcData recvNpcData = RecvGlobalValue.GetRecvNpcData(genericID);
        if (null != recvNpcData)
        {
            // Any positive iLock counts as locked. When no server record exists for the ID, the
            // NPC is treated as unlocked.
            return (recvNpcData.iLock > 0);
        }
        return false;
    }

    /// <summary> 레벨업 확장 횟수 체크 </summary>
    public static int isNpcLevelExpendCount(long genericID)
    {
        RecvNpcData recvNpcData = RecvGlobalValue.GetRecvNpcData(genericID);
        if (null != recvNpcData)
        {
            // Returns the raw expansion count. When no server record exists it returns -1, so
            // callers can tell an unknown NPC from one with 0 expansions.
            return recvNpcData.iLevelExpandCount;
        }
        return -1;
    }

    #endregion

    /// <summary> 비교창에서 쓰는것 </summary>
    public static string MakeCompareString(float value, bool isValueFloat = false)
    {
        // Rounds to one decimal before choosing a branch: 2.46 becomes Round(24.6) / 10 = 2.5.
        // Because Mathf.Round sends halves to even, 0.05 becomes 0, and a change that rounds to 0
        // returns an empty string.
        value *= 10.0f;
        float roundedValue = Mathf.Round(value);
        value = roundedValue / 10.0f;

        if (value > 0.0f)
        {
            string returnString;
            if (isValueFloat)
                returnString = string.Format("[00FF00](▲{0})[-]", value.ToString());
            else
                returnString = string.Format("[00FF00](▲{0})[-]", value.ToString("N0"));
            return returnString;
        }
        else if (value < 0.0f)
        {
            string returnString;
            // The arrow already shows the sign, so the magnitude is printed with Mathf.Abs.
            if (isValueFloat)
                returnString = string.Format("[FF0000](▼{0})[-]", Mathf.Abs(value).ToString());
            else
                returnString = string.Format("[FF0000](▼{0})[-]", Mathf.Abs(value).ToString("N0"));
            return returnString;
        }

        return string.Empty;
    }

    #region ItemKey
    /// <summary>
    /// 등급별 최대 레벨
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public static int GetNpcMaxLevel(int grade)
    {
        // Falls back to 30 when the row is missing. The key offset is the raw grade, so grade 3
        // reads GLOBAL_FirstGrade_MaxLevel + 3, while GetGradeMaxLevel(3) reads + 2. The (int)
        // cast truncates.
        int maxLevel = 30;
        int startTableId = (int)GlobalContentsDefine.GLOBAL_FirstGrade_MaxLevel;
        GlobalData globalData = null;

        if (GameFramework.Instance._GlobalTable.GetData((GlobalContentsDefine)(startTableId + grade), out globalData))
        {
            maxLevel = (int)globalData.Value;
        }

        return maxLevel;
    }

    public static int GetItemGrade(ItemKey itemKey)
    {
        int grade = 0;
        // The table type is derived from the item's TableID, and the matching item table supplies
        // the grade. Other types, or a missing row, leave the grade at 0.
        TableType tableType = GameFramework.Instance.GetTableType((uint)itemKey.TableID);
        switch (tableType)
        {
            case TableType._Accesory:
                {
                    AccessoryData acessoryData = null;
                    if (GameFramework.Instance._AccessoryTable.GetData((uint)itemKey.TableID, out acessoryData))
                    {
                        grade = (int)acessoryData.Grade;
                    }
                    break;
                }
            case TableType._Armor:
                {
                    ArmorData armorData = null;
                    if (GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData))
                    {
                        grade = (int)armorData.Grade;
                    }
                    break;
                }
            case TableType._Weapon:
                {
                    WeaponData weaponData = null;
                    if (GameFramework.Instance._WeaponTable.GetData((uint)itemKey.TableID, out weaponData))
                    {
                        grade = (int)weaponData.Grade;
                    }
                    break;
                }
            default:
                break;
        }
        return grade;
    }

    public static string GetItemGradeSprite(int grade)
    {
        // Grades of 0 or below are raised to 1 so a sprite name always exists. For example, grade
        // 4 gives "item bg_4".
        if (grade <= 0)
            grade = 1;
        string spriteName = "item bg_";
        return spriteName + grade.ToString();
    }
    #endregion

    #region Character
    public static string GetHeroClassSpriteSmall(int _classNo)
    {
        string spriteName = string.Empty;
        // Only class numbers 1 to 3 have a small class sprite; any other number yields an empty
        // name.
        switch (_classNo)
        {
            case 1:
                spriteName = "Player_Knight";
                break;
            case 2:
                spriteName = "Player_Ranger";
                break;
            case 3:
                spriteName = "Player_Cleric";
                break;
            default:
                break;
        }

        return spriteName;
    }

    public static string GetHeroClassSpriteLarge(int _tableID)
    {
        string spriteName = string.Empty;
        GameDataHero data = null;
        if (GameFramework.Instance._HeroTable.GetData((uint)_tableID, out data))
        {
            // The large portrait name is "L_" plus the hero row's prefab name. The result is empty
            // when the hero table has no row for the ID.
            spriteName = "L_" + data.Prefabs;
        }

        return spriteName;
    }

    public static string GetNpcClassString(TroopClassType kTroopClassType)
    {
        // The UI string ID is offset from the enum value: class type 1 maps to string 255, type 2
        // to 256, and so on.
        int stringId = 255 + (int)kTroopClassType - 1;
        string stringName = StringManager.GetUIString((eUIString)stringId);

        return stringName;
    }

    public static string GetDefaultItemSprite(PartsType partsType)
    {
        string spriteName = string.Empty;
        // Both weapon slots share one placeholder background. Part types not listed return an
        // empty name.
        switch (partsType)
        {
            case PartsType.Armor:
                spriteName = "hero_info_bg_1";
                break;
            case PartsType.Weapon_P:
            case PartsType.Weapon_S:
                spriteName = "hero_info_bg_2";
                break;
            case PartsType.Ring:
                spriteName = "hero_info_bg_6";
                break;
            case PartsType.Wing:
                spriteName = "hero_info_bg_7";
                break;
            case PartsType.Earring:
                spriteName = "hero_info_bg_4";
                break;
            case PartsType.Necklace:
                spriteName = "hero_info_bg_5";
                break;
            default:
                break;
        }
        return spriteName;
    }

    public static string GetGuildMemberGradeSprite(int _gradeNo)
    {
        string spriteName = string.Empty;
        // Only member grades 0 and 1 get an icon; all others return an empty name, so no icon is
        // set.
        switch (_gradeNo)
        {
            case 0:
                spriteName = "icon_guildmaster";
                break;
            case 1:
                spriteName = "icon_guildmaster2";
                break;
            default:
                break;
        }
        return spriteName;
    }

    public static string GetTroopClassSpriteLarge(TroopClassType classType)
    {
        // The sprite name uses the enum's numeric value, not its name, so renumbering
        // TroopClassType changes which sprite loads.
        return "l_Icon_" + (int)classType;
    }

    public static string GetTroopClassSpriteSmall(TroopClassType classType)
    {
        return "s_Icon_" + (int)classType;
    }

    /// <summary>
    /// Builds an NGUI color tag from three channels, each converted to two-digit hex. For example,
    /// grade 3 gives 50, 140 and 255 as 32, 8C and FF, so the tag is [328CFF]. Grades outside 1..5
    /// use the grade-1 color.
    /// </summary>
    public static string GetItemGradeColorForNGUILabel(int grade)
    {
        string hexString_R = string.Empty;
        string hexString_G = string.Empty;
        string hexString_B = string.Empty;

        switch (grade)
        {
            case 1:
                {
                    hexString_R = GetHexValue(200);
                    hexString_G = GetHexValue(200);
                    hexString_B = GetHexValue(200);
                    break;
                }
            case 2:
                {
                    hexString_R = GetHexValue(10);
                    hexString_G = GetHexValue(200);
                    hexString_B = GetHexValue(50);
                    break;
                }
            case 3:
                {
                    hexString_R = GetHexValue(50);
                    hexString_G = GetHexValue(140);
                    hexString_B = GetHexValue(255);
                    break;
                }
            case 4:
                {
                    hexString_R = GetHexValue(255);
                    hexString_G = GetHexValue(165);
                    hexString_B = GetHexValue(60);
                    break;
                }
            case 5:
                {
                    hexString_R = GetHexValue(220);
                    hexString_G = GetHexValue(65);
                    hexString_B = GetHexValue(20);
                    break;
                }
            default:
                {
                    hexString_R = GetHexValue(200);
                    hexString_G = GetHexValue(200);
                    hexString_B = GetHexValue(200);
                    break;
                }
        }

        return "[" + hexString_R + hexString_G + hexString_B + "]";
    }

    static string GetHexValue(int value)
    {
        // The X format gives uppercase hex with no padding, so 10 yields "A", which the next step
        // pads to "0A". Values of 256 or more would give three or more digits.
        string hexValue = string.Format("{00:X}", value);
        if (hexValue.Length < 2)
        {
            hexValue = "0" + hexValue;
        }
        return hexValue;
    }
    #endregion

    /// <summary>
    /// Convert.ToInt32(string) parses base-10 text. Any exception, such as bad format or overflow,
    /// yields -1, which cannot be told apart from parsing "-1". A null string converts to 0 without
    /// throwing.
    /// </summary>
    public static int GetIntValueFromHex(string str)
    {
        int result = -1;
        try
        {
            result = Convert.ToInt32(str);
        }
        catch (Exception)
        {
            result = -1;
        }
        return result;
    }

    /// <summary>
    /// Searches depth-first in hierarchy order. Each child's name is tested before its subtree, so
    /// the first match in that order wins, and the parent itself is never compared. A null parent
    /// returns null.
    /// </summary>
    public static Transform FindChildRecursive(Transform parent, string childName)
    {
        if (null == parent)
        {
            return null;
        }

        foreach (Transform child in parent)
        {
            if (child.name == childName)
            {
                return child;
            }
            Transform foundChild = FindChildRecursive(child, childName);
            if (null != foundChild)
            {
                return foundChild;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the path one segment at a time with Transform.Find, then returns the SelectType
    /// component on the node reached. The same error message is reported whether the node or the
    /// component is missing, and both cases return null.
    /// </summary>
    public static SelectType FindChildRecursiveType<SelectType>(Transform parent, string str_address) where SelectType : UnityEngine.Component
    {
        //분해하여 배열에 담는다.
        string[] temp_address = str_address.Split('/');

        Transform result = parent;

        for (int i = 0; i < temp_address.Length; ++i)
        {
            // An empty segment stops the walk early. A path "A//B" resolves only "A", and an empty
            // path returns the component on parent itself.
            if (string.IsNullOrEmpty(temp_address[i]))
                break;

            result = result.Find(temp_address[i]);

            if (null == result)
                break;
        }

        if (null == result)
        {
            s.err(s.LogType.Error, "UI Find Error   parent : " + parent.name + "    str_address : " + str_address);
            return null;
        }

        SelectType temp = result.GetComponent<SelectType>();

        if (null != temp)
        {
            return temp;
        }

        s.err(s.LogType.Error, "UI Find Error   parent : " + parent.name + "    str_address : " + str_address);
        return null;
    }

    public static void SetLabelText(UILabel labelObject, string strValue)
    {
        if (null != labelObject)
        {
            // The text goes through GetLineFeed first, so table strings holding a literal
            // backslash-n display as real line breaks.
            labelObject.text = GetLineFeed(strValue);
        }
        else
        {
            s.err(s.LogType.Error, "SetLabelText() labelObject == null    strValue : " + strValue);
        }
    }

    public static void SetUISprite(UISprite spriteObject, string strSpriteName)
    {
        if (null != spriteObject)
        {
            spriteObject.spriteName = strSpriteName;
        }
        else
        {
            s.err(s.LogType.Error, "SetUISprite() spriteObject == null    strSpriteName : " + strSpriteName);
        }
    }

    /// <summary> Guild 관계 Infomation 용 </summary>

    public static string GetGuildTitle(int data_rank, int contribution)
    {
        // data_rank is zero-based, so 1 is added to get the displayed rank, and a negative
        // data_rank returns an empty string. Ranks 1, 2 and 3 have their own titles, 4 to 10 share
        // title 4, 11 to 15 share title 5, and later ranks get title 6. For example, data_rank 9
        // gives rank 10 and title 4.
        string _textString = string.Empty;

        int iRank = data_rank + 1;
        if (1 > iRank)
        {
            return _textString;
        }

        // Zero or negative contribution gets title 6 whatever the rank, so this check comes before
        // the rank branches.
        if (contribution <= 0)
        {
            return StringManager.GetUIString(eUIString.UISTRING_GUILD_CONTRIBUTE_TITLE_6);
        }

        if (iRank == 1)
        {
            _textString = StringManager.GetUIString(eUIString.UISTRING_GUILD_CONTRIBUTE_TITLE_1);
        }
        else if (iRank == 2)
        {
            _textString = StringManager.GetUIString(eUIString.UISTRING_GUILD_CONTRIBUTE_TITLE_2);
        }
        else if (iRank == 3)
        {
            _textString = StringManager.GetUIString(eUIString.UISTRING_GUILD_CONTRIBUTE_TITLE_3);
        }
        else if (iRank <= 10)
        {
            _textString = StringManager.GetUIString(eUIString.UISTRING_GUILD_CONTRIBUTE_TITLE_4);
        }
        else if (iRank <= 15)
        {
            _textString = StringManager.GetUIString(eUIString.UISTRING_GUILD_CONTRIBUTE_TITLE_5);
        }
        else
        {
            _textString = StringManager.GetUIString(eUIString.UISTRING_GUILD_CONTRIBUTE_TITLE_6);
        }

        return _textString;
    }

    public static void NGUI_Button_Enable(Transform ButtonComponentTransform, bool enable, bool bLabelColor = false)
    {
        if (null != ButtonComponentTransform)
        {
            UIButton uiButton = ButtonComponentTransform.GetComponent<UIButton>();
            if (null != uiButton)
            {
                // Sets UIButton.isEnabled, and when bLabelColor is true also recolors every child
                // label. A missing transform or a missing UIButton is reported and nothing
                // changes.
                uiButton.isEnabled = enable;
                if (true == bLabelColor)
                {
                    SetEnableButtonUILabelColor(ButtonComponentTransform, enable);
                }
            }
            else
            {
                s.err(s.LogType.Error, "NGUI_Button_Enable() ButtonComponentTransform.GetComponent<UIButton>() == null    ButtonComponentTransform.name : " + ButtonComponentTransform.name);
            }
        }
        else
        {
            s.err(s.LogType.Error, "NGUI_Button_Enable() ButtonComponentTransform == null");
        }
    }

    public static void NGUI_Button_Enable(GameObject ButtonComponentGameObject, bool enable, bool bLabelColor = false)
    {
        if (null != ButtonComponentGameObject)
        {
            UIButton uiButton = ButtonComponentGameObject.GetComponent<UIButton>();
            if (null != uiButton)
            {
                // Same behavior as the Transform overload; label recoloring goes through this
                // object's transform.
                uiButton.isEnabled = enable;
                if (true == bLabelColor)
                {
                    SetEnableButtonUILabelColor(ButtonComponentGameObject.transform, enable);
                }
            }
            else
            {
                s.err(s.LogType.Error, "NGUI_Button_Enable() ButtonComponentGameObject.GetComponent<UIButton>() == null   ButtonComponentGameObject.name : " + ButtonComponentGameObject.name);
            }
        }
        else
        {
            s.err(s.LogType.Error, "NGUI_Button_Enable() ButtonComponentGameObject == null");
        }
    }

    public static void BtnEnableAndChildDisabledBtnEnable(Transform ButtonComponentTransform, bool enable, bool bLabelColor = true)
    {
        // Label recoloring is always requested here. The main button and its child
        // "Button_Disabed" are then set to opposite states, so only one of the two is interactive.
        NGUI_Button_Enable(ButtonComponentTransform, enable, true);
        if (null != ButtonComponentTransform)
        {
            UIButton disabledButton = FindChildRecursiveType<UIButton>(ButtonComponentTransform, "Button_Disabed");
            // Unity's bool conversion is false for a null or destroyed component.
            // FindChildRecursiveType reports a missing child, and this check then skips it.
            if (disabledButton)
            {
                disabledButton.isEnabled = !(enable);
            }
        }
    }

    public static void BtnEnableAndChildDisabledBtnEnable(GameObject ButtonComponentGameObject, bool enable)
    {
        NGUI_Button_Enable(ButtonComponentGameObject, enable, true);
        if (null != ButtonComponentGameObject)
        {
            UIButton disabledButton = FindChildRecursiveType<UIButton>(ButtonComponentGameObject.transform, "Button_Disabed");
            if (disabledButton)
            {
                disabledButton.isEnabled = !(enable);
            }
        }
    }

    public static void SetEnableButtonUILabelColor(Transform ButtonTransform, bool enable)
    {
        // Passing true includes inactive children, so labels hidden now still get the right color
        // when shown later.
        UILabel[] uiLabels = ButtonTransform.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < uiLabels.Length; i++)
        {
            if (true == enable)
            {
                uiLabels[i].color = Color.white;
            }
            else
            {
                uiLabels[i].color = Color.grey;
            }
        }
    }

    public static float GetGlobalValue(GlobalContentsDefine eGlobal)
    {
        GlobalData globalData = null;
        // A missing row returns 0. This overload does not test GameFramework.Instance for null,
        // unlike GetGlobalValueInt.
        if (false == GameFramework.Instance._GlobalTable.GetData(eGlobal, out globalData))
        {
            return 0.0f;
        }
        return globalData.Value;
    }

    public static int GetGlobalValueInt(GlobalContentsDefine eGlobal)
    {
        GlobalData globalData = null;
        // Also returns 0 when GameFramework.Instance is null, so it can be called before the
        // framework exists.
        if (GameFramework.Instance == null || false == GameFramework.Instance._GlobalTable.GetData(eGlobal, out globalData))
        {
            return 0;
        }
        return globalData.ValueInt;
    }

    public static DateTime ConvertDungeonScheduleTimeToDateTime(string dungeonTime)
    {
        DateTime time;
        try
        {
            // dungeonTime is a decimal number whose digits run from year down to minute, in the
            // form YYYYMMDDhhmm. Dividing by powers of ten and taking % 100 pulls out the
            // two-digit fields, with seconds fixed at 0.
            var temp = System.Convert.ToInt64(dungeonTime);

            var y = (int)(temp / 100000000);
            var M = (int)(temp / 1000000 % 100);
            var d = (int)(temp / 10000 % 100);
            var h = (int)(temp / 100 % 100);
            var m = (int)(temp % 100);
            time = new DateTime((int)y, (int)M, (int)d, (int)h, (int)m, 0);
        }
        catch (Exception)
        {
            // Non-numeric text, overflow, or an invalid field such as month 13 (which makes the
            // DateTime constructor throw) all end here and return DateTime.MinValue.
            time = DateTime.MinValue;
        }

        return time;
    }

    public static string GetGuildRankGrade(int _rank)
    {
        string spriteName = "guild_grade_";

        int grade = 0;
        // Rank 0 or below, which means unranked, goes straight to the lowest grade sprite, 7.
        if (_rank <= 0)
        {
            return spriteName + "7";
        }

        RankData rankData = null;
        // Rank table row 6 supplies seven min/max bands checked in order, and the first band
        // containing _rank sets the grade to its position + 1. Both arrays need at least seven
        // entries.
        if (GameFramework.Instance._RankTable.GetData(6u, out rankData))
        {
            for (int i = 0; i < 7; i++)
            {
                if (_rank <= rankData.maxValues[i] && _rank >= rankData.minValues[i])
                {
                    grade = i + 1;
                    break;
                }
            }
        }
        else
        {
            // Built-in bands used when the table row is missing. For example, rank 75 falls in
            // 51..100, index 2, so it returns "guild_grade_3". A rank above every band falls
            // through to grade 7.
            int[] rankMin = new int[] { 1, 11, 51, 101, 301, 501, 1001 };
            int[] rankMax = new int[] { 10, 50, 100, 300, 500, 1000, 100000 };
            for (int i = 0; i < 7; i++)
            {
                if (_rank <= rankMax[i] && _rank >= rankMin[i])
                {
                    grade = i + 1;
                    break;
                }
            }
        }

        if (grade <= 0)
        {
            grade = 7;
        }

        spriteName += grade.ToString();
        return spriteName;
    }

    #region 속성.

    /// <summary>
    /// Properties 1, 2 and 3 form a cycle: property1 beats property2 when it equals property2 % 3 +
    /// 1. So 2 beats 1, 3 beats 2 and 1 beats 3. Any typed property beats None, and None never
    /// wins. A value of 4 is treated as 4 % 3 + 1 = 2 beating it.
    /// </summary>
    private static bool IsSuperiorProperty(PropertyType property1, PropertyType property2)
    {
        if (property1 == PropertyType.None && property2 == PropertyType.None)
            return false;

        if (property1 == PropertyType.None)
            return false;

        if (property2 == PropertyType.None)
            return true;

        return property1 == (PropertyType)((int)property2 % 3 + 1);
    }

    public static PropertyType GetSuperiorProperty(PropertyType property)
    {
        // Random.Range with int bounds excludes the upper bound, so None yields 1, 2 or 3 at
        // random.
        if (property == PropertyType.None)
            return (PropertyType)(UnityEngine.Random.Range(1, 4));

        // Returns the property the cycle in IsSuperiorProperty puts above the given one: 1 gives
        // 2, 2 gives 3, 3 gives 1.
        return (PropertyType)((int)property % 3 + 1);
    }

    public static PropertyRelation GetPropertyRelation(PropertyType attackerProperty, PropertyType defenderProperty)
    {
        PropertyRelation result;

        // Attacker superiority is checked first, then defender superiority. When neither holds,
        // for example the same property twice or None against None, the relation is Equivalent.
        if (GameUtil.IsSuperiorProperty(attackerProperty, defenderProperty))
        {
            result = PropertyRelation.Superior;
        }
        else if (GameUtil.IsSuperiorProperty(defenderProperty, attackerProperty))
        {
            result = PropertyRelation.Inferior;
        }
        else
        {
            result = PropertyRelation.Equivalent;
        }

        return result;
    }
    #endregion

    public static int GetDefaultItemID(ClassType classType, PartsType partsType)
    {
        // Each class uses its own slots: melee has primary weapon, shield and armor; ranged uses
        // Weapon_S for its weapon; magic uses Weapon_P. Any other pair leaves GLOBAL_None and
        // returns 0.
        GlobalContentsDefine itemGlobalData = GlobalContentsDefine.GLOBAL_None;

        if (classType == ClassType.Melee)
        {
            if (partsType == PartsType.Weapon_P)
            {
                itemGlobalData = GlobalContentsDefine.GLOBAL_Default_Weapon_Knight;
            }
            else if (partsType == PartsType.Weapon_S)
            {
                itemGlobalData = GlobalContentsDefine.GLOBAL_Default_Shield_Knight;
            }
            else if (partsType == PartsType.Armor)
            {
                itemGlobalData = GlobalContentsDefine.GLOBAL_Default_Armor_Knight;
            }
        }
        else if (classType == ClassType.Range)
        {
            if (partsType == PartsType.Weapon_S)
            {
                itemGlobalData = GlobalContentsDefine.GLOBAL_Default_Weapon_Ranger;
            }
            else if (partsType == PartsType.Armor)
            {
                itemGlobalData = GlobalContentsDefine.GLOBAL_Default_Armor_Ranger;
            }
        }
        else if (classType == ClassType.Magic)
        {
            if (partsType == PartsType.Weapon_P)
            {
                itemGlobalData = GlobalContentsDefine.GLOBAL_Default_Weapon_Mage;
            }
            else if (partsType == PartsType.Armor)
            {
                itemGlobalData = GlobalContentsDefine.GLOBAL_Default_Armor_Mage;
            }
        }

        if (itemGlobalData != GlobalContentsDefine.GLOBAL_None)
        {
            GlobalData globalData;
            // A configured slot whose global row is missing also returns 0, the same as an
            // unsupported slot.
            if (GameFramework.Instance._GlobalTable.GetData(itemGlobalData, out globalData) == false)
                return 0;

            return globalData.ValueInt;
        }

        return 0;
    }

    public static Dictionary<int, int> GetEnchantStoneCountMap()
    {
        Dictionary<int, int> map = new Dictionary<int, int>();

        // Seeds a zero count for the stone item IDs of properties 0 to 3. These are the first four
        // of GetEnchantItemTableID's five keys, so the dark stone is not counted.
        for (int propertyType = 0; propertyType < 4; ++propertyType) // 방어적으로 Loop로 전환!!
        {
            map.Add(GetEnchantItemTableID((PropertyType)propertyType), 0);
        }

        // Only items whose TableID is one of the seeded stone IDs are summed; all other parts are
        // ignored.
        foreach (ItemKey item in GameFramework.Instance.supplyPartsList)
        {
            if (map.ContainsKey(item.TableID))
            {
                map[item.TableID] += item.count;
            }
        }

        return map;
    }

    /// <summary>
    /// Returns the stones needed for the next enchant step: stonecount is indexed by the current
    /// enchant, so enchant 2 reads stonecount[2]. Null input, a capped enchant or a missing grade
    /// row returns 0.
    /// </summary>
    public static int CalculateRequireEnchantItemCount(CharKey charKey)
    {
        if (charKey == null)
            return 0;

        if (IsMaxEnchant(charKey))
            return 0;

        NPCEnchantData enchantData = null;
        if (false == GameFramework.Instance._NPCEnchantTabel.GetData(charKey.grade, out enchantData))
        {
            return 0;
        }

        return Convert.ToInt32(enchantData.stonecount[charKey.enchant]);
    }

    public static int GetEnchantItemTableID(PropertyType propertyType)
    {
        // The array position must match the PropertyType numeric value, from 0 to 4. Any other
        // value throws IndexOutOfRangeException on the lookup below.
        GlobalContentsDefine[] defineArray = new GlobalContentsDefine[]
        {
            GlobalContentsDefine.GLOBAL_NpcEnchant_ItemTableID_None,
            GlobalContentsDefine.GLOBAL_NpcEnchant_ItemTableID_Fire,
            GlobalContentsDefine.GLOBAL_NpcEnchant_ItemTableID_Water,
            GlobalContentsDefine.GLOBAL_NpcEnchant_ItemTableID_Wind,
            GlobalContentsDefine.GLOBAL_NpcEnchant_ItemTableID_Dark
        };

        GlobalData globalData;
        if (GameFramework.Instance._GlobalTable.GetData(defineArray[(int)propertyType], out globalData) == false)
            return 0;

        return Convert.ToInt32(globalData.ValueInt);
    }

    public static string ReplaseWildCard(string originString)
    {
        if (false == string.IsNullOrEmpty(originString))
        {
            // Each {UN} token becomes the stored user nickname. Null or empty input is returned
            // unchanged.
            originString = originString.ToString().Replace("{UN}", RecvGlobalValue.g_strUserNickName);
        }
        return originString;
    }

    public static string ReplaseWildCard_NpcNameAndCount(string originString, string strNpcName, int npcCount)
    {
        if (false == string.IsNullOrEmpty(originString))
        {
            // Replaces every {NN} with the NPC name and every {NC} with the count as plain digits.
            originString = originString.ToString().Replace("{NN}", strNpcName);
            originString = originString.ToString().Replace("{NC}", npcCount.ToString());
        }
        return originString;
    }

    public static string GetLineFeed(string originString)
    {
        string returnString = originString;

        if (false == string.IsNullOrEmpty(returnString))
        {
            // Order matters: the two-character sequence backslash-n becomes a newline first, then
            // leftover backslashes are removed. Reversing the steps would leave a bare "n" in the
            // text.
            returnString = returnString.ToString().Replace("\\n", "\n");//<!줄바꿈
            returnString = returnString.ToString().Replace("\\", string.Empty);//<!\제거
        }

        return returnString;
    }

    /// <summary> 하이랭커(5성이상) Emblem 표기 </summary>
    #region Crown

    /// <summary> MultiSprite (string name) </summary>
    public static void SetPortraitLargeSprite(List<UISprite> listSprite, string spriteName)
    {
        // Hides every sprite, then shows only the first one whose atlas contains "L_" +
        // spriteName. Once a match is found, the rest stay hidden even if their atlases also have
        // the sprite.
        UISpriteData isFindSprite = null;

        for (int i = 0; i < listSprite.Count; i++)
        {
            listSprite[i].gameObject.SetActive(false);
            if (null == isFindSprite)
            {
                isFindSprite = listSprite[i].atlas.GetSprite("L_" + spriteName);
                if (null != isFindSprite)
                {
                    listSprite[i].gameObject.SetActive(true);
                    SetUISprite(listSprite[i], isFindSprite.name);
                }
            }
        }
    }

    /// <summary> arryObject type List, array 가 와도 자동 처리 됨! </summary>
    public static GameObject SetMultiPortraitSprite<T>(object arryObject, string spriteName, string nameStartWith = "", string nameEndWith = "") where T : UnityEngine.Component
    {
        // Arrays and List<T> both implement IList<T>, so either can be passed. Any other object
        // gives null and nothing changes.
        IList<T> ObjectArray = arryObject as IList<T>;

        GameObject foundObj = null;

        if (ObjectArray != null)
        {
            for (int i = 0; i < ObjectArray.Count; i++)
            {
                T objectInArray = ObjectArray[i];

                if (objectInArray == null)
                    continue;

                // Unlike SetPortraitLargeSprite, every element whose atlas has the sprite is
                // shown, and the returned object is the last one matched. Elements without a
                // UISprite stay hidden.
                objectInArray.gameObject.SetActive(false);

                UISprite sprite = objectInArray.GetComponent<UISprite>();
                if (sprite != null)
                {
                    UISpriteData isFindSprite = sprite.atlas.GetSprite(nameStartWith + spriteName + nameEndWith);
                    if (isFindSprite != null)
                    {
                        objectInArray.gameObject.SetActive(true);
                        SetUISprite(sprite, isFindSprite.name);
                        foundObj = objectInArray.gameObject;
                    }
                }
            }
        }

        return foundObj;
    }

    public static GameObject SetMultiPortraitLargeSprite<T>(object arryObject, string spriteName) where T : UnityEngine.Component
    {
        // Uses the "L_" prefix with no suffix, the same large-portrait naming as
        // SetPortraitLargeSprite.
        return SetMultiPortraitSprite<T>(arryObject, spriteName, "L_", string.Empty);
    }

    public static void GetPartyInfoHighGradeSpriteName(UISprite sprite, int grade)
    {
        string spriteName = string.Empty;
        // Only grades 5 to 8 have an emblem. Any other grade disables the sprite instead of
        // clearing its name.
        if (grade == 5)
            spriteName = "emblem_5star";
        else if (grade == 6)
            spriteName = "emblem_6star";
        else if (grade == 7)
            spriteName = "emblem_7star";
        else if (grade == 8)
            spriteName = "emblem_8star";

        if (spriteName.Length > 0)
        {
            sprite.enabled = true;
            sprite.spriteName = spriteName;
        }
        else
        {
            sprite.enabled = false;
        }
    }
    #endregion

    public static string GetNPCTypeSpriteName(int _typeMark)
    {
        string spriteName = string.Empty;
        // Type marks 1 to 5 each have a decoration sprite; other marks return an empty name.
        switch (_typeMark)
        {
            case 1:
                spriteName = "deco_army";
                break;
            case 2:
                spriteName = "deco_mainarmy";
                break;
            case 3:
                spriteName = "deco_special";
                break;
            case 4:
                spriteName = "deco_guardian";
                break;
            case 5:
                spriteName = "deco_sauce";
                break;
            default:
                spriteName = string.Empty;
                break;
        }
        return spriteName;
    }

    public static int FindTableIDByName(TableType tableType, string name)
    {
        int tableID = 0;

        return tableID;
    }

    public static string GetDiscountIcon(int _per)
    {
        string spriteName = string.Empty;
        // Discounts of 10, 20 and 30 share one icon, and any other percent gets no icon.
        switch (_per)
        {
            case 10:
                spriteName = "icon_shopdiscount01";
                break;
            case 20:
                spriteName = "icon_shopdiscount01";
                break;
            case 30:
                spriteName = "icon_shopdiscount01";
                break;
            default:
                spriteName = string.Empty;
                break;
        }
        return spriteName;
    }

    public static int GetDiscountPrice(int origin_Price, int discount_Value)
    {
        if (0 < discount_Value)
        {
            // The discount amount is truncated toward zero before subtracting, so the remainder
            // rounds up. For example, 999 at 15 gives (int)149.85 = 149, and the price is 850. A
            // discount of 0 or less returns the original price.
            var discountedPrice = (int)((double)origin_Price * discount_Value / 100d);
            return origin_Price - discountedPrice;
        }
        return origin_Price;
    }

    public static string GetIsBossFrameSpriteName(bool isBoss)
    {
        // Bosses get frame 1 and every other portrait gets frame 2.
        return isBoss ? "Character_Portrait_frame1" : "Character_Portrait_frame2";
    }

    public static GameObject LoadVfx(string fileName, bool bForceNoUseBundle = false)
    {
        GameObject go = null;
        // Loads from the Resources folder under Prefeb/Effect when bundles are off or
        // bForceNoUseBundle is true; otherwise it loads from the "Effect" bundle. Either path can
        // return null, which callers check.
        if (false == GlobalVersionDefine.g_bIsUseBundle || true == bForceNoUseBundle)
        {
            string filePath = "Prefeb/Effect/" + fileName;
            go = ResourceManager.Load<GameObject>(filePath, false);
        }
        else
        {
            go = ResourceManager.LoadFromBundle<GameObject>("Effect", fileName, false);
        }
        return go;
    }

    public static GameObject PlayVfx(string fxName, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject go = LoadVfx(fxName);
        if (go == null)
        {
            return null;
        }
        // Spawns the effect at the given world pose first. The Transform.parent setter then keeps
        // that world pose while reparenting.
        GameObject fxInstance = Instantiate(go, position, rotation) as GameObject;
        if (null == fxInstance)
        {
            return null;
        }
        fxInstance.transform.parent = parent;
        if (parent != null)
        {
            // The layer is copied only when a parent is given, so the effect shares the layer of
            // the object it is attached to.
            NGUITools.SetLayer(fxInstance.gameObject, parent.gameObject.layer);
        }
        return fxInstance;
    }

    public static GameObject AttachWing(Transform entityTransform, int wingID)
    {
        // The wing needs the "Bip01 Spine2" bone somewhere under the entity. Without it, nothing
        // loads and null is returned.
        Transform wingBone = FindChildRecursive(entityTransform, "Bip01 Spine2");
        if (null == wingBone)
        {
            return null;
        }

        string wingName = "FX_Hero_Back_Wing";
        {
            AccessoryData acessoryData;
            // The accessory row's prefab name replaces the default wing effect. If wingID has no
            // row, the default FX_Hero_Back_Wing is loaded.
            if (GameFramework.Instance._AccessoryTable.GetData((uint)wingID, out acessoryData))
            {
                wingName = acessoryData.PrefabsName;
            }
        }

        GameObject go = LoadVfx(wingName);
        if (go == null)
        {
            return null;
        }
        GameObject wingObject = Instantiate(go) as GameObject;
        if (null == wingObject)
        {
            return null;
        }

        // Parenting comes before the local offsets so that the position and angles below are
        // relative to the spine bone.
        wingObject.transform.parent = wingBone;

        wingObject.transform.localPosition = new Vector3(-0.45f, -0.09f, 0.0f);
        wingObject.transform.localEulerAngles = new Vector3(-90f, 90f, 0f);

        // The whole wing hierarchy takes the entity's layer so it renders with the entity.
        GlobalUtils.SetLayer(wingObject, entityTransform.gameObject.layer);
        return wingObject;
    }

    public static GameObject AttachHighGradeFX(Entity entity, bool resizeFX = true)
    {
        return null;
    }

    public static bool DetachHighGradeFX(Entity entity)
    {
        // Finds the first object named like a Unity clone of FX_High_Class_Star. Destroy takes
        // effect later in the frame, and only that first match is removed.
        Transform highGradeFX = FindChildRecursive(entity.transform, "FX_High_Class_Star(Clone)");
        if (null == highGradeFX)
        {
            return false;
        }

        Destroy(highGradeFX.gameObject);
        return true;
    }

    /// <summary> 스트링안 숫자 천마리 킬로 </summary>
    public static string NumberInStringChangeKilo(string originString)
    {
        // Reformats each run of digits with N0 grouping. For example, "Gold 12345" becomes "Gold
        // 12,345", with the separator depending on the culture. Every digit run must fit in an
        // int, or Convert.ToInt32 throws.
        string returnString = originString;

        // \d+ : 숫자가 1 ~ 여러개... // "\d";
        string pattern = @"\d+";
        Regex rgx = new Regex(pattern);
        MatchCollection matches = rgx.Matches(returnString);

        if (matches.Count > 0)
        {
            for (int i = 0; i < matches.Count; i++)
            {
                string value = matches[i].Value;
                int valueInt = Convert.ToInt32(value);

                // Replace changes every occurrence of the digit text, so equal numbers that appear
                // more than once are all formatted in one pass.
                returnString = returnString.Replace(value, valueInt.ToString("N0"));
            }
        }

        return returnString;
    }

    /// <summary> 스트링안 숫자만 가져오기 </summary>
    public static string GetOnlyNumberInString(string originString, int matchIndex = 0)
    {
        // Returns the matchIndex-th run of digits, counting from 0. For example, "Lv 12 / 30" with
        // matchIndex 1 gives "30". An index beyond the match count, or a string with no digits,
        // returns an empty string.
        string returnString = originString;

        // \d+ : 숫자가 1 ~ 여러개... // "\d";
        string pattern = @"\d+";
        Regex rgx = new Regex(pattern);
        MatchCollection matches = rgx.Matches(returnString);

        if (matches.Count > 0)
        {
            for (int i = 0; i < matches.Count; i++)
            {
                string value = matches[i].Value;
                if (i == matchIndex)
                {
                    return value;
                }
            }
        }

        return string.Empty;
    }

    /// <summary> 스테이지속성 rewardTable에서 얻기 </summary>
    public static PropertyType GetStageProperty(int stageNo)
    {
        RewardData rewardData = null;
        // The stage number is used directly as the RewardTable key. Stages without a row have no
        // property.
        if (GameFramework.Instance._RewardTable.GetData((uint)stageNo, out rewardData))
        {
            return rewardData.stageProperty;
        }

        return PropertyType.None;
    }

    /// <summary> UISprite 비율 얻기 (_table(xls) 값이 어쨋든 가장 가까운 사진 비율 얻음) </summary>
    public static float GetSpriteAspectValue(UISprite _sprite)
    {
        float tempVal = 0;
        // The atlas sprite's pixel size is preferred so the table's widget size does not distort
        // the ratio. The widget's own width and height are used only when the atlas has no such
        // sprite.
        UISpriteData getSprite = _sprite.GetAtlasSprite();
        if (null != getSprite)
        {
            tempVal = (float)getSprite.width / (float)getSprite.height;
        }
        else // 가져온 값이 없을 시
        {
            tempVal = (float)_sprite.width / (float)_sprite.height;
        }

        return tempVal;
    }

    /// <summary> 스테이지 난이도 </summary>
    public static string GetStageDifficultyColor(DungeonDifficulty _Difficulty)
    {
        // Normal and any unlisted difficulty use the white tag. The harder levels get
        // progressively stronger red tags.
        string colorTxt = "[ffffff]";

        switch (_Difficulty)
        {
            case DungeonDifficulty.Normal:
                colorTxt = "[ffffff]";
                break;
            case DungeonDifficulty.Hard:
                colorTxt = "[FF9696]";
                break;
            case DungeonDifficulty.VeryHard:
                colorTxt = "[FF6464]";
                break;
            case DungeonDifficulty.VeryVeryHard:
                colorTxt = "[FF3232]";
                break;
            default:
                break;
        }

        return colorTxt;
    }

    /// <summary> Accessory ItemStatValue </summary>
    public static int GetAccessoryItemStatsValue(AccessoryData data, int stateIndex)
    {
        float statValue = data.statvalue[stateIndex];

        // Percent stats are stored as fractions and shown as whole percents: 0.15 becomes 15, and
        // Convert.ToInt32 rounds the result.
        if (true == data.IsPercentStateType(stateIndex))
        {
            statValue *= 100.0f;
        }

        return Convert.ToInt32(statValue);
    }

    public static int GetGlobalMaxNpcInvenCount()
    {
        // The result is default slots plus maximum extra slots. With both rows missing, it is 32 +
        // 108 = 140.
        float defaultInvenCount = 32f;
        float maxInvenCount = 108f;

        GlobalData globalData = null;

        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Npc_Default, out globalData))
        {
            defaultInvenCount = globalData.Value;
        }

        globalData = null;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Npc_Max, out globalData))
        {
            maxInvenCount = globalData.Value;
        }

        int maxNpcInvenCount = Convert.ToInt32(defaultInvenCount + maxInvenCount);
        return maxNpcInvenCount;
    }

    /// <summary> 던전 > 진화 던전 횟수 </summary>
    public static int GetEvolutionDungeonLifeTicketCount()
    {
        // A missing row gives 1 daily clear; the stored float is truncated by the cast.
        int count = 1;
        GlobalData globalData = null;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_EvolutionDungeon_Daily_LifeClearCount, out globalData))
        {
            count = (int)globalData.Value;
        }


        return count;
    }

    /// <summary> 던전 > 진화 던전 가넷 소모 갯수 </summary>
    public static int GetEvolutionDungeonGarnetCostCount()
    {
        // A missing row gives a cost of 1, and the cast truncates the stored value.
        int count = 1;
        GlobalData globalData = null;
        if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_EvolutionDungeon_GarnetCost, out globalData))
        {
            count = (int)globalData.Value;
        }


        return count;
    }

    public static CharSortOption GetCharSortOption(PopupListValue1 popupValue1, PopupListValue2 popupValue2)
    {
        var nextOption = CharSortOption.None;

        // Only Asc selects the ascending variants; every other first value maps to the descending
        // set. An unlisted sort field gives None in both cases.
        if (popupValue1 == PopupListValue1.Asc)
        {
            switch (popupValue2)
            {
                case PopupListValue2.Default:
                    nextOption = CharSortOption.Default_Asc;
                    break;
                case PopupListValue2.AttackPhysical:
                    nextOption = CharSortOption.AttackPysical_Asc;
                    break;
                case PopupListValue2.DefensePhysical:
                    nextOption = CharSortOption.DefensePysical_Asc;
                    break;
                case PopupListValue2.AttackMagical:
                    nextOption = CharSortOption.AttackMagical_Asc;
                    break;
                case PopupListValue2.DefenseMagical:
                    nextOption = CharSortOption.DefenseMagical_Asc;
                    break;
                case PopupListValue2.Hp:
                    nextOption = CharSortOption.Hp_Asc;
                    break;
                case PopupListValue2.Grade:
                    nextOption = CharSortOption.Grade_Asc;
                    break;
                case PopupListValue2.Level:
                    nextOption = CharSortOption.Level_Asc;
                    break;
                case PopupListValue2.Enchant:
                    nextOption = CharSortOption.Enchant_Asc;
                    break;
                case PopupListValue2.Skill:
                    nextOption = CharSortOption.Skill_Asc;
                    break;
                case PopupListValue2.Property:
                    nextOption = CharSortOption.Property_Asc;
                    break;
                case PopupListValue2.Unique:
                    nextOption = CharSortOption.Unique_Asc;
                    break;
                default:
                    nextOption = CharSortOption.None;
                    break;
            }
        }
        else
        {
            switch (popupValue2)
            {
                case PopupListValue2.Default:
                    nextOption = CharSortOption.Default_Desc;
                    break;
                case PopupListValue2.AttackPhysical:
                    nextOption = CharSortOption.AttackPysical_Desc;
                    break;
                case PopupListValue2.DefensePhysical:
                    nextOption = CharSortOption.DefensePysical_Desc;
                    break;
                case PopupListValue2.AttackMagical:
                    nextOption = CharSortOption.AttackMagical_Desc;
                    break;
                case PopupListValue2.DefenseMagical:
                    nextOption = CharSortOption.DefenseMagical_Desc;
                    break;
                case PopupListValue2.Hp:
                    nextOption = CharSortOption.Hp_Desc;
                    break;
                case PopupListValue2.Grade:
                    nextOption = CharSortOption.Grade_Desc;
                    break;
                case PopupListValue2.Level:
                    nextOption = CharSortOption.Level_Desc;
                    break;
                case PopupListValue2.Enchant:
                    nextOption = CharSortOption.Enchant_Desc;
                    break;
                case PopupListValue2.Skill:
                    nextOption = CharSortOption.Skill_Desc;
                    break;
                case PopupListValue2.Property:
                    nextOption = CharSortOption.Property_Desc;
                    break;
                case PopupListValue2.Unique:
                    nextOption = CharSortOption.Unique_Desc;
                    break;
                default:
                    nextOption = CharSortOption.None;
                    break;
            }
        }

        return nextOption;
    }

    /// <summary> 스킬인덱스가 Hero 일 때 판별 </summary>
    public static bool IsHeroSkill(int skillID)
    {
        // The owner type is the skill ID's digits above the lowest eight. For example, 500123403 /
        // 100000000 = 5, which is Hero.
        int ownerType = skillID / SKILL_ID_MASK;
        return ownerType == (int)WHOSE_SKILL.Hero;
    }

    /// <summary> 스킬인덱스가 MobAndNPC 일 때 판별 </summary>
    public static bool IsNpcMobSkill(int skillID)
    {
        // Same test for owner digit 6; IDs with any other prefix are neither hero nor NPC/mob
        // skills.
        int ownerType = skillID / SKILL_ID_MASK;
        return ownerType == (int)WHOSE_SKILL.NpcAndMob;
    }

    public static void setEffectIcon(Dictionary<int, Entity.EffectContainer>[] effectContainerMap, ref Transform refSkillGrid, ref UISprite refSkillSpriteSource)
    {
        // Clears the grid, then clones refSkillSpriteSource once per effect container across all
        // maps, and repositions the grid after all icons exist. Containers whose icon is missing
        // from the source atlas, or whose showEffectIcon is false, are skipped. The same skill
        // present in two maps yields two icons.
        GlobalUtils.DeleteAllChild(refSkillGrid);

        int mapCount = effectContainerMap.Length;

        for (int i = 0; i < mapCount; ++i)
        {
            foreach (var pair in effectContainerMap[i])
            {
                var effectContainer = pair.Value;
                var iconName = effectContainer.skill.skillIcon;

                if (refSkillSpriteSource.atlas.GetSprite(iconName) == null)
                    continue;

                if (!effectContainer.showEffectIcon)
                    continue;

                // Instantiating a component clones its whole GameObject and returns the component
                // on the clone. The clone is then reset to an identity local transform under the
                // grid.
                UISprite spriteInstance = Instantiate(refSkillSpriteSource) as UISprite;
                spriteInstance.transform.parent = refSkillGrid;
                spriteInstance.transform.localPosition = Vector3.zero;
                spriteInstance.transform.localRotation = Quaternion.identity;
                spriteInstance.transform.localScale = Vector3.one;
                spriteInstance.spriteName = effectContainer.skill.skillIcon;
                spriteInstance.gameObject.SetActive(true);
            }
        }

        // The grid object must carry a UIGrid, since the result of GetComponent is used without a
        // check.
        refSkillGrid.GetComponent<UIGrid>().Reposition();
    }

 
    /// <summary> 스테이지가 한번도 진행된 적 없을때 체크 </summary>
    public static bool IsThisDungeonFirstTime(int stageNo)
    {
        // A stage counts as never played when the server dungeon list has no entry for its number.
        return !RecvGlobalValue.g_listRecvDungeons.ContainsKey(stageNo);
    }

    /// <summary> 별획득 1개 이상 </summary>
    public static int GetStageStarCount(int iStageNo = 0)
    {
        int iStarCount = 0;

        // A positive stage number returns that stage's stars, or 0 if it has no record. Zero or
        // negative sums the stars of every recorded stage.
        if (iStageNo > 0) // stage > 리턴값!
        {
            if (RecvGlobalValue.g_listRecvDungeons.ContainsKey(iStageNo))
            {
                iStarCount = RecvGlobalValue.g_listRecvDungeons[iStageNo].iStarCount;
            }
        }
        else // 전체 스테이지 검색 > 리턴값!
        {
            foreach (KeyValuePair<long, RecvDungeonData> enumValue in RecvGlobalValue.g_listRecvDungeons)
            {
                iStarCount += enumValue.Value.iStarCount;
            }
        }

        return iStarCount;
    }

    

    /// <summary> iLevel을 전달하면 Level 문자열 String 반환 </summary>
    public static string GetLevelString(int _iLevel, bool bIsShowQuestion = false)
    {
        string toString = string.Empty;
        // The UI string is a format with a {0} slot for the level text.
        string sLevel = StringManager.GetUIString(eUIString.UISTRING_LEVEL_TEXT);

        //if true: 최대 레벨에 따른 물음표 숨김, false: 물음표 숨김 없이 _iLevel숫자 표시
        if (bIsShowQuestion)
        {
            int maxLevel = (int)(GetGlobalValue(GlobalContentsDefine.GLOBAL_Hero_MaxLevel));

            // When masking is on and the level exceeds the hero cap, each digit is replaced by
            // "?": level 105 shows "???". With the cap row missing the cap is 0, so every positive
            // level is masked.
            if (maxLevel < _iLevel)
            {
                string qustionStr = string.Empty;
                for (int i = 0; i < _iLevel.ToString().Length; ++i)
                {
                    qustionStr += "?";
                }
                toString = string.Format(sLevel, qustionStr);
            }
            else
            {
                toString = string.Format(sLevel, _iLevel.ToString());
            }
        }
        else
        {
            toString = string.Format(sLevel, _iLevel.ToString());
        }

        return toString;
    }

    public static int GetStageMissionRewardTableID(int stageNum)
    {
        // The reward ID is 100000 + difficulty * 100 + category. For example, difficulty 2 and
        // category 7 give 100207. A missing stage row leaves 100000.
        int tableID = 100000; // RewardTable 100000번대 = StageMissionReward!

        StageData stageData;
        if (GameFramework.Instance._StageTable.GetData((uint)stageNum, out stageData))
        {
            tableID += stageData.iStageDifficulty * 100 + stageData.Category;
        }

        return tableID;
    }


    public static int GetEquipTroopsTotalScore()
    {
        int returnValue = 0;

        //<!원CharKey 데이터를 가지고 버프 정보 계산하여 더해준 NpcData정보를 만들어준 사실을 망각하고 CharKey 원본 데이터만 가지고 계산하여 문제 발생
        foreach (CharKey charKey in GameFramework.Instance.supplyCharList)
        {
            // Passing -1 selects the currently active party group, so only NPCs equipped there add
            // to the score.
            if (!IsPartyEquipGroup(charKey.genericID, -1))
                continue;

            // NPCs whose ability-added data cannot be built are skipped rather than counted as 0.
            NPCData addedNpcDataByInvenNpcAbility = NPCUtil.GetNpcDataOnAbilityAdd(charKey.TableID, charKey.iLevel, charKey.enchant, charKey.iLevelExpandCount, false, null, true);
            if (addedNpcDataByInvenNpcAbility == null)
                continue;

            returnValue += NPCUtil.GetTroopRankScoreInAbilityAddedNpcData(addedNpcDataByInvenNpcAbility);
        }
        return returnValue;
    }

    public static int GetHeroBattlePoint(bool isTotal = true)
    {
        ClassType classType = ClassType.None;
        float attackPhysic = 0;
        float attackMagic = 0;
        float armorPhysic = 0;
        float armorMagic = 0;
        float hp = 0;
        float mp = 0;
        float attackSpeed = 0;

        float PhysicPer_Weapon = 0;

        float ArmorClassPhysicPer_Armor = 0;

        float MagicPer_Weapon = 0;

        float ArmorClassMagicPer_Armor = 0;

        float hpPer = 0;
        float hpBonus = 0;
        float mpPer = 0;
        float mpBonus = 0;
        float attackSpeedPer = 0;

        // 용사
        GameDataHero heroData;
        // The player's hero row supplies the class and base stats. Without it the battle point is
        // 0.
        if (!GameFramework.Instance._HeroTable.GetData((uint)GameFramework.Instance.PlayerKey.TableID, out heroData))
        {
            return 0;
        }

        classType = GameFramework.GetClassType((int)(heroData.ID));
        attackPhysic = heroData.AttackPointPhysical;
        attackMagic = heroData.AttackPointMagical;
        armorMagic = heroData.ArmorClassMagical;
        armorPhysic = heroData.ArmorClassPhysical;
        hp = heroData.MaxHP;
        mp = heroData.MaxMP;

        // 장비 아이템 아이템
        if (isTotal)
        {
            // With isTotal false, equipment is ignored and only base hero stats are scored.
            for (int i = 0; i < GameFramework.Instance.EquipParts.Count; ++i)
            {
                ItemKey itemKey = GameFramework.Instance.EquipParts[i];
                TableType tableType = GameFramework.Instance.GetTableType((uint)itemKey.TableID);
                switch (tableType)
                {
                    case TableType._Weapon:
                        WeaponData weaponData;
                        if (GameFramework.Instance._WeaponTable.GetData((uint)itemKey.TableID, out weaponData))
                        {
                            attackPhysic += weaponData.AttackPointPhysical;
                            attackMagic += weaponData.AttackPointMagical;
                        }
                        break;
                    case TableType._Armor:
                        ArmorData armorData;
                        if (GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData))
                        {
                            armorPhysic += armorData.ArmorClassPhysical;
                            armorMagic += armorData.ArmorClassMagical;
                        }
                        break;
                    case TableType._Accesory:
                        AccessoryData accessoryData;
                        if (GameFramework.Instance._AccessoryTable.GetData((uint)itemKey.TableID, out accessoryData))
                        {
                            // An accessory first adds its armor class to physical armor. Each stat
                            // slot then feeds the flat and percent accumulators through
                            // GetAccessoryDataState.
                            armorPhysic += accessoryData.ArmorClass;
                            for (int j = 0; j < accessoryData.statType.Length; j++)
                            {
                                accessoryData.GetAccessoryDataState(j,
                                    ref attackPhysic, ref PhysicPer_Weapon,
                                    ref attackMagic, ref MagicPer_Weapon,
                                    ref armorPhysic, ref ArmorClassPhysicPer_Armor,
                                    ref armorMagic, ref ArmorClassMagicPer_Armor,
                                    ref hp, ref hpPer,
                                    ref mp, ref hpBonus,
                                    ref attackSpeed, ref mpPer,
                                    ref mpBonus, ref attackSpeedPer);
                            }
                        }
                        break;
                }
            }
        }

        // Percent bonuses are applied once, after all flat additions, and rounded. For example, a
        // 0.1 weapon percent on a total physical attack of 200 adds 20, giving 220.
        attackPhysic += Mathf.RoundToInt(attackPhysic * PhysicPer_Weapon);
        armorPhysic += Mathf.RoundToInt(armorPhysic * ArmorClassPhysicPer_Armor);

        attackMagic += Mathf.RoundToInt(attackMagic * MagicPer_Weapon);
        armorMagic += Mathf.RoundToInt(armorMagic * ArmorClassMagicPer_Armor);

        // Only HP and its percent enter the HP term: 1000 HP with 0.05 gives Round(1050) = 1050.
        int totalBattlePoint = Mathf.RoundToInt(hp + hp * hpPer);

        // The (int) casts truncate any fractional flat stats before weighting.
        return GetHeroTotalBattlePoint(classType, (int)attackPhysic, (int)armorPhysic, (int)attackMagic, (int)armorMagic, (int)totalBattlePoint);
    }

    public static int GetHeroTotalBattlePoint(ClassType classType, int iAttackPointPhysical, int iArmorClassPhysical,
        int iAttackPointMagical, int iArmorClassMagical, int iHP)
    {
        // Weighted sum of five stats. The weights come from five consecutive global keys starting
        // at a class-specific base, and each term is truncated to int before adding. For example,
        // attack 100 with weight 1.5 adds 150. An unlisted class keeps base 0 and reads keys 0 to
        // 4.
        float[] spArray = new float[5] { 0, 0, 0, 0, 0 };
        int globalValueIndex = 0;
        int spSum = 0;

        spArray[0] = iAttackPointPhysical;
        spArray[1] = iArmorClassPhysical;
        spArray[2] = iAttackPointMagical;
        spArray[3] = iArmorClassMagical;
        spArray[4] = iHP;

        switch (classType)
        {
            case ClassType.Melee:
                globalValueIndex = 340;
                break;
            case ClassType.Range:
                globalValueIndex = 350;
                break;
            case ClassType.Magic:
                globalValueIndex = 355;
                break;
            default:
                break;
        }

        for (int i = 0; i < 5; ++i)  // 방어적으로 Loop 형식으로 처리(호출 최적화로 메소드 분리)!
        {
            // Key order follows spArray: physical attack, physical armor, magic attack, magic
            // armor, then HP.
            spSum += (int)(spArray[i] * GetGlobalValue((GlobalContentsDefine)(globalValueIndex + i)));
        }

        return spSum;
    }

    /// <summary> 중간계층 함수
    /// NPc Grade 별 샤드로 구분 
    /// Return value is True : Grade 포함된 Npc 있음 </summary>    
    public static bool GetGradeTroopCount(ref Dictionary<string, int> ref_dicGradeCount, string strKey)
    {
        // The dictionary is cleared first, so it holds only this call's counts. Keys are strKey
        // followed by the grade, so "grade_" with grade 5 gives "grade_5". Returns whether at
        // least one NPC was counted.
        ref_dicGradeCount.Clear();

        foreach (CharKey charKey in GameFramework.Instance.supplyCharList)
        {
            NPCData AddedNpcDataWithInvenNpc = NPCUtil.GetNpcDataOnAbilityAdd(charKey.TableID, charKey.iLevel, charKey.enchant, charKey.iLevelExpandCount, false, null, true);
            if (AddedNpcDataWithInvenNpc == null)
                continue;

            string result_key = strKey + AddedNpcDataWithInvenNpc.iGrade;
            int result_value = 1;
            // On a miss, TryGetValue sets result_value to 0, so the Add branch writes 1
            // explicitly.
            if (ref_dicGradeCount.TryGetValue(result_key, out result_value))
            {
                ref_dicGradeCount[result_key] = result_value + 1;
            }
            else
            {
                ref_dicGradeCount.Add(result_key, 1);
            }
        }
        return 0 < ref_dicGradeCount.Count;
    }

    /// <summary> 중간계층 함수
    /// stageNum || Category || subCategory || 미션완료시 주는 수량 증가 || 
    /// the count of gived to per MissionCategory </summary>
    public static void MissionSuccesDate(Dictionary<MailItemType, int> dicTarget, string strkey, int nowCount, int newCount, bool bFriendPointOver = false)
    {
        // Accumulates how much a reward currency rose into dicTarget under its MailItemType. For
        // example, a gold change from 100 to 250 adds 150 to the Gold entry. Non-positive changes
        // are dropped, except "heart" when bFriendPointOver is true, where that zero or negative
        // change is still recorded.
        int iAmount = newCount - nowCount; // 변화된 수량!
        MailItemType mitType = MailItemType.None;

        if (iAmount <= 0)
        {
            if (strkey == "heart")
            {
                if (false == bFriendPointOver)
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        // Unrecognized keys map to None and are ignored after this switch.
        switch (strkey)
        {
            case "juwel":
                mitType = MailItemType.Juwel;
                break;
            case "gold":
                mitType = MailItemType.Gold;
                break;
            case "heart":
                mitType = MailItemType.Friend;
                break;
            case "pvp_life":
                mitType = MailItemType.PVPLife;
                break;
            case "s_point":
                mitType = MailItemType.SpecialPoint;
                break;
            case "lifecount":
                mitType = MailItemType.Life;
                break;
            case "special_coin":
                mitType = MailItemType.SpecialCoin;
                break;
            case "gacha":
                mitType = MailItemType.Lottery;
                break;
            default:
                mitType = MailItemType.None;
                break;
        }

        if (mitType == MailItemType.None)
            return;

        if (dicTarget.ContainsKey(mitType))
        {
            // Repeated calls for the same type sum their changes until ViewSuccesData clears the
            // dictionary.
            dicTarget[mitType] += iAmount;
        }
        else
        {
            dicTarget.Add(mitType, iAmount);
        }
    }

    /// <summary> 중간계층 함수
    /// 해당 Mission status Storage Check  </summary>
    public static void ViewSuccesData(Dictionary<MailItemType, int> dicTarget, bool bFriendPointOver = false)
    {
        string strTotalMsg = null;

        // An empty dictionary shows nothing and leaves the dictionary as it is.
        if (dicTarget.Count <= 0)
        {
            return;
        }
        foreach (var nItem in dicTarget)
        {
            // strTotalMsg starts as null, so the separator is skipped before the first entry. C#
            // concatenation treats the null as empty.
            if (null != strTotalMsg)
                strTotalMsg += "\\n";

            // The mail type name comes from the UI string at the start index plus the enum value,
            // so both enums must stay in the same order.
            string nMail_type = StringManager.GetUIString(eUIString.UISTRING_CASH_MAILITEM_TYPE_START_UIDIX + (int)nItem.Key);
            string ntotalMsg;

            if (nItem.Key == MailItemType.Lottery) // Case 예외: 미션 Reward의 경우 복채뽑기 일반으로 명칭 변경!
            {
                ntotalMsg = StringManager.GetGameMessage(eGameMessage.MESSAGE_MISSION_REWARD_GACHA);
            }
            else // 일반 Case
            {
                ntotalMsg = StringManager.GetGameMessage(eGameMessage.MESSAGE_RECIVEPOSTMESSAGE);
            }

            // Each amount is shown with N0 grouping in the chosen template.
            strTotalMsg += string.Format(ntotalMsg, nMail_type, nItem.Value.ToString("N0"));

        }
        if (bFriendPointOver)
        {
            // The friend-point notice goes after a blank line, written as two literal separators.
            strTotalMsg = strTotalMsg + "\\n\\n" + StringManager.GetGameMessage(eGameMessage.MESSAGE_MESSAGE20); //우정포인트 만땅시 보여주는 추가 message
        }
        // The same two-step conversion as GetLineFeed: literal backslash-n becomes a newline, then
        // stray backslashes are removed.
        strTotalMsg = strTotalMsg.ToString().Replace("\\n", "\n");//<!줄바꿈
        strTotalMsg = strTotalMsg.ToString().Replace("\\", string.Empty);//<!\제거

        // Clearing before showing the balloon starts the next batch of rewards from an empty
        // dictionary.
        dicTarget.Clear();

        DynamicBallonMsg.ShowBallonBoxCenter(strTotalMsg, null);
    }
    #region Npc
    public static CharKey GetCharkeyInNpcTable(int _tableID, int iLevel, int iEnchant = 0)
    {
        // Builds a preview CharKey from table data alone, with no server record. It uses the fixed
        // genericID 99999999, skill level 1, zero EXP, the grade cap from GetGradeMaxLevel, and no
        // equipSkills entries. Returns null when either table lookup fails.
        CharKey charKey = null;

        NPCData npcData;
        if (GameFramework.Instance._NPCTable.GetDataFromTableID(_tableID, out npcData) == false)
            return null;

        var uniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
        if (uniqueData == null)
            return null;

        charKey = new CharKey();

        charKey.genericID = 99999999L;
        charKey.TableID = _tableID;
        charKey.iLevel = iLevel;
        charKey.maxLevel = GetGradeMaxLevel(npcData.iGrade);
        charKey.skillLevel = 1;
        charKey.grade = npcData.iGrade;
        charKey.attribute = uniqueData.ePropertyType;
        charKey.EXP = 0;
        charKey.enchant = iEnchant;
        charKey.bMain = false;
        charKey.isNew = false;

        return charKey;
    }

    public static int GetEnableNpcEquipMaxCount()
    {
        // Starts from the default open slot count and adds the lock-ID array length of each
        // NPC-inventory tutorial stage that has started.
        int count = PartyStatusPanel.LOCKED_DEFAULT_OPEN_SLOT_COUNT;
        if (LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1))
        {
            count += ScrollViewChar.FIRST_LOCK_ID.Length;
        }
        if (LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2))
        {
            count += ScrollViewChar.SECOND_LOCK_ID.Length;
        }
        if (LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_3))
        {
            count += ScrollViewChar.THIRD_LOCK_ID.Length;
        }
        return count;
    }

    public static int SortNpcSlotNo(CharKey a, CharKey b)
    {
        // Comparison for List.Sort. Null entries go last, CharKeys without a server record go
        // before those with one, and the rest order by equip slot in the current party group.
        if (null == a)
        {
            if (null == b)
            {
                return 0;
            }
            // An empty entry sorts after a troop, so the troops keep their slot order at the front.
            return 1;
        }
        else if (null == b)
        {
            return -1;
        }

        RecvNpcData recvNpcDataA = RecvGlobalValue.GetRecvNpcData(a.genericID);
        RecvNpcData recvNpcDataB = RecvGlobalValue.GetRecvNpcData(b.genericID);

        // A CharKey with no server record sorts ahead of one that has a record.
        if (null == recvNpcDataA)
        {
            if (null == recvNpcDataB )
            {
                return 0;
            }
            return -1;
        }
        else if (null == recvNpcDataB)
        {
            return 1;
        }

        // Subtracting the slot enum values gives ascending slot order. For example, slots 3 and 1
        // give 2, so b comes first.
        return ((int)recvNpcDataA.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] - (int)recvNpcDataB.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo]);
    }

    public static int SortNpcSlotNoFromVisitMode(CharKey a, CharKey b)
    {
        // Applies exactly the same ordering rules as SortNpcSlotNo, including the current party
        // group number.
        if (null == a)
        {
            if (null == b)
            {
                return 0;
            }
            return 1;
        }
        else if (null == b)
        {
            return -1;
        }

        RecvNpcData recvNpcDataA = RecvGlobalValue.GetRecvNpcData(a.genericID);
        RecvNpcData recvNpcDataB = RecvGlobalValue.GetRecvNpcData(b.genericID);

        if (null == recvNpcDataA)
        {
            if (null == recvNpcDataB )
            {
                return 0;
            }
            return -1;
        }
        else if (null == recvNpcDataB)
        {
            return 1;
        }

        return ((int)recvNpcDataA.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo] - (int)recvNpcDataB.listEquipSlot[RecvGlobalValue.g_iPartyEquipGroupNo]);

    }

    public static int SortMissionQuestSubCategory(MissionDataLocal a, MissionDataLocal b)
    {
        //서브카테고리 우선.
        if (a.m_iSubCategoryNo != b.m_iSubCategoryNo)
        {
            // Sorts by subcategory number first and uses MissionOrder only within the same
            // subcategory; both are ascending.
            return (a.m_iSubCategoryNo - b.m_iSubCategoryNo);
        }

        return a.tableData.MissionOrder - b.tableData.MissionOrder;
    }

    public static NMLanguage LanguageToNMLanguage(Language language)
    {
        switch (language)
        {
            // Languages without their own NMLanguage value fall back to English. Chinese maps to
            // simplified and Taiwan to traditional.
            case Language.Korean:       return NMLanguage.Korean;
            case Language.English:      return NMLanguage.English;
            case Language.French:       return NMLanguage.English;
            case Language.German:       return NMLanguage.English;
            case Language.Italian:      return NMLanguage.English;
            case Language.Spanish:      return NMLanguage.English;
            case Language.Japanese:     return NMLanguage.Japanese;
            case Language.Chinese:      return NMLanguage.SimplifiedChinese;
            case Language.Portuguese:   return NMLanguage.English;
            case Language.Russian:      return NMLanguage.English;
            case Language.Turkish:      return NMLanguage.Turkish;
            case Language.Thai:         return NMLanguage.Thai;
            case Language.Taiwan:       return NMLanguage.TraditionalChinese;
            case Language.Indonesian:   return NMLanguage.English;
            default:    return NMLanguage.English;
        }
    }

    /// <summary>
    /// 기기가 아닐 때는 저장된 언어를 우선 사용하고, 그 외에는 시스템 언어로 언어 설정.
    /// </summary>
    public static void LanguageSearch()
    {
        //디버그 지원언어 확인
        if (!IsDevice() && PlayerPrefs.HasKey("UserLanguage"))
        {
            // Off device, a language saved in PlayerPrefs under "UserLanguage" wins over all other
            // sources. Enum.Parse throws if the saved text is not a Language name.
            string language = PlayerPrefs.GetString("UserLanguage");
            GlobalVersionDefine.g_eSelectLanguage = (Language)Enum.Parse(typeof(Language), language);
            return;
        }
        // When g_bLanguageHold is set, Korean is forced before the system language is consulted.
        if (true == RecvGlobalValue.g_bLanguageHold)
        {
            GlobalVersionDefine.g_eSelectLanguage = Language.Korean;
            return;
        }

        // Maps Unity's system language to the game's Language. Chinese is resolved through the
        // native query, and unlisted languages become English.
        SystemLanguage language_check = Application.systemLanguage;
        switch (language_check)
        {
            case SystemLanguage.Korean: { GlobalVersionDefine.g_eSelectLanguage = Language.Korean; } break;
            case SystemLanguage.English: { GlobalVersionDefine.g_eSelectLanguage = Language.English; } break;
            case SystemLanguage.French: { GlobalVersionDefine.g_eSelectLanguage = Language.French; } break;
            case SystemLanguage.German: { GlobalVersionDefine.g_eSelectLanguage = Language.German; } break;
            case SystemLanguage.Italian: { GlobalVersionDefine.g_eSelectLanguage = Language.Italian; } break;
            case SystemLanguage.Spanish: { GlobalVersionDefine.g_eSelectLanguage = Language.Spanish; } break;
            case SystemLanguage.Japanese: { GlobalVersionDefine.g_eSelectLanguage = Language.Japanese; } break;
            case SystemLanguage.Chinese:{ GlobalVersionDefine.g_eSelectLanguage = GetLanguageFromNative();}break;
            case SystemLanguage.Portuguese: { GlobalVersionDefine.g_eSelectLanguage = Language.Portuguese; } break;
            case SystemLanguage.Russian: { GlobalVersionDefine.g_eSelectLanguage = Language.Russian; } break;
            case SystemLanguage.Turkish: { GlobalVersionDefine.g_eSelectLanguage = Language.Turkish; } break;
            case SystemLanguage.Thai: { GlobalVersionDefine.g_eSelectLanguage = Language.Thai; } break;
            case SystemLanguage.Indonesian: { GlobalVersionDefine.g_eSelectLanguage = Language.Indonesian; } break;
            default: { GlobalVersionDefine.g_eSelectLanguage = Language.English; } break;
        }
    }
    //<!Native가 UnityEngine.Application.systemLanguage 값을 잘못 리턴 하여 중국어로 체크시 다시 체크 하러 간다.
    //<!Native Library GetLanguage() 리턴값 : 1.중국어가 아닐 시 (en)
    //<!2. 중국어간체     zh_CN, zh-hans
    //<!3. 중국어번체     zh_TW, zh-hant
    private static Language GetLanguageFromNative()
    {
        // Only "zh_TW" or "zh-hant" returns Taiwan. Any other answer, including null or empty,
        // returns simplified Chinese. Each outcome is logged.
        string language = GameFramework.Instance.nativeUtil.GetLanguage();
        MGDebug.Log(eLogType.System, "GetLanguage : " + language);
        if (string.IsNullOrEmpty(language))
        {
            MGDebug.Log(eLogType.System, "GetLanguage return : Chinese < default1");
            return Language.Chinese;
        }
        if (language.Equals("zh_CN")|| language.Equals("zh-hans"))
        {
            MGDebug.Log(eLogType.System, "GetLanguage return : Chinese");
            return Language.Chinese;
        }
        if (language.Equals("zh_TW") || language.Equals("zh-hant"))
        {
            MGDebug.Log(eLogType.System, "GetLanguage return : Taiwan");
            return Language.Taiwan;
        }
        MGDebug.Log(eLogType.System, "GetLanguage return : Chinese < default2");
        return Language.Chinese;
    }

    public static CashUseType ConvertMailItemTypeTo(MailItemType type)
    {
        // A plain enum cast, so it gives the right value only while both enums share numeric
        // values.
        return (CashUseType)type;
    }

    public static void HandleException(string condition, string stackTrace, LogType type)
    {
        // The parameters match Unity's Application.LogCallback. The handler acts only when both
        // debug flags are on and the type is Error or Exception, and it stores condition plus
        // stack trace in GameFramework.Instance.DString.
        if (LocalVersion.g_bCDNDebugMode && LocalVersion.g_bLocalDebugMode)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                // The shared buffer is cleared before formatting and again afterwards.
                nLog.Remove(0, nLog.Length);
                nLog.AppendFormat("{0}\n{1}", condition, stackTrace);
                s.err(s.LogType.Exception, "(type : " + type.ToString() + ") : " + nLog.ToString());
                
                GameFramework.Instance.DString = nLog.ToString();
                nLog.Remove(0, nLog.Length);
            }
        }
    }

    public static string StringArrayToString(string[] strArray)
    {
        // Joins the entries with ", " and no trailing separator; an empty array gives an empty
        // string. The result matches string.Join(", ", strArray).
        string temp = string.Empty;
        for (int i = 0; i < strArray.Length; ++i)
        {
            if (i == strArray.Length - 1)
            {
                temp += strArray[i];
            }
            else
            {
                temp += strArray[i] + ", ";
            }
        }

        return temp;
    }

    public static bool IsSpcialDungeonType(DungeonType dungeonType)
    {
        // Lists the seven special dungeon types; every other type returns false.
        switch (dungeonType)
        {
            case DungeonType.Special_Coin:
            case DungeonType.Special_NPC:
            case DungeonType.Special_GOLD:
            case DungeonType.Special_EXP:
            case DungeonType.Special_STONE_FIRE:
            case DungeonType.Special_STONE_WATER:
            case DungeonType.Special_STONE_WIND:
            return true;
            default:
                return false;
        }
    }

    /// <summary> 보스인가? 의 대한 패킷 int -> bool 변환 </summary>
    public static bool Getbool(int nIndex)
    {
        // Only exactly 1 is true; 0, 2 and negative values are all false.
        if (nIndex == 1) { return true; }
        return false;
    }

    public static void FindUILabelAndSetText(Transform Target, string ChildPath, string UIString)
    {
        // A missing label is already reported by FindChildRecursiveType, so here it is just
        // skipped.
        UILabel daylyDungeonInfo = FindChildRecursiveType<UILabel>(Target, ChildPath);
        if (daylyDungeonInfo != null)
            SetLabelText(daylyDungeonInfo, UIString);
    }
    /// <summary> GameObject 상태체크하여 setactive 실행 (활성화) </summary>
    public static void SetActive(GameObject Target, bool bActive)
    {
        // Unity's bool conversion is false for null or destroyed objects. SetActive is called only
        // when the state actually changes.
        if (Target)
        {
            if (Target.activeSelf != bActive)
                        Target.SetActive(bActive);
        }
        else
        {
            s.dbg(s.LogType.Error, "SetActive(GameObject) Target == null");
        }
    }
    /// <summary> Transform 상태체크하여 setactive 실행 (활성화) </summary>
    public static void SetActive(Transform Target, bool bActive)
    {
        if (Target)
        {
            // Same check on the Transform's GameObject, comparing activeSelf rather than
            // activeInHierarchy.
            if (Target.gameObject.activeSelf != bActive)
                        Target.gameObject.SetActive(bActive);
        }
        else
        {
            s.dbg(s.LogType.Error, "SetActive(Transform) Target == null");
        }
    }
    #endregion

    public static CollectionCategoty GetCollectionCategoty(int iUniqueGroup)
    {
        // The tens digit and above give the camp and the ones digit gives the section. For
        // example, 23 gives camp 2 and section 3.
        CollectionPanel.Camp camp = (CollectionPanel.Camp)(iUniqueGroup / 10);
        CollectionPanel.PartyListSection intsecion = (CollectionPanel.PartyListSection)(iUniqueGroup % 10);

        switch (intsecion)
        {
            case CollectionPanel.PartyListSection.Royal:
                {
                    switch (camp)
                    {
                        case CollectionPanel.Camp.Guardian:
                        {
                            return CollectionCategoty.CAMP_GUARDIAN;
                        }
                        case CollectionPanel.Camp.Light:
                        {
                            return CollectionCategoty.CAMP_LIGHT_1;
                        }
                        case CollectionPanel.Camp.Dark:
                        {
                            return CollectionCategoty.CAMP_DARK_1;
                        }
                    }
                }
                // A section or camp with no listed pair breaks out and falls to CAMP_ETC.
                break;
            case CollectionPanel.PartyListSection.Normal:
                {
                    switch (camp)
                    {
                        case CollectionPanel.Camp.Light:
                        {
                            return CollectionCategoty.CAMP_LIGHT_3;
                        }
                        case CollectionPanel.Camp.Dark:
                        {
                            return CollectionCategoty.CAMP_DARK_3;
                        }
                    }
                }
                break;
            case CollectionPanel.PartyListSection.Etc2:
                {
                    switch (camp)
                    {
                        case CollectionPanel.Camp.Light:
                        {
                            return CollectionCategoty.CAMP_LIGHT_5;
                        }
                        case CollectionPanel.Camp.Dark:
                        {
                            return CollectionCategoty.CAMP_DARK_5;
                        }
                    }
                }
                break;
        }

        return CollectionCategoty.CAMP_ETC;
    }

    public static void MessageTopView(string msg) // 자유 스트링 입력하여 Top 메세지 출력
    {
        // Converts literal backslash-n markers before display. When no top-message view exists,
        // the message is logged and dropped.
        msg = GameUtil.GetLineFeed(msg);
        if( GlobalMessageTopView.Instance )
            GlobalMessageTopView.Instance.SetData(msg);
        else 
            Debug.LogError("SetGlobalMessageTopView() GlobalMessageTopView.Instance == null");
    }

        public static void MessageTopView(eGameMessage eMessage) // 서버로부터 들어오는 enum으로 Top 메세지 출력
    {
        // A null game message is reported and the method returns without showing anything.
        string sText = StringManager.GetGameMessage(eMessage);

        if (null == sText)
        {
            s.dbg(s.LogType.Error, "StringManager.GetGameMessage() = null   eMessage : " + eMessage.ToString());
            return;
        }

        sText = GameUtil.GetLineFeed(sText);
        if( GlobalMessageTopView.Instance ) 
            GlobalMessageTopView.Instance.SetData(sText);
        else
             Debug.LogError("SetGlobalMessageTopView() GlobalMessageTopView.Instance == null");
    }

    public static void MessageTopView(eUIString iIndex) // UI enum으로 Top 메세지 출력
    {
        // Same flow for UI strings: a null string is reported, otherwise the text is converted and
        // shown.
        string sText = StringManager.GetUIString(iIndex);

        if (null == sText)
        {
            s.dbg(s.LogType.Error, "StringManager.GetGameMessage() = null   iIndex : " + iIndex.ToString());
            return;
        }

        sText = GameUtil.GetLineFeed(sText);
        if( GlobalMessageTopView.Instance )
            GlobalMessageTopView.Instance.SetData(sText);
        else 
            Debug.LogError("SetGlobalMessageTopView() GlobalMessageTopView.Instance == null");
    }

    /// <summary>
    /// 변수 3개로 UISprite, UILabel 비례하여 재배치하며 Icon 크기 및 수치, 이름 텍스트 길이에 따라 버튼 중앙 정렬함. 
    /// </summary>
    public static void RePostionSettonUISpriteAndUILabel(UISprite nLabelBuyButtonSprite, UILabel nLabelBuyButtonName, bool bCorrection = false, float fIconLabelGap = 5f, float fSmallSpriteLeftMove = 10f, float fSmallSpriteYPos = 1f)
    { 
        // 변수 3개로 UISprite, UILabel 비례하여 재배치하며 Icon 크기 및 수치, 이름 텍스트 길이에 따라 버튼 중앙 정렬함
        float fSpriteTotalValue;
        Vector3 v3SpriteIconPos;
        Vector3 v3UILabelName;

        float fSpriteAspectValue = GetSpriteAspectValue(nLabelBuyButtonSprite);
        // The icon width is reset to height times the atlas aspect ratio so the layout below uses
        // its true width.
        nLabelBuyButtonSprite.width = (int)(nLabelBuyButtonSprite.height * fSpriteAspectValue);

        v3SpriteIconPos = nLabelBuyButtonSprite.transform.localPosition;
        v3UILabelName = nLabelBuyButtonName.transform.localPosition;
        fSpriteTotalValue = nLabelBuyButtonName.printedSize.x;
        float fLabelBuyButtonLabelValue = nLabelBuyButtonSprite.width;
        // fSumValue is half of label width + icon width + gap. Assuming centered pivots, this
        // centers the pair on x = 0. For example, icon 40, label 100 and gap 5 give 72.5, so the
        // icon center is 20 - 72.5 = -52.5 and the label center is 72.5 - 50 = 22.5.
        float fSumValue = (fSpriteTotalValue + fLabelBuyButtonLabelValue + fIconLabelGap) * 0.5f;
        v3SpriteIconPos.x = fLabelBuyButtonLabelValue * 0.5f - fSumValue;
        v3UILabelName.x = fSumValue - fSpriteTotalValue * 0.5f;

        // When correction is on, both widgets shift left by the same amount and the icon's y is
        // set outright. Without correction, the y values stay unchanged.
        if (bCorrection) // Sprite 가 작을 시 전달받은 보정값으로 보정해준다
        {
            v3SpriteIconPos.x -= fSmallSpriteLeftMove; // 수치를 조금 추가하여 예쁘게 표현
            v3UILabelName.x -= fSmallSpriteLeftMove;
            v3SpriteIconPos.y = fSmallSpriteYPos; // 패턴에 따른 늘어남에 따른 y 좌표값 연산 처리
        }

        // 모든 계산이 끝나면 좌표 재배치
        nLabelBuyButtonSprite.transform.localPosition = v3SpriteIconPos;
        nLabelBuyButtonName.transform.localPosition = v3UILabelName;
    }

    public static string SetTimeString(TimeSpan timespan)
    {
        string strText = string.Empty;

        // Output starts at the largest non-zero unit and always runs down to seconds, so 1 day and
        // 5 minutes still shows a 0-hours part. A zero span shows "-", and so does a negative one,
        // since all of its parts are negative.
        if (0 < timespan.Days)
        {
            strText += timespan.Days.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS) + " ";
            strText += timespan.Hours.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS) + " ";
            strText += timespan.Minutes.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " ";
            strText += timespan.Seconds.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
        }
        else if (0 < timespan.Hours)
        {
            strText += timespan.Hours.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS) + " ";
            strText += timespan.Minutes.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " ";
            strText += timespan.Seconds.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
        }
        else if (0 < timespan.Minutes)
        {
            strText += timespan.Minutes.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " ";
            strText += timespan.Seconds.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
        }
        else if (0 < timespan.Seconds)
        {
            strText += timespan.Seconds.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
        }
        else
        {
            strText = "-";
        }

        return strText;
    }

    public static bool IsDevice()
    {
        // True only for iPhone and Android players; the editor and desktop builds return false.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                return true;
            default:
                return false;
        }
    }
}
