/// <summary>
/// Describes one set bonus row: id, name, type and grade, a Target of hero, troop or all, a
/// Condition of property, class, set type, boss, troop and grade requirements each paired with a
/// count, and an Effect of stat rates, move speed, a property value and skill ids.
/// </summary>
public class SetData
{
    public enum Target
    {
        Hero = 0,
        Troop = 1,
        All = 2,
    }

    public uint id;

    public string name;

    public int type;

    public int typeGrade;

    public Target target;

    /// <summary>
    /// condition and effect have no initializer and start null, so each must be created before its
    /// members are set.
    /// </summary>
    public SetData.Condition condition;

    public SetData.Effect effect;

    public string iconSpriteName;

    public string descString;

    public class Condition
    {
        public PropertyType propertyType;
        public int propertyTypeCount;

        public TroopClassType troopClassType;
        public int classTypeCount;

        public TroopSetType setType;
        public int setTypeCount;

        public bool boss;
        public int bossCount;

        public bool troop;
        public int troopCount;

        public int grade;
        public int gradeCount;

        /// <summary>
        /// npcTableIDs starts null until it is assigned.
        /// </summary>
        public int[] npcTableIDs;
    };

    public class Effect
    {
        public float attackPointPhysicalRate;
        public float attackPointMagicalRate;
        public float defensePointPhysicalRate;
        public float defensePointMagicalRate;
        public float hpRate;
        public float mpRate;
        public float moveSpeedAdd;
        public PropertyType propertyType;
        public int propertyValue;
        /// <summary>
        /// skillIDs is uint[] while npcTableIDs is int[], so ids from the two arrays need a cast to
        /// compare.
        /// </summary>
        public uint[] skillIDs;
    }


}
