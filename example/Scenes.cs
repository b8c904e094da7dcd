using System;
using System.Collections;
using System.IO;
using System.Linq;
using EnhancedUI.EnhancedScroller;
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

        RankCell cell = Add<RankCell>("RankCell", null);
        Transform c = cell.transform;
        (cell.no1, cell.no2, cell.no3) = (Obj("Medal1", c, typeof(Image)), Obj("Medal2", c, typeof(Image)), Obj("Medal3", c, typeof(Image)));
        (cell.BGno1, cell.BGno2, cell.BGno3, cell.BGnoOther) = (Obj("BG1", c, typeof(Image)), Obj("BG2", c, typeof(Image)), Obj("BG3", c, typeof(Image)), Obj("BG", c, typeof(Image)));
        (cell._rank, cell._name, cell._var, cell._gold) = (Text("Rank", c), Text("Name", c), Text("Score", c), Text("Gold", c));
        Resources.AddPrefab("Prefabs/UI/RankCell", cell.gameObject);
    }

    static void BuildRank(RankListController rank)
    {
        Transform t = rank.transform;
        rank.rankListScroller = Add<EnhancedScroller>("List", t);
        rank.rankCellPrefab = ((GameObject)Resources.Load("Prefabs/UI/RankCell")).GetComponent<RankCell>();
        rank.todayDefeatButton = Button("TodayKills", t, () => rank.OnClickIndexButton(1), "IDS_RANK_TODAY_KILLS");
        rank.todaywinButton = Button("TodayWins", t, () => rank.OnClickIndexButton(2), "IDS_RANK_TODAY_WINS");
        rank.weekDefeatButton = Button("WeekKills", t, () => rank.OnClickIndexButton(3), "IDS_RANK_WEEK_KILLS");
        rank.weekwinButton = Button("WeekWins", t, () => rank.OnClickIndexButton(4), "IDS_RANK_WEEK_WINS");
        rank.wintext = Text("KillsHeader", t, "", "IDS_RANK_HEAD_KILLS").gameObject;
        rank.defeat = Hidden(Text("WinsHeader", t, "", "IDS_RANK_HEAD_WINS").gameObject);
        rank.yestodaytext = Text("TodayHeader", t, "", "IDS_RANK_HEAD_TODAY").gameObject;
        rank.lastweektext = Hidden(Text("WeekHeader", t, "", "IDS_RANK_HEAD_WEEK").gameObject);

        PlayerRankInfo mine = Add<PlayerRankInfo>("MyRank", t);
        rank.playerRankInfo = mine.gameObject;
        (mine.PlayerRankText, mine.PlayerNameText, mine.PlayerVarText, mine.PlayerAwardText) =
            (Text("Rank", mine.transform), Text("Name", mine.transform), Text("Score", mine.transform), Text("Prize", mine.transform));

        RankAwardImage image = Add<RankAwardImage>("AwardImage", t);
        rank.rankAwardImage = image.gameObject;
        rank.awardImage = image.AwardImage = Obj("Award", image.transform);
        (image.awardranktext, image.awardgoldtext) = (Text("Rank", image.AwardImage.transform), Text("Gold", image.AwardImage.transform));
        image.hadaward = Text("Title", image.AwardImage.transform, "", "IDS_RANK_AWARD").gameObject;
        rank.cantAwardImage = image.CantAwardImage = Obj("NoAward", image.transform);
        (image.cantawardranktext, image.cantawardgoldtext) = (Text("Rank", image.CantAwardImage.transform, "-"), Text("Gold", image.CantAwardImage.transform, "0"));
        image.noaward = Text("Title", image.CantAwardImage.transform, "", "IDS_RANK_NO_AWARD").gameObject;

        RankAwardButton award = Add<RankAwardButton>("AwardButton", t);
        rank.rankAwardButton = award.gameObject;
        rank.awardButton = award.AwardButton = Button("Claim", award.transform, rank.OnClickAwardButton, "IDS_RANK_CLAIM");
        award.AwardButton.AddComponent<RankGetAward>();
        rank.cantAwardButton = award.CantAwardButton = Button("CantClaim", award.transform, null, "IDS_RANK_CLAIM");
        award.CantAwardButton.GetComponent<Button>().interactable = false;
        rank.arlreadyAward = award.AlreadyAward = Text("Claimed", award.transform, "", "IDS_RANK_CLAIMED").gameObject;

        RankCountDown countDown = rank.rankCountDown = Add<RankCountDown>("CountDown", t);
        Text[] digits = new[] { "Day0", "Day1", "Hour0", "Hour1", "Min0", "Min1", "Sec0", "Sec1" }.Select(n => Text(n, countDown.transform)).ToArray();
        (countDown.day00, countDown.day01, countDown.hour00, countDown.hour01, countDown.min00, countDown.min01, countDown.sec00, countDown.sec01) =
            (digits[0], digits[1], digits[2], digits[3], digits[4], digits[5], digits[6], digits[7]);
        Button("Return", t, rank.OnClickReturn, "IDS_BTN_RETURN");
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
        Transform rank = Hidden(Obj("Rank", root, typeof(RankListController))).transform;
        Transform setting = Hidden(Obj("Setting", root)).transform;
        Transform bind = Hidden(Obj("Bind", root)).transform;
        uiManagers.GetComponent<UIManager>().uiList = new[] { main, store, rank, setting, bind }.Select(t => t.gameObject).ToArray();

        UIMessageBox messageBox = uiManagers.GetComponent<UIMessageBox>();
        messageBox.loading = Hidden(Label("Loading", root, "Loading...").gameObject);
        messageBox.popupRoot = Obj("Popups", root);
        BuildRank(rank.GetComponent<RankListController>());

        UIPlayerPropChange goldBar = Add<UIPlayerPropChange>("GoldBar", root);
        goldBar.propNum = Label("Gold", goldBar.transform);
        goldBar.propChangeNum = Label("Change", goldBar.transform);
        goldBar.propChangeNum.gameObject.AddComponent<TweenAlpha>().onFinished = goldBar.ChangePropOver;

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
