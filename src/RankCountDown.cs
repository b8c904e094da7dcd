/*
 * Shows a countdown as eight single-digit texts for days, hours, minutes and seconds.
 * SetCountDownText loads a count of seconds. The per-second timer event then takes away one second
 * and redraws until the time reaches zero. The handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RankCountDown : MonoBehaviour {

    public Text day00;
    public Text day01;
    public Text hour00;
    public Text hour01;
    public Text min00;
    public Text min01;
    public Text sec00;
    public Text sec01;
    private DateTime _Time;
    // Use this for initialization
    void Start()
    {
        TimerManager.Instance.OnTimerBySecond += OnTimerBySecond;
    }

    void OnDestroy()
    {
        TimerManager.Instance.OnTimerBySecond -= OnTimerBySecond;
    }

    private void OnTimerBySecond()
    {
        CountDownOneSecond();
    }
    public void SetCountDownText(int resetTime)
    {

        // The seconds are held as a DateTime counted from tick zero, which falls on day 1 of a
        // month, so the day digits show Day - 1. For example, 90061 seconds is 1 day, 1 hour, 1
        // minute and 1 second, shown as 01 01 01 01.
        _Time = (new DateTime(0)).AddSeconds(resetTime);

        // PadLeft to two characters, then taking one character each, splits the number into its
        // tens and units digits.
        day00.text = (_Time.Day-1).ToString().PadLeft(2, '0').Substring(0, 1);
        day01.text = (_Time.Day-1).ToString().PadLeft(2, '0').Substring(1, 1);
        hour00.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(0, 1);
        hour01.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(1, 1);
        min00.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(0, 1);
        min01.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(1, 1);
        sec00.text = _Time.Second.ToString().PadLeft(2, '0').Substring(0, 1);
        sec01.text = _Time.Second.ToString().PadLeft(2, '0').Substring(1, 1);
    }

    private void CountDownOneSecond()
    {
         // Stops at tick zero, so the display stays at all zeros and the time never goes below
         // DateTime.MinValue, where subtracting would throw.
         if (_Time > new DateTime(0))
        {
            _Time = _Time.AddSeconds(-1);

            day00.text = (_Time.Day-1).ToString().PadLeft(2, '0').Substring(0, 1);
            day01.text = (_Time.Day-1).ToString().PadLeft(2, '0').Substring(1, 1);
            hour00.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(0, 1);
            hour01.text = _Time.Hour.ToString().PadLeft(2, '0').Substring(1, 1);
            min00.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(0, 1);
            min01.text = _Time.Minute.ToString().PadLeft(2, '0').Substring(1, 1);
            sec00.text = _Time.Second.ToString().PadLeft(2, '0').Substring(0, 1);
            sec01.text = _Time.Second.ToString().PadLeft(2, '0').Substring(1, 1);
        }
    }
}
