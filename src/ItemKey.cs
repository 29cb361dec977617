/*
 * Holds an item's identity and state: a generic id, a stack count, Equip and isNew flags, a table
 * id, a property bonus, an attribute and two skill slots. The table-driven values are kept in
 * CSecureInt holders behind int properties, and Copy transfers every one of these values from
 * another key.
 */
using System;
using TORRALOR;

[Serializable]
public class ItemKey
{
	[NonSerialized]
	public long genericID = -1L;

    [NonSerialized]
    public int count = 1;

    // 퀘스트/업적/즉시 반영(장비 갯수 변화)
    [NonSerialized]
    public bool Equip; //Equip

    // BackPack용
    [NonSerialized]
    public bool isNew; // 새로 얻은 아이템

    /// <summary>
    /// Starts at -1, so TableID reads -1 on a new key until it is assigned.
    /// </summary>
    private CSecureInt hTableID = new CSecureInt(-1);

    public int TableID
    {
        get { return hTableID.get(); }
        set { hTableID.set(value); }
    }

    [NonSerialized]
    public CSecureInt hPropertyValueBonus = new CSecureInt(0);

    public int propertyValueBonus
    {
        get { return hPropertyValueBonus.get(); }
        set { hPropertyValueBonus.set(value); }
    }

    [NonSerialized]
    public CSecureInt hAttribute = new CSecureInt();

    public PropertyType attribute
    {
        // The attribute is stored as an int and cast back, so any stored int comes back as a
        // PropertyType, even a value that names no member.
        get { return (PropertyType)hAttribute.get(); }
        set { hAttribute.set((int)value); }
    }

    // 0 일경우 슬롯 블럭임/
    
    [NonSerialized]
    public CSecureInt hSkill1 = new CSecureInt(-1);

    /// <summary>
    /// Skill1 and Skill2 both start at -1.
    /// </summary>
    public int Skill1
    {
        get { return hSkill1.get(); }
        set { hSkill1.set(value); }
    }
    
    [NonSerialized]
    public CSecureInt hSkill2 = new CSecureInt(-1);

    public int Skill2
    {
        get { return hSkill2.get(); }
        set { hSkill2.set(value); }
    }

    
    /// <summary>
    /// 아이템키 복사
    /// </summary>
    /// <param name="source"></param>
    public void Copy(ItemKey source)
    {
        // character details
        this.genericID = source.genericID;
        this.count = source.count;
        this.Equip = source.Equip;
        // Values are copied through the properties, so each key keeps its own CSecureInt holders
        // and does not share the source's.
        this.TableID = source.TableID;
        this.propertyValueBonus = source.propertyValueBonus;
        this.attribute = source.attribute;
        this.Skill1 = source.Skill1;
        this.Skill2 = source.Skill2;
        this.isNew = source.isNew;
    }
}
