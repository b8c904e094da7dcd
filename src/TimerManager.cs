using System;
using UnityEngine;

/// <summary>
/// Raises OnTimerBySecond once per second of game time.
/// </summary>
public class TimerManager : Singleton<TimerManager>
{
    public event Action OnTimerBySecond;
    private float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        while (elapsed >= 1f)
        {
            elapsed -= 1f;
            OnTimerBySecond?.Invoke();
        }
    }
}
