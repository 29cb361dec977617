/// <summary>
/// Holds a troop's level, HP, MP, attack speed, physical and magical attack and defence, and
/// property.
/// </summary>
public class TroopData
{
    public int level;
    public int hp;
    public int mp;
    public string strAttackSpeed;
    public float fAttackPointPhysical;
    public float fDefencePointPhysical;
    public float fAttackPointMagical;
    public float fDefencePointMagical;
    public PropertyType propertyType;
    public int propertyValue;
}
