using UnityEngine;

/// <summary>
/// Marks the player's model shown on the title screen.
/// </summary>
public class PlayerPreview : MonoBehaviour
{
}
