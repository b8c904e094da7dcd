using UnityEngine;

/// <summary>
/// The bar over a role: its name and HP.
/// </summary>
public class RoleInfoBar : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel hpLabel;

    public void RefeshHp(int hp)
    {
        hpLabel.text = hp.ToString();
    }
}
