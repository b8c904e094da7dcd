/*
 * Hides the rank UI at start; the rank button shows it and hides this title object. The file also
 * holds a static helper class that reverses the bytes BitConverter.GetBytes returns, which gives
 * big-endian order on little-endian machines.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIMainTitle : MonoBehaviour {

    public Button RankButton;
    public GameObject UIRank;
    
	// Use this for initialization
	void Start () {
        UIRank.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ClickRankButton()
    {
        UIRank.SetActive(true);
        this.gameObject.SetActive(false);
    }
}
///<summary>
/// 每一种类型都有相应的转化
///</summary>
public class BitConverterBigEndian
{
    /// <summary>
    /// Every overload takes the same two steps. BitConverter uses the machine's byte order, so on a
    /// big-endian machine the reversal would give little-endian bytes instead.
    /// </summary>
    public static byte[] GetBytes(float value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    public static byte[] GetBytes(ulong value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    public static byte[] GetBytes(uint value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    public static byte[] GetBytes(ushort value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    public static byte[] GetBytes(long value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    public static byte[] GetBytes(double value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    public static byte[] GetBytes(short value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    /// <summary>
    /// A char gives its two UTF-16 bytes, swapped.
    /// </summary>
    public static byte[] GetBytes(char value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    /// <summary>
    /// A bool gives a single byte, so the reversal changes nothing.
    /// </summary>
    public static byte[] GetBytes(bool value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }

    /// <summary>
    /// For example, 1 comes out as 00 00 00 01 on a little-endian machine.
    /// </summary>
    public static byte[] GetBytes(int value)
    {
        byte[] tmp = BitConverter.GetBytes(value);
        Array.Reverse(tmp);
        return tmp;
    }
}
