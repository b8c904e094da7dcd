using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A ring of the ring table: its radius, how long it stands before it closes in (for the first ring:
/// before it appears), how long it takes to close to the next ring, and the damage outside it.
/// </summary>
public class RingInfoData
{
    public int id;
    public float radius;
    public float waitTime;
    public float shrinkTime;
    public float hurtTime;
    public int hurtValue;
}

/// <summary>
/// The poison ring: it appears, then closes in on the next safe circle, ring after ring; the last ring
/// closes completely. bPosSpr marks the ring's centre and CurScale its radius; sPosSpr and
/// smallRingInfoData are the next safe circle.
/// </summary>
public class PoisonRingManager : Singleton<PoisonRingManager>
{
    public GameObject bPosSpr;
    public GameObject sPosSpr;
    public int maxRing;
    public float CurScale;
    public RingInfoData bigRingInfoData;
    public RingInfoData smallRingInfoData;

    private List<RingInfoData> rings;
    private float elapsed;
    private float startScale;
    private Vector3 startPos;
    private System.Random random;

    protected override void Awake()
    {
        base.Awake();
        rings = DataManager.Rows<RingInfoData>(DataManager.Load("PoisonRing")).Values.OrderBy(r => r.id).ToList();
        // Until the first ring appears, its circle is the safe one.
        bigRingInfoData = smallRingInfoData = rings[0];
        CurScale = rings[0].radius;
        sPosSpr.transform.position = bPosSpr.transform.position;
        // Every client draws the same circles from the match's seed.
        random = new System.Random(PlayerData.Instance.randomSeed);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (maxRing == 0)
        {
            if (elapsed >= rings[0].waitTime)
                NextRing();
            return;
        }
        if (maxRing >= rings.Count || elapsed < smallRingInfoData.waitTime)
            return;
        float t = Mathf.Min(1f, (elapsed - smallRingInfoData.waitTime) / bigRingInfoData.shrinkTime);
        CurScale = startScale + (smallRingInfoData.radius - startScale) * t;
        bPosSpr.transform.position = startPos + (sPosSpr.transform.position - startPos) * t;
        if (t >= 1f)
            NextRing();
    }

    private void NextRing()
    {
        bigRingInfoData = rings[maxRing];
        maxRing++;
        elapsed = 0;
        startScale = CurScale;
        startPos = bPosSpr.transform.position;
        if (maxRing >= rings.Count)
            return;
        smallRingInfoData = rings[maxRing];
        // The next circle lies wholly inside this ring.
        float angle = (float)(random.NextDouble() * 2 * System.Math.PI);
        float distance = (float)random.NextDouble() * (bigRingInfoData.radius - smallRingInfoData.radius);
        sPosSpr.transform.position = startPos + new Vector3((float)System.Math.Cos(angle), 0, (float)System.Math.Sin(angle)) * distance;
    }
}
