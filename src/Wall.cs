using UnityEngine;

/// <summary>
/// A wall; a see-through one (isAir) lets shots pass.
/// </summary>
public class Wall : MonoBehaviour
{
    public bool isAir;
}
