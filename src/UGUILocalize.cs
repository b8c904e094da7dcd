/*
 * Localizes a uGUI Text on Start and on every later enable. If no key is set, the Text's current
 * text becomes the key. The key is looked up with Localization.Get, Addtext is appended and the
 * result is written through value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUILocalize : MonoBehaviour {

    public string key;
    public string Addtext;
    /// <summary>
    /// OnEnable runs before Start on the first activation, so this flag leaves that first pass to
    /// Start.
    /// </summary>
    private bool mStarted = false;

    /// <summary>
    /// Localization value assigned directly.
    /// </summary>
    public string value
    {
        get
        {
            Text t = GetComponent<Text>();
            return t != null ? t.text : null;
        }
        set
        {
            // Empty strings are ignored and the existing text stays.
            if (!string.IsNullOrEmpty(value))
            {
                MaskableGraphic g = GetComponent<MaskableGraphic>();
                Text b = g as Text;
                if (b != null)
                {
                    b.text = value;
                }
            }
        }
    }

    void OnEnable()
    {
        if (mStarted)
        {
            OnLocalize();
        }
    }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    public void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            Text text = GetComponent<Text>();
            if (text != null)
            {
                // The key is taken once; later calls reuse it instead of the already localized
                // text.
                key = text.text;
            }
        }
        if (!string.IsNullOrEmpty(key))
        {
            value = Localization.Get(key) + Addtext;
        }
    }
}
