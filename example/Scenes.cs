using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes and prefabs Unity would load, wiring each inspector field and button as the scene does.
/// </summary>
public static class Scenes
{
    public static void Setup()
    {
        SceneManager.AddScene("Start", BuildStart);
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        go.transform.parent = parent;
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    static Text Text(string name, Transform parent, string text = "", string key = null)
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        if (key != null) t.gameObject.AddComponent<UGUILocalize>().key = key;
        return t;
    }

    static GameObject Button(string name, Transform parent, Action onClick, string key = null)
    {
        Button button = Add<Button>(name, parent);
        button.onClick = onClick;
        if (key != null) Text("Label", button.transform, "", key);
        return button.gameObject;
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static void BuildStart()
    {
        Transform root = Obj("UIRoot", null).transform;
        Transform main = Obj("Main", root, typeof(UIMain)).transform;
        Transform rank = Hidden(Obj("Rank", root)).transform;
        Transform setting = Hidden(Obj("Setting", root)).transform;

        UIMainTitle title = Add<UIMainTitle>("Title", main);
        title.RankButton = Button("RankButton", title.transform, title.ClickRankButton, "IDS_BTN_RANK").GetComponent<Button>();
        title.UIRank = rank.gameObject;

        Avatar("Avatar", setting);
    }

    static PlayerHeadGray Avatar(string name, Transform parent)
    {
        PlayerHeadGray head = Add<PlayerHeadGray>(name, parent);
        head.UGUI_GARY = new Material { name = "UGUI_GARY" };
        head.BG = Add<Image>("BG", head.transform);
        head.HeadFramePanel = Obj("HeadFramePanel", head.transform);
        head.HeadPanel = Obj("HeadPanel", head.transform);
        head.HeadFrame = Add<Image>("HeadFrame", head.HeadFramePanel.transform);
        head.Head = Add<Image>("Head", head.HeadPanel.transform);
        head.GrayImage = new[] { head.BG, head.HeadFrame, head.Head };
        return head;
    }
}
