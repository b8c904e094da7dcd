using UnityEngine;

/// <summary>
/// A shot in flight: flies straight until it has gone its range or meets a solid wall.
/// </summary>
public class Bullet : MonoBehaviour
{
    private const float Speed = 20f;

    public RoleData sender;
    public int skillID;
    public int comboCount;
    private Vector3 dir;
    private float range;

    public void Fire(Vector3 dir, float range)
    {
        this.dir = dir.normalized;
        this.range = range;
    }

    void Update()
    {
        float step = Mathf.Min(Speed * Time.deltaTime, range);
        transform.position += dir * step;
        range -= step;
        if (range <= 0)
            Destroy(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        Wall wall = other.GetComponent<Wall>();
        if (wall != null && !wall.isAir)
            Destroy(gameObject);
    }
}
