using System;
using System.Collections;
using System.IO;
using System.Linq;
using EvroLio.Utils;
using ProtoCode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes and prefabs Unity would load, wiring each inspector field and button as the scene does.
/// </summary>
public static class Scenes
{
    /// <summary>Registers the scenes and prefabs, and fills the profile the login would have given.</summary>
    public static void Setup(string profileFile)
    {
        SceneManager.AddScene("Start", BuildStart);
        SceneManager.AddScene("VersionUpdate", BuildVersionUpdate);
        EngineHost.Build(BuildPrefabs);
        LoadProfile(profileFile);
    }

    static void LoadProfile(string file)
    {
        Hashtable profile = (Hashtable)FCJson.jsonDecode(File.ReadAllText(file));
        PlayerData data = PlayerData.Instance;
        data.role_mine = new RoleInfo { nickName = (string)profile["nickName"], headIcon = (string)profile["headIcon"], headFrame = (string)profile["headFrame"], modelID = (string)profile["modelID"] };
        data.Level = (int)(double)profile["Level"];
        data.gold = (int)(double)profile["gold"];
        data.diamonds = (int)(double)profile["diamonds"];
        data.photonAppId = (string)profile["photonAppId"];
        PlayerPrefs.SetString("LastLoginInfo", "{\"loginMethod\":\"" + profile["loginMethod"] + "\"}");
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

    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static void BuildPrefabs()
    {
        UIGetGold getGold = Add<UIGetGold>("UIGetGold", null);
        getGold.goldLabel = Label("Gold", getGold.transform);
        getGold.btnOk = Label("OK", getGold.transform, "OK").gameObject;
        Resources.AddPrefab("Prefabs/UI/UIGetGold", getGold.gameObject);
    }

    static void BuildVersionUpdate()
    {
        UIVersionUpdate prompt = Add<UIVersionUpdate>("VersionUpdate", Obj("UIRoot", null).transform);
        Label("Message", prompt.transform, "A new version is out. Please update the game.");
        prompt.btnGoogle = Label("Update", prompt.transform, "Update").gameObject;
    }

    static void BuildStart()
    {
        GameObject managers = Obj("Managers", null, typeof(MessageCenter), typeof(DataManager), typeof(SocketManager),
            typeof(TimerManager), typeof(GameLogicManager), typeof(DebugManager), typeof(SoundManager));
        Transform root = Obj("UIRoot", null).transform;
        GameObject uiManagers = Obj("UIManagers", root, typeof(UIManager), typeof(UIMessageBox));
        Transform main = Obj("Main", root, typeof(UIMain)).transform;
        Transform store = Hidden(Obj("Store", root)).transform;
        Transform rank = Hidden(Obj("Rank", root)).transform;
        Transform setting = Hidden(Obj("Setting", root)).transform;
        Transform bind = Hidden(Obj("Bind", root)).transform;
        uiManagers.GetComponent<UIManager>().uiList = new[] { main, store, rank, setting, bind }.Select(t => t.gameObject).ToArray();

        UIMessageBox messageBox = uiManagers.GetComponent<UIMessageBox>();
        messageBox.loading = Hidden(Label("Loading", root, "Loading...").gameObject);
        messageBox.popupRoot = Obj("Popups", root);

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
