using UnityEngine;

/// <summary>
/// Fires the bullets of skills.
/// </summary>
public class SkillManager : Singleton<SkillManager>
{
    public Bullet bulletPrefab;

    /// <summary>
    /// Fires the sender's current skill from the muzzle; the index is the bullet of a combo. A dead
    /// role fires nothing.
    /// </summary>
    public bool ShootBullet(Vector3 muzzle, Vector3 dir, Role sender, int index)
    {
        if (sender.roleData.isDead)
            return false;
        SkillInfoData skill = DataManager.Instance.skillInfoList.GetData(sender.roleData.skillID);
        Bullet bullet = Instantiate(bulletPrefab, transform);
        bullet.transform.position = muzzle;
        bullet.sender = sender.roleData;
        bullet.skillID = skill.id;
        bullet.comboCount = index;
        bullet.Fire(dir, skill.atkDistance);
        return true;
    }

    // The hit effect is art this build does not have.
    public void PlayEffectHit(Vector3 pos)
    {
    }
}
