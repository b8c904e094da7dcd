using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grass patch, a box on the ground around its position; roles in it can only be shot from it.
/// </summary>
public class Grass : MonoBehaviour
{
    public int grassID;
    public Vector3 size;

    private static List<Grass> patches = new List<Grass>();

    void OnEnable()
    {
        patches.Add(this);
    }

    void OnDisable()
    {
        patches.Remove(this);
    }

    public static int GrassIDAt(Vector3 pos)
    {
        foreach (Grass grass in patches)
        {
            Vector3 d = pos - grass.transform.position;
            if (System.Math.Abs(d.x) * 2 <= grass.size.x && System.Math.Abs(d.z) * 2 <= grass.size.z)
                return grass.grassID;
        }
        return -1;
    }
}
