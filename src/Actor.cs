using System;
using UnityEngine;

/// <summary>
/// A role's model: plays its actions; a shooting action fires once into it and ends a moment later.
/// </summary>
public class Actor : MonoBehaviour
{
    private const float FireTime = 0.1f;
    private const float ActionTime = 0.4f;

    public EnumRoleAction curAction;
    public string curWeaponModel;
    public event Action OnOpenFireCallback;
    public event Action OnOpenFireOverCallback;
    private float actionTime;

    // Bullets leave one unit above the role's feet.
    public Vector3 muzzle
    {
        get { return transform.position + Vector3.up; }
    }

    public void SetAction(EnumRoleAction action)
    {
        curAction = action;
        actionTime = 0;
    }

    // The muzzle flash is art this build does not have.
    public void OpenMuzzleEffect(int skillID)
    {
    }

    public void ShowCurWeaponModel(string itemId, RoleSex sex)
    {
        curWeaponModel = itemId;
    }

    void Update()
    {
        if (curAction < EnumRoleAction.ATTACK_1)
            return;
        float before = actionTime;
        actionTime += Time.deltaTime;
        if (before < FireTime && actionTime >= FireTime && OnOpenFireCallback != null)
            OnOpenFireCallback();
        if (actionTime >= ActionTime)
        {
            curAction = EnumRoleAction.IDLE;
            if (OnOpenFireOverCallback != null)
                OnOpenFireOverCallback();
        }
    }
}
