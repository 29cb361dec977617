/*
 * Holds one evolution row: an NPC id, a target class and grade, a material attribute, up to five
 * EvolutionMaterial requirements and a gold cost.
 */
using System;

[Serializable]
public class EvolutionTableInfo
{
    public class EvolutionMaterial
    {
        public int type;

        public int grade;

        public int value;

        public int level;

        public int enchant;
    }

    public int Index;
    
    public int npcid;
    
    public int target_class;
    
    public int target_grade;

    public int material_attribute;


    /// <summary>
    /// The array has 5 slots that all start null, so each EvolutionMaterial must be created before
    /// its fields are set.
    /// </summary>
    public EvolutionMaterial[] material_data =
        new EvolutionMaterial[5];

    public int gold;
}
