/*
 * Runs one typed command against the engine host and returns the text to print, with an empty
 * string meaning nothing to print. show prints every active object, wait runs the engine for a
 * number of seconds, scene loads a scene by name, and click and select act on an object named by
 * its path. After a scene load, a click or a select, EngineHost.Step is called once. Find resolves
 * a path from a root in EngineHost.roots and is also what click and select use. Show walks the
 * active tree and builds one line per object.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does what Unity's player would: runs the frames and takes the clicks, one typed command at a time.
/// </summary>
public static class Host
{
    public static string Execute(string line)
    {
        // The split gives at most three parts, so the third keeps the rest of the line with its
        // spaces, and empty entries from doubled spaces are dropped.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "show": return Show();
            case "wait":
                // Seconds are parsed with the invariant culture, so 0.5 means half a second in any
                // locale; a missing or bad number throws to the caller.
                EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture), gameSpeed: true);
                return "";
            case "scene":
                SceneManager.LoadScene(words[1]);
                EngineHost.Step();
                return "";
            case "click":
            case "select":
                GameObject go = Find(words[1]);
                if (go == null) return "no active object " + words[1];
                // select takes its item from the raw split, so an item with spaces keeps them:
                // select UIRoot/Main/Root/Server/Box/List Asia East selects Asia East.
                string result = words[0] == "click" ? Click(go) : Select(go, line.Trim().Split(' ', 3)[2]);
                EngineHost.Step();
                return result;
        }
        return "unknown command " + words[0];
    }

    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/', 2);
        GameObject root = EngineHost.roots.FirstOrDefault(g => g.name == parts[0]);
        // A path with one name gives the root itself. For UIRoot/Main/Root, UIRoot is found among
        // the roots and Transform.Find resolves Main/Root below it.
        Transform t = root == null || parts.Length == 1 ? root?.transform : root.transform.Find(parts[1]);
        // An object that is found but is inactive in the hierarchy counts as missing.
        return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
    }

    static string Click(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        // A UIEventListener wins over every other component, even over a Button that is not
        // interactable. A toggle's isOn is flipped first, so its handler gets the new value.
        if (listener != null) listener.onClick?.Invoke(go);
        else if (button != null && !button.interactable) return go.name + " is not interactable";
        else if (button != null) button.onClick?.Invoke();
        else if (toggle != null) toggle.onValueChanged?.Invoke(toggle.isOn = !toggle.isOn);
        else return go.name + " is not a button";
        return "";
    }

    static string Select(GameObject go, string item)
    {
        UIPopupList list = go.GetComponent<UIPopupList>();
        // The item must match a list entry exactly; otherwise the value is left unchanged.
        if (list == null || !list.items.Contains(item)) return "no item " + item;
        list.value = item;
        return "";
    }

    static string Show()
    {
        var sb = new StringBuilder();
        // Roots are filtered by activeInHierarchy and children by activeSelf, so a hidden object
        // hides its whole subtree.
        foreach (GameObject root in EngineHost.roots.Where(g => g.activeInHierarchy)) Show(root.transform, root.name, sb);
        // TrimEnd drops the newline after the last line, so an empty tree gives an empty string.
        return sb.ToString().TrimEnd();
    }

    static void Show(Transform t, string path, StringBuilder sb)
    {
        sb.Append(path);
        UILabel label = t.GetComponent<UILabel>();
        // A Text's string wins; a UILabel is shown only while its alpha is above zero.
        string text = t.GetComponent<Text>()?.text ?? (label?.alpha > 0 ? label.text : null);
        if (text != null) sb.Append(" \"").Append(text).Append('"');
        if (t.GetComponent<UISprite>() is UISprite sprite) sb.Append(" [").Append(sprite.spriteName).Append(']');
        // HP is shown, cast to int, only once roleData is set.
        if (t.GetComponent<Role>() is Role role && role.roleData != null) sb.Append(" HP ").Append((int)role.roleData.propDict[RolePropKey.Hp]);
        if (t.GetComponent<UIPopupList>() is UIPopupList list) sb.Append(" {").Append(string.Join("|", list.items)).Append('}');
        if (t.GetComponent<Toggle>() is Toggle toggle) sb.Append(toggle.isOn ? " (on)" : " (off)");
        if (t.GetComponent<Button>() is Button button && !button.interactable) sb.Append(" (not interactable)");
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) Show(t.GetChild(i), path + "/" + t.GetChild(i).name, sb);
    }
}
