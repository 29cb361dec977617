/*
 * Extends ItemKey with a character's level, experience, main flag, equipped skills, grade, enchant
 * and lock state. Clone makes a new CharKey and fills it through Copy, which runs ItemKey.Copy
 * first and then copies the character fields. Skill level, grade and enchant are kept in
 * CSecureInt holders and read and written through int properties.
 */
using System;
using System.Collections.Generic;
using TORRALOR;

[Serializable]
public class CharKey : ItemKey
{
    public enum Skill_Index
    {
        Active = 0,
        Passive1 = 1,
        Passive2 = 2
    };

    /// <summary>
    /// UniqueItem 순위(USER테이블에 저장됨)
    /// </summary>
    [NonSerialized]
    public int iUnique;
    /// <summary>
    /// 현재 레벨
    /// </summary>
    [NonSerialized]
    public int iLevel;
    /// <summary>
    /// MaxLevel
    /// </summary>
    [NonSerialized]
    public int maxLevel;
    /// <summary>
    /// 현재 경험치
    /// </summary>
    [NonSerialized]
    public int EXP;

    [NonSerialized]
    public bool bMain;

    /// <summary>
    /// Backs skillLevel and starts at 1, so a new key reports skill level 1 until it is set.
    /// </summary>
    private CSecureInt hSkillLevel = new CSecureInt(1);
    
    public int skillLevel
    {
        get { return hSkillLevel.get(); }
        set { hSkillLevel.set(value); }
    }
    [NonSerialized]
    public long EquipTime;

    /// <summary>
    /// Backs grade and starts at 1.
    /// </summary>
    private CSecureInt hGrade = new CSecureInt(1);

    public int grade
    {
        get { return hGrade.get(); }
        set { hGrade.set(value); }
    }

    /// <summary>
    /// Backs enchant and starts at 0.
    /// </summary>
    private CSecureInt hEnchant = new CSecureInt(0);

    public int enchant
    {
        get { return hEnchant.get(); }
        set { hEnchant.set(value); }
    }

    [NonSerialized]
    public int iLock = 0;

    [NonSerialized]
    public int iLevelExpandCount = 0;

    [NonSerialized]
    public List<int> equipSkills = new List<int>();

    [NonSerialized]
    public List<int> passiveSkillLevel = new List<int>();

    [NonSerialized]
    public NPCPositionData npcPositionData;

    [NonSerialized]
    public int iCollection_states = 0;     // 사용되지않음

    public CharKey Clone()
    {
        // Copy does not carry iUnique or EquipTime, so the clone keeps their defaults of 0.
        CharKey dest = new CharKey();
        dest.Copy(this);
        return dest;
    }

    /// <summary>
    /// 캐릭터 키 복사
    /// </summary>
    /// <param name="source"></param>
    public void Copy(CharKey source)
    {
        // character details
        base.Copy(source);
        this.iLevel = source.iLevel;
        this.maxLevel = source.maxLevel;
        this.EXP = source.EXP;
        // This is a new list, so adding or removing equipped skills on the copy leaves the
        // source's list unchanged.
        this.equipSkills = new List<int>(source.equipSkills);

        // isNew 코드 추가
        this.isNew = source.isNew;


        this.bMain = source.bMain;

        // Each assignment goes through a property, so the value is read from the source's holder
        // and written into this key's own CSecureInt rather than sharing the holder.
        this.skillLevel = source.skillLevel;
        // A new list, so editing the clone's passive skill levels leaves the source untouched.
        this.passiveSkillLevel = new List<int>(source.passiveSkillLevel);
        this.grade = source.grade;
        this.enchant = source.enchant;

        this.iLock = source.iLock;
        this.iLevelExpandCount = source.iLevelExpandCount;

        // Only the reference is copied, so the clone and the source share one NPCPositionData
        // object.
        npcPositionData = source.npcPositionData;
        iCollection_states = source.iCollection_states;
    }
}
