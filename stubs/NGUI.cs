// Stand-in for the NGUI plug-in: labels, sprites, popup lists, click listeners, alpha tweens, child creation and localization.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public float alpha = 1f;
}

public class UISprite : MonoBehaviour
{
    public int width, height;
    public string spriteName;
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public Action onChange;
    string mValue;

    /// <summary>Choosing an item runs the change callback.</summary>
    public string value
    {
        get => mValue;
        set { mValue = value; onChange?.Invoke(); }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
}

/// <summary>Fades the alpha of its object's label from 'from' to 'to' over 'duration' seconds, then runs onFinished.</summary>
public class TweenAlpha : MonoBehaviour
{
    public float from = 1f, to = 1f, duration = 1f;
    public Action onFinished;
    float elapsed;
    bool playing;

    public void ResetToBeginning()
    {
        elapsed = 0;
        GetComponent<UILabel>().alpha = from;
    }

    public void Play(bool forward) => playing = true;

    void Update()
    {
        if (!playing) return;
        elapsed += Time.deltaTime;
        GetComponent<UILabel>().alpha = from + (to - from) * Math.Min(1f, elapsed / duration);
        if (elapsed < duration) return;
        playing = false;
        onFinished?.Invoke();
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab) => UnityEngine.Object.Instantiate(prefab, parent.transform);
}

/// <summary>Reads Resources/Localization.csv: a key and its English text on each line.</summary>
public static class Localization
{
    static Dictionary<string, string> table;

    public static string Get(string key)
    {
        if (table == null)
        {
            table = new Dictionary<string, string>();
            foreach (string line in ((TextAsset)Resources.Load("Localization")).text.Split('\n'))
            {
                int comma = line.IndexOf(',');
                if (comma > 0) table[line.Substring(0, comma)] = line.Substring(comma + 1).Trim('\r', '"');
            }
        }
        return table.TryGetValue(key, out string value) ? value : key;
    }
}
