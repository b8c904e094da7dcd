/// <summary>
/// A bot's weapon: its item, its ammo (-1 for the fist, which needs none) and its skill.
/// </summary>
public class AIWeaponData
{
    public string itemID;
    public int num;
    public SkillInfoData sillInfo;

    public void InitData()
    {
        sillInfo = DataManager.Instance.skillInfoList.GetData(DataManager.Instance.itemDataList.GetData(itemID).skillID);
    }

    // Ammo is not refilled during a battle; the one cooldown all weapons share is the bot's own.
    public void Update(float deltaTime)
    {
    }

    public bool IsCanShoot()
    {
        return num != 0;
    }

    public void Shoot()
    {
        if (num > 0)
            num--;
    }
}
