using UnityEngine;

/// <summary>
/// Holds the model that dragging on the title screen turns.
/// </summary>
public class UIDraggableRotate : MonoBehaviour
{
    public Transform target;
}
