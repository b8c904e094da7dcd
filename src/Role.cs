using UnityEngine;

/// <summary>
/// A role in battle: its model (actor), its data and its info bar.
/// </summary>
public class Role : MonoBehaviour
{
    public Actor actor;
    public RoleInfoBar roleInfo;
    public RoleData roleData;
    public bool isShowRoleInfo;

    // The grass patch the role stands in, or -1 for none.
    public int GrassID
    {
        get { return Grass.GrassIDAt(transform.position); }
    }

    public virtual void GrenadeHurtLogic(int skillID)
    {
    }
}
