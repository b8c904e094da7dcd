using System.Collections.Generic;

/// <summary>
/// A skill of the skills table: the weapon item that fires it, its damage ("a,b,c" for a combo, by
/// bullet), its reach and the action that plays it.
/// </summary>
public class SkillInfoData
{
    public int id;
    public string name;
    public string itemId;
    public string atk;
    public int isCombo;
    public float atkDistance;
    public float atkRangeVar;
    public EnumRoleAction action;
    public string bulletHitSfx;
}

public class SkillInfoList
{
    public Dictionary<string, SkillInfoData> skillDict;

    public SkillInfoData GetData(int id)
    {
        return skillDict[id.ToString()];
    }
}
