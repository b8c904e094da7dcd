using System.Collections.Generic;
using EvroLio.RuntimeDataProtection;

public enum RoleSex
{
    Man,
    Woman,
}

public enum RolePropKey
{
    Hp,
}

public enum EnumRoleAction
{
    IDLE = 0,
    RUN = 1,
    // The shooting actions; the one played picks the bullet of a combo.
    ATTACK_1 = 20,
    ATTACK_2 = 21,
    ATTACK_3 = 22,
}

public enum EnumAIAction
{
    Idel,
    MoveSafeZone,
    SearchRole,
    Attack,
}

/// <summary>
/// A role's state in battle: who it is, who controls it, its props, armour and weapon slots.
/// </summary>
public class RoleData
{
    public const int MaxHp = 100;
    // Slot 6 of weaponIconStateDict holds the worn armour's item id.
    public const int ArmorSlot = 6;

    public bool isAI;
    public int id;
    public string nickName;
    public int masterID;
    public bool isDead;
    public int skillID;
    public RoleSex sex;
    public EncryptInt Durability;
    public Dictionary<RolePropKey, EncryptInt> propDict = new Dictionary<RolePropKey, EncryptInt>();
    public Dictionary<int, string> weaponIconStateDict = new Dictionary<int, string>();

    /// <summary>
    /// Full HP, every weapon slot empty but the armour slot, which starts with a vest.
    /// </summary>
    public void initData(RoleSex sex)
    {
        this.sex = sex;
        isDead = false;
        propDict[RolePropKey.Hp] = MaxHp;
        for (int i = 0; i < ArmorSlot; i++)
            weaponIconStateDict[i] = string.Empty;
        weaponIconStateDict[ArmorSlot] = "armor_vest";
        Durability = 50;
    }
}
