/*
 * Builds in code the objects of each scene and prefab, and fills their fields and handlers. Setup
 * pairs three scene names with builders, hands BuildPrefabs to EngineHost.Build, then reads the
 * profile file into PlayerData and PlayerPrefs. The scene builders load the prefabs back through
 * Resources.Load by the same paths that BuildPrefabs gives to Resources.AddPrefab. Small helpers
 * keep each builder short: Obj makes a parented object with a RectTransform plus the listed
 * components, Add returns one component, Text, Label and Button make those controls, and Hidden
 * deactivates an object and hands it back for use in the same expression.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using EvroLio.Utils;
using ProtoCode;
using UnityEngine;
using UnityEngine.AI;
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
        // Each name is the one later passed to SceneManager.LoadScene, and it is paired with the
        // builder that makes that scene's objects.
        SceneManager.AddScene("Start", BuildStart);
        SceneManager.AddScene("VersionUpdate", BuildVersionUpdate);
        SceneManager.AddScene("Battle", BuildBattle);
        // BuildBattle and BuildRank load these prefabs by path, so each path given to
        // Resources.AddPrefab must match the one loaded.
        EngineHost.Build(BuildPrefabs);
        // The profile file must exist; File.ReadAllText throws if it does not.
        LoadProfile(profileFile);
    }

    static void LoadProfile(string file)
    {
        // FCJson gives null for text that is not JSON, and the cast keeps that null, so the first
        // index on profile then throws.
        Hashtable profile = (Hashtable)FCJson.jsonDecode(File.ReadAllText(file));
        PlayerData data = PlayerData.Instance;
        data.role_mine = new RoleInfo { nickName = (string)profile["nickName"], headIcon = (string)profile["headIcon"], headFrame = (string)profile["headFrame"], modelID = (string)profile["modelID"] };
        // FCJson gives numbers as double, so each is unboxed to double and then truncated to int:
        // 12.9 becomes 12. A missing number key unboxes null and throws, while a missing string
        // key above only leaves that field null.
        data.Level = (int)(double)profile["Level"];
        data.gold = (int)(double)profile["gold"];
        data.diamonds = (int)(double)profile["diamonds"];
        data.photonAppId = (string)profile["photonAppId"];
        // Only loginMethod is kept, inside a one-key JSON object built by concatenation: the value
        // email gives {"loginMethod":"email"}.
        PlayerPrefs.SetString("LastLoginInfo", "{\"loginMethod\":\"" + profile["loginMethod"] + "\"}");
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        // Prepend puts RectTransform ahead of the types given, so every object, world objects in
        // Battle included, gets one.
        GameObject go = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        // A null parent makes the object a root, which is how the top objects UIRoot, Managers and
        // Battle are created and later found by Host.Find.
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// Creates a child that holds only T besides its RectTransform, and returns that component.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    static Text Text(string name, Transform parent, string text = "", string key = null)
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        // With a key, the key is kept on a UGUILocalize component beside the text.
        if (key != null) t.gameObject.AddComponent<UGUILocalize>().key = key;
        return t;
    }

    static GameObject Button(string name, Transform parent, Action onClick, string key = null)
    {
        Button button = Add<Button>(name, parent);
        // The handler is assigned rather than added, so it replaces any earlier one; a null
        // handler leaves the button doing nothing when clicked.
        button.onClick = onClick;
        // A key gives the button a child Text named Label, which Show lists as the button's path
        // followed by /Label.
        if (key != null) Text("Label", button.transform, "", key);
        return button.gameObject;
    }

    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The object is returned so the deactivation can sit inside an assignment; Show and Host.Find
    /// skip the object until it is active.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Each prefab is built as a root object and registered under a Resources path.
    /// </summary>
    static void BuildPrefabs()
    {
        UIGetGold getGold = Add<UIGetGold>("UIGetGold", null);
        getGold.goldLabel = Label("Gold", getGold.transform);
        // OK is a label rather than a Button, so a click reaches it only through a
        // UIEventListener, the first component Click looks for.
        getGold.btnOk = Label("OK", getGold.transform, "OK").gameObject;
        Resources.AddPrefab("Prefabs/UI/UIGetGold", getGold.gameObject);

        // The cell is built once here; BuildRank reads its RankCell back from the registered
        // prefab as the scroller's template.
        RankCell cell = Add<RankCell>("RankCell", null);
        Transform c = cell.transform;
        (cell.no1, cell.no2, cell.no3) = (Obj("Medal1", c, typeof(Image)), Obj("Medal2", c, typeof(Image)), Obj("Medal3", c, typeof(Image)));
        (cell.BGno1, cell.BGno2, cell.BGno3, cell.BGnoOther) = (Obj("BG1", c, typeof(Image)), Obj("BG2", c, typeof(Image)), Obj("BG3", c, typeof(Image)), Obj("BG", c, typeof(Image)));
        (cell._rank, cell._name, cell._var, cell._gold) = (Text("Rank", c), Text("Name", c), Text("Score", c), Text("Gold", c));
        Resources.AddPrefab("Prefabs/UI/RankCell", cell.gameObject);

        // Both actor prefabs share the body made by Role; only the player gets a PhotonView, and
        // only the bot gets a NavMeshAgent.
        PlayerActor player = Role<PlayerActor>("Player");
        player.gameObject.AddComponent<PhotonView>();
        Resources.AddPrefab("Prefabs/Battle/Player", player.gameObject);
        AIActor bot = Role<AIActor>("Bot");
        // The agent sits on a child object and agent points to that child's component, so agentObj
        // and agent are set together.
        bot.agentObj = Obj("Agent", bot.transform, typeof(NavMeshAgent));
        bot.agent = bot.agentObj.GetComponent<NavMeshAgent>();
        Resources.AddPrefab("Prefabs/Battle/Bot", bot.gameObject);
        Bullet bullet = Add<Bullet>("Bullet", null);
        // The bullet's collider is a half-unit trigger box, so Bullet.OnTriggerEnter sees the Wall
        // objects built by Box.
        BoxCollider shot = bullet.gameObject.AddComponent<BoxCollider>();
        (shot.isTrigger, shot.size) = (true, new Vector3(0.5f, 0.5f, 0.5f));
        Resources.AddPrefab("Prefabs/Battle/Bullet", bullet.gameObject);
    }

    /// <summary>
    /// Wires every field RankListController uses. The four board buttons call OnClickIndexButton
    /// with 1 to 4, in the order today kills, today wins, week kills, week wins.
    /// </summary>
    static void BuildRank(RankListController rank)
    {
        Transform t = rank.transform;
        rank.rankListScroller = Add<EnhancedScroller>("List", t);
        // The RankCell prefab must already be registered; otherwise Resources.Load gives null and
        // GetComponent throws.
        rank.rankCellPrefab = ((GameObject)Resources.Load("Prefabs/UI/RankCell")).GetComponent<RankCell>();
        rank.todayDefeatButton = Button("TodayKills", t, () => rank.OnClickIndexButton(1), "IDS_RANK_TODAY_KILLS");
        rank.todaywinButton = Button("TodayWins", t, () => rank.OnClickIndexButton(2), "IDS_RANK_TODAY_WINS");
        rank.weekDefeatButton = Button("WeekKills", t, () => rank.OnClickIndexButton(3), "IDS_RANK_WEEK_KILLS");
        rank.weekwinButton = Button("WeekWins", t, () => rank.OnClickIndexButton(4), "IDS_RANK_WEEK_WINS");
        // In each header pair one text starts shown and one hidden: KillsHeader and TodayHeader
        // show, while WinsHeader and WeekHeader start hidden.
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
        // The chained assignment makes rank.awardImage and image.AwardImage the same object, and
        // the award texts are built under it.
        rank.awardImage = image.AwardImage = Obj("Award", image.transform);
        (image.awardranktext, image.awardgoldtext) = (Text("Rank", image.AwardImage.transform), Text("Gold", image.AwardImage.transform));
        image.hadaward = Text("Title", image.AwardImage.transform, "", "IDS_RANK_AWARD").gameObject;
        // The no-award texts start as - and 0, the rank and gold shown when nothing is earned.
        rank.cantAwardImage = image.CantAwardImage = Obj("NoAward", image.transform);
        (image.cantawardranktext, image.cantawardgoldtext) = (Text("Rank", image.CantAwardImage.transform, "-"), Text("Gold", image.CantAwardImage.transform, "0"));
        image.noaward = Text("Title", image.CantAwardImage.transform, "", "IDS_RANK_NO_AWARD").gameObject;

        RankAwardButton award = Add<RankAwardButton>("AwardButton", t);
        rank.rankAwardButton = award.gameObject;
        // Claim and CantClaim share a label key, but only Claim has a handler and a RankGetAward.
        // CantClaim is made not interactable, so a click on it answers CantClaim is not
        // interactable.
        rank.awardButton = award.AwardButton = Button("Claim", award.transform, rank.OnClickAwardButton, "IDS_RANK_CLAIM");
        award.AwardButton.AddComponent<RankGetAward>();
        rank.cantAwardButton = award.CantAwardButton = Button("CantClaim", award.transform, null, "IDS_RANK_CLAIM");
        award.CantAwardButton.GetComponent<Button>().interactable = false;
        rank.arlreadyAward = award.AlreadyAward = Text("Claimed", award.transform, "", "IDS_RANK_CLAIMED").gameObject;

        RankCountDown countDown = rank.rankCountDown = Add<RankCountDown>("CountDown", t);
        // The eight digit texts are made in the order of the names and assigned by index, so day00
        // gets Day0 and sec01 gets Sec1.
        Text[] digits = new[] { "Day0", "Day1", "Hour0", "Hour1", "Min0", "Min1", "Sec0", "Sec1" }.Select(n => Text(n, countDown.transform)).ToArray();
        (countDown.day00, countDown.day01, countDown.hour00, countDown.hour01, countDown.min00, countDown.min01, countDown.sec00, countDown.sec01) =
            (digits[0], digits[1], digits[2], digits[3], digits[4], digits[5], digits[6], digits[7]);
        Button("Return", t, rank.OnClickReturn, "IDS_BTN_RETURN");
    }

    /// <summary>
    /// Builds an actor prefab as a root object with a body collider, an Actor child for the model,
    /// and an info bar holding name and HP labels.
    /// </summary>
    static T Role<T>(string name) where T : Role
    {
        T role = Add<T>(name, null);
        // The 1 by 2 by 1 box is centred one unit up, so it spans from the feet to a height of
        // two.
        BoxCollider body = role.gameObject.AddComponent<BoxCollider>();
        (body.center, body.size) = (new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        role.actor = Add<Actor>("Actor", role.transform);
        role.roleInfo = Add<RoleInfoBar>("Info", role.transform);
        (role.roleInfo.nameLabel, role.roleInfo.hpLabel) = (Label("Name", role.roleInfo.transform), Label("HP", role.roleInfo.transform));
        return role;
    }

    /// <summary>
    /// The collider is centred half the box's height up, so the box's bottom sits at pos: Ground,
    /// at y -0.2 with height 0.2, spans -0.2 to 0.
    /// </summary>
    static void Box(string name, Transform parent, Vector3 pos, Vector3 size, bool? isAir)
    {
        GameObject box = Obj(name, parent, typeof(BoxCollider));
        box.transform.position = pos;
        (box.GetComponent<BoxCollider>().center, box.GetComponent<BoxCollider>().size) = (new Vector3(0, size.y / 2, 0), size);
        // A null isAir adds no Wall. false adds a Wall that destroys bullets, and true adds one
        // they pass through.
        if (isAir != null) box.AddComponent<Wall>().isAir = isAir.Value;
    }

    /// <summary>
    /// Builds the battle scene under one Battle root: managers, arena boxes and grass, parents for
    /// roles and drops, and a HUD.
    /// </summary>
    static void BuildBattle()
    {
        Transform battle = Obj("Battle", null).transform;
        // One Managers object carries the network view, the skill and poison-ring managers and
        // GameMain. GameMain then gets the player and bot prefabs, and SkillManager gets the
        // bullet prefab, all loaded from Resources.
        GameObject managers = Obj("Managers", battle, typeof(PhotonView), typeof(SkillManager), typeof(PoisonRingManager), typeof(GameMain));
        GameMain main = managers.GetComponent<GameMain>();
        main.playerPrefab = ((GameObject)Resources.Load("Prefabs/Battle/Player")).GetComponent<PlayerActor>();
        main.aiPrefab = ((GameObject)Resources.Load("Prefabs/Battle/Bot")).GetComponent<AIActor>();
        managers.GetComponent<SkillManager>().bulletPrefab = ((GameObject)Resources.Load("Prefabs/Battle/Bullet")).GetComponent<Bullet>();
        PoisonRingManager ring = managers.GetComponent<PoisonRingManager>();
        (ring.bPosSpr, ring.sPosSpr) = (Obj("PoisonRing", battle), Obj("SafeCircle", battle));

        // Ground has no Wall, so bullets ignore it. Wall and Wall2 stop bullets, while GlassWall,
        // with isAir true, lets them through.
        Box("Ground", battle, new Vector3(0, -0.2f, 0), new Vector3(100, 0.2f, 100), null);
        Box("Wall", battle, new Vector3(0, 0, 6), new Vector3(12, 3, 1), false);
        Box("Wall2", battle, new Vector3(-8, 0, -4), new Vector3(1, 3, 10), false);
        Box("GlassWall", battle, new Vector3(8, 0, -4), new Vector3(1, 3, 10), true);
        // The grass is one 8 by 8 patch with id 1 at (-12, 0, 12).
        Grass grass = Add<Grass>("Grass", battle);
        (grass.grassID, grass.size, grass.transform.position) = (1, new Vector3(8, 1, 8), new Vector3(-12, 0, 12));
        (main.roleRoot, main.dropRoot) = (Obj("Roles", battle).transform, Obj("Drops", battle).transform);

        // The HUD labels start empty and are handed to GameMain.
        Transform hud = Obj("HUD", battle).transform;
        (main.killInfoLabel, main.killNumLabel, main.aliveNumLabel) = (Label("KillFeed", hud), Label("Kills", hud), Label("Alive", hud));
        main.superGodLabel = Label("SuperGod", hud);
        main.gameOverLabel = Label("GameOver", hud);
        // The SuperGod and GameOver labels start hidden, so Show leaves them out until they are
        // activated.
        Hidden(main.superGodLabel.gameObject);
        Hidden(main.gameOverLabel.gameObject);
    }

    /// <summary>
    /// The update prompt gets its own UIRoot. Its Update control is a label, so it takes clicks
    /// only through a UIEventListener.
    /// </summary>
    static void BuildVersionUpdate()
    {
        UIVersionUpdate prompt = Add<UIVersionUpdate>("VersionUpdate", Obj("UIRoot", null).transform);
        Label("Message", prompt.transform, "A new version is out. Please update the game.");
        prompt.btnGoogle = Label("Update", prompt.transform, "Update").gameObject;
    }

    /// <summary>
    /// Builds the lobby: a Managers root holding the manager components, and a UIRoot holding five
    /// panels, of which only Main starts shown.
    /// </summary>
    static void BuildStart()
    {
        GameObject managers = Obj("Managers", null, typeof(MessageCenter), typeof(DataManager), typeof(SocketManager),
            typeof(TimerManager), typeof(GameLogicManager), typeof(DebugManager), typeof(SoundManager));
        Transform root = Obj("UIRoot", null).transform;
        GameObject uiManagers = Obj("UIManagers", root, typeof(UIManager), typeof(UIMessageBox));
        Transform main = Obj("Main", root, typeof(UITitle), typeof(UIMain)).transform;
        Transform store = Hidden(Obj("Store", root)).transform;
        Transform rank = Hidden(Obj("Rank", root, typeof(RankListController))).transform;
        Transform setting = Hidden(Obj("Setting", root, typeof(PlayerSetting))).transform;
        Transform bind = Hidden(Obj("Bind", root)).transform;
        // uiList holds the panels in the order Main, Store, Rank, Setting, Bind.
        uiManagers.GetComponent<UIManager>().uiList = new[] { main, store, rank, setting, bind }.Select(t => t.gameObject).ToArray();

        UIMessageBox messageBox = uiManagers.GetComponent<UIMessageBox>();
        // Loading starts hidden directly under UIRoot, and popups get their own parent, Popups.
        messageBox.loading = Hidden(Label("Loading", root, "Loading...").gameObject);
        messageBox.popupRoot = Obj("Popups", root);
        // BuildRank wires the hidden Rank panel made above; the title below gets that same object
        // as UIRank.
        BuildRank(rank.GetComponent<RankListController>());
        BuildMain(main.GetComponent<UITitle>());
        BuildSetting(setting.GetComponent<PlayerSetting>());

        UIPlayerPropChange goldBar = Add<UIPlayerPropChange>("GoldBar", root);
        goldBar.propNum = Label("Gold", goldBar.transform);
        goldBar.propChangeNum = Label("Change", goldBar.transform);
        // When the change label's alpha tween finishes, it calls ChangePropOver on the gold bar.
        goldBar.propChangeNum.gameObject.AddComponent<TweenAlpha>().onFinished = goldBar.ChangePropOver;

        UIMainTitle title = Add<UIMainTitle>("Title", main);
        // Button returns its GameObject, so GetComponent fetches the Button it added.
        title.RankButton = Button("RankButton", title.transform, title.ClickRankButton, "IDS_BTN_RANK").GetComponent<Button>();
        title.UIRank = rank.gameObject;
    }

    /// <summary>
    /// Builds the main panel under a Root child: player labels, head sprites, and the Online,
    /// Store, Rank and head controls.
    /// </summary>
    static void BuildMain(UITitle ui)
    {
        // btnOnLine, btnStore and btnRank are labels, btnHead is the head icon sprite itself, and
        // the language and region labels are filled once here from Localization.
        Transform t = ui.transform, r = (ui.mainRoot = Obj("Root", t)).transform;
        (ui.playerNameLabel, ui.playerLevelLabel, ui.goldNumLabel, ui.diamondsNumLabel) = (Label("Name", r), Label("Level", r), Label("Gold", r), Label("Diamonds", r));
        (ui.headIcon, ui.headFrame) = (Add<UISprite>("HeadIcon", r), Add<UISprite>("HeadFrame", r));
        (ui.btnOnLine, ui.btnStore, ui.btnRank, ui.btnHead) = (Label("Online", r, "Online").gameObject, Label("Store", r, "Store").gameObject, Label("Rank", r, "Rank").gameObject, ui.headIcon.gameObject);
        (ui.languageLabel, ui.photonLabel) = (Label("Language", r, Localization.Get("IDS_NAME_LANGUAGE")), Label("Region", r, Localization.Get("IDS_NAME_REGION")));

        ServerSelection server = Add<ServerSelection>("Server", r);
        server.serverSpr = Add<UISprite>("Box", server.transform);
        server.serverSpr.spriteName = "server_box";
        server.curServerName = Label("Name", server.serverSpr.transform);
        server.popList = Add<UIPopupList>("List", server.serverSpr.transform);
        // When onChange runs, the name label first copies popList.value, and only then is GetValue
        // called.
        server.popList.onChange = () => { server.curServerName.text = server.popList.value; server.GetValue(); };

        ui.model = Obj("Model", t, typeof(UIDraggableRotate));
        ui.draggableRotateTarget = ui.model.GetComponent<UIDraggableRotate>();
        ui.previewModel = Obj("Preview", ui.model.transform);
        ui.uiLobby = Add<UILobby>("Lobby", t);
        Label("Caption", ui.uiLobby.transform, "Finding a match, seconds:");
        ui.uiLobby.matchTimeLabel = Label("Time", ui.uiLobby.transform);
        ui.uiLobby.btnClose = Label("Close", ui.uiLobby.transform, "Close").gameObject;
        // The Lobby and Room panels are built and then hidden along with their labels.
        Hidden(ui.uiLobby.gameObject);
        ui.uiRoom = Add<UIRoomNew>("Room", t);
        Label("Caption", ui.uiRoom.transform, "Joining the room");
        Hidden(ui.uiRoom.gameObject);
    }

    /// <summary>
    /// Builds the settings panel, its buttons, the head-change panel and the rename panel.
    /// </summary>
    static void BuildSetting(PlayerSetting setting)
    {
        Transform t = setting.transform;
        PlayerSettingPanel panel = Add<PlayerSettingPanel>("Panel", t);
        Transform p = panel.transform;
        panel.PlayerHead = Avatar("Avatar", p).gameObject;
        // Nine texts are made in name order and handed out by index: texts[0] is Level and
        // texts[8] is NewName.
        GameObject[] texts = new[] { "Level", "Name", "Games", "Wins", "Kills", "AverageKills", "WinRate", "MostKills", "NewName" }.Select(n => Text(n, p).gameObject).ToArray();
        (panel.PlayerLevel, panel.PlayerName, panel.PlayerTotalGames, panel.PlayerTotalWins, panel.PlayerDefeatNumber) = (texts[0], texts[1], texts[2], texts[3], texts[4]);
        (panel.PlayerAveragedDefeat, panel.PlayerWinningRate, panel.PlayerMostDefeat, panel.PlayerNewName) = (texts[5], texts[6], texts[7], texts[8]);
        panel.PlayerMusic = Add<Toggle>("Music", p).gameObject;
        // The passed value is dropped. Host.Click sets isOn before invoking the handler, so the
        // toggle already holds the new state when its handler runs.
        panel.PlayerMusic.GetComponent<Toggle>().onValueChanged = on => panel.OnChangeMusicToggle();
        panel.PlayerSound = Add<Toggle>("Sound", p).gameObject;
        panel.PlayerSound.GetComponent<Toggle>().onValueChanged = on => panel.OnChangeSoundToggle();

        // The same BackButton is given to the change panel below as SettingBackButton.
        setting.BackButton = Button("Back", t, setting.OnClickBack, "IDS_BTN_RETURN");
        Button("Change", t, setting.OnClickChangeButton, "IDS_BTN_CHANGE_HEAD");
        Button("ChangeName", t, setting.OnClickChangeNameButton, "IDS_BTN_CHANGE_NAME");
        setting.BindPanel = Obj("BindPanel", t);
        Button("Bind", setting.BindPanel.transform, setting.OnClickBindButton, "IDS_BTN_BIND");

        PlayerSettingChange change = Add<PlayerSettingChange>("ChangePanel", t);
        // ChangePanel starts hidden, with the settings panel and back button it works with
        // assigned to it.
        setting.ChangePanel = Hidden(change.gameObject);
        (change.SettingBackButton, change.SettingPanel) = (setting.BackButton, panel.gameObject);
        Button("Frames", change.transform, change.SetHeadFrame, "IDS_BTN_FRAMES");
        Button("Heads", change.transform, change.SetHead, "IDS_BTN_HEADS");
        // This Back calls change.BackButton, a method of the change panel, not setting.BackButton,
        // the GameObject.
        Button("Back", change.transform, change.BackButton, "IDS_BTN_RETURN");
        change.HeadFrameScrollView = Obj("FrameList", change.transform);
        // The frame list starts shown and the head list hidden.
        change.HeadScrollView = Hidden(Obj("HeadList", change.transform));
        change.ConfirmHeadFramePanel = Obj("ConfirmFrame", change.transform);
        change.ConfirmHeadPanel = Obj("ConfirmHead", change.transform);
        setting.ChangeNamePanel = Hidden(Text("ChangeNamePanel", t, "", "IDS_BTN_CHANGE_NAME").gameObject);
    }

    /// <summary>
    /// Builds the avatar: a background image plus frame and head images, each in its own panel.
    /// </summary>
    static PlayerHeadGray Avatar(string name, Transform parent)
    {
        PlayerHeadGray head = Add<PlayerHeadGray>(name, parent);
        // The material is a new one named UGUI_GARY.
        head.UGUI_GARY = new Material { name = "UGUI_GARY" };
        head.BG = Add<Image>("BG", head.transform);
        head.HeadFramePanel = Obj("HeadFramePanel", head.transform);
        head.HeadPanel = Obj("HeadPanel", head.transform);
        head.HeadFrame = Add<Image>("HeadFrame", head.HeadFramePanel.transform);
        head.Head = Add<Image>("Head", head.HeadPanel.transform);
        // GrayImage lists the background, frame and head images in that order.
        head.GrayImage = new[] { head.BG, head.HeadFrame, head.Head };
        return head;
    }
}
