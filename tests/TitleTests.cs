/*
 * These xUnit tests drive the title scene through the Boot and Host helpers. Each test loads the
 * scene, clicks or selects UI objects by their path under UIRoot, and runs frames until a
 * condition holds. It then checks the screens, labels, Photon log output, MessageCenter traffic
 * and PlayerData state. The singletons PlayerData, GameLogicManager and SoundManager persist
 * between tests, as do PlayerPrefs and Application.systemLanguage. So several tests put back the
 * values they change before they assert.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoCode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// The tests treat a failed lookup as the object not being displayed.
    /// </summary>
    static bool Shown(string path) => Host.Find("UIRoot/" + path) != null;

    [Fact]
    public void MainShowsProfileOneModelAndCachesTheKillRanking()
    {
        // Clearing the list makes the pump below wait for a fresh ranking reply rather than pass
        // on data left by an earlier test.
        PlayerData.Instance.currentRankList = new List<RankInfo>();
        Boot.Scene();
        Boot.Pump(() => PlayerData.Instance.currentRankList.Count > 0);
        Assert.Equal("Ann", PlayerData.Instance.currentRankList[0].nickName);
        string[] labels = { "Name", "Level", "Gold", "Diamonds" };
        // Gold is compared with its own string form, so only its formatting is tested, while
        // diamonds are expected to be exactly 35.
        Assert.Equal(new[] { "Tester", "Lv.7", PlayerData.Instance.gold + "", "35" }, labels.Select(l => Boot.Get<UILabel>("UIRoot/Main/Root/" + l).text));
        Assert.Equal(("touxiang_cat", "touxiangkuang_lv3"), (Boot.Get<UISprite>("UIRoot/Main/Root/HeadIcon").spriteName, Boot.Get<UISprite>("UIRoot/Main/Root/HeadFrame").spriteName));

        // This counting observer proves that re-enabling Main reuses the cached ranking instead of
        // asking the server again.
        int asked = 0;
        Callback_NetMessage_Handle count = data => asked++;
        MessageCenter.Instance.addObsever(ProtocolCommand.protobuf_GetCurrentRank, count);
        // The head frame changes before the re-enables, so the HeadFrame assertion shows that each
        // enable re-reads the profile. The value is restored before the assertions so later tests
        // see it unchanged.
        PlayerData.Instance.role_mine.headFrame = "frame_none";
        GameObject main = Host.Find("UIRoot/Main");
        // Three disable/enable cycles check that repeated enables never stack extra preview
        // models.
        for (int i = 0; i < 3; i++)
        {
            main.SetActive(false);
            main.SetActive(true);
        }
        for (int i = 0; i < 20; i++) Host.Execute("wait 0.01");
        // The observer is removed before asserting, so a failing assertion cannot leave it
        // registered for later tests.
        MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_GetCurrentRank, count);
        PlayerData.Instance.role_mine.headFrame = "frame_gold";
        Assert.Equal(0, asked);
        Assert.Equal(1, Host.Find("UIRoot/Main/Model/Preview").transform.childCount);
        Assert.False(Shown("Main/Root/HeadFrame"));
    }

    [Fact]
    public void OnlineEntersTheLobbyWithRegionAndClosingLeavesIt()
    {
        Boot.Scene();
        string printed = Boot.Output(() =>
        {
            Boot.Get<UIEventListener>("UIRoot/Main/Root/Online").onClick(null);
            // The loading screen must already be visible straight after the click, before any
            // frames run.
            Assert.True(Shown("Loading"));
            Boot.Idle();
        });
        Assert.Contains("EnterLobby: region " + (int)PlayerData.Instance.photonRegion + ", app id " + PlayerData.Instance.photonAppId, printed);
        // The lobby's Time label is expected to read 2 once the lobby is entered.
        Assert.Equal("2", Boot.Get<UILabel>("UIRoot/Main/Lobby/Time").text);
        Host.Execute("click UIRoot/Main/Lobby/Close");
        Boot.Pump(() => !Shown("Main/Lobby"));
    }

    [Fact]
    public void BattleBeginStoresTheRoomAndJoinsItAndARestartedGameMatchesByItself()
    {
        Boot.Scene();
        // The restart flag is set before a second scene load, and that second load's output is
        // captured to see the restart path match by itself.
        GameLogicManager.Instance.isRestGame = true;
        string printed = Boot.Output(() =>
        {
            Boot.Scene();
            Boot.Pump(() => Shown("Main/Room"));
        });
        Assert.False(GameLogicManager.Instance.isRestGame);
        PlayerData data = PlayerData.Instance;
        // Exactly one lobby entry is expected, so the restart must not enter the lobby twice.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(printed, "EnterLobby"));
        Assert.Contains("Photon: joined room " + data.roomName, printed);
        // Six seats in total means one real player plus five robots, with the player at position
        // 0.
        Assert.Equal((0, 1, 6, 5), (data.roomPos, data.roomPlayerCount, data.roomSumNum, data.robotNum));
        Assert.False(Shown("Main/Lobby") || Shown("Main/Root") || Shown("Main/Model"));
        // One engine step lets the battle build the local player's role under Battle/Roles.
        EngineHost.Step();
        Assert.NotNull(Host.Find("Battle/Roles/Tester"));
    }

    [Fact]
    public void StoreRankAndHeadOpenTheirScreens()
    {
        // HeadIcon opens the Setting screen, unlike the other two buttons, which open the screen
        // of the same name.
        foreach (var (button, screen) in new[] { ("Store", "Store"), ("Rank", "Rank"), ("HeadIcon", "Setting") })
        {
            // The scene is reloaded on each pass, so a screen opened by the previous button cannot
            // linger.
            Boot.Scene();
            Host.Execute("click UIRoot/Main/Root/" + button);
            // Exactly one of the five screens must be found, which also means Main is hidden.
            Assert.Equal(new[] { screen }, new[] { "Main", "Store", "Rank", "Setting", "Bind" }.Where(Shown));
            Boot.Idle();
        }
    }

    [Fact]
    public void SettingsPanelsAndButtons()
    {
        Boot.Scene();
        UIManager.Instance.OpenUI(EnumUIType.Setting);
        Boot.Idle();
        Assert.True(Shown("Setting/BindPanel"));
        Host.Execute("click UIRoot/Setting/BindPanel/Bind");
        Assert.True(Shown("Bind") && !Shown("Setting"));
        // The Account login is stored before opening and Fast only after. The hidden bind panel
        // therefore shows that the panel reads the login method at open time.
        PlayerPrefs.SetString("LastLoginInfo", "{\"loginMethod\":\"Account\"}");
        UIManager.Instance.OpenUI(EnumUIType.Setting);
        PlayerPrefs.SetString("LastLoginInfo", "{\"loginMethod\":\"Fast\"}");
        Assert.False(Shown("Setting/BindPanel"));

        Host.Execute("click UIRoot/Setting/ChangeName");
        Assert.True(Shown("Setting/ChangeNamePanel"));
        // For a button that is not interactable, Host.Execute returns a message instead of
        // clicking.
        Assert.Equal("Back is not interactable", Host.Execute("click UIRoot/Setting/Back"));
        // Back is forced on here so the test can check that opening the change panel turns it off
        // again.
        Boot.Get<Button>("UIRoot/Setting/Back").interactable = true;
        Host.Execute("click UIRoot/Setting/Change");
        Assert.False(Boot.Get<Button>("UIRoot/Setting/Back").interactable);
        Assert.True(Shown("Setting/ChangePanel/FrameList") && !Shown("Setting/ChangePanel/HeadList"));
        Host.Execute("click UIRoot/Setting/ChangePanel/Heads");
        Assert.True(!Shown("Setting/ChangePanel/FrameList") && Shown("Setting/ChangePanel/HeadList"));
        Host.Execute("click UIRoot/Setting/ChangePanel/Frames");
        Assert.True(Shown("Setting/ChangePanel/FrameList") && !Shown("Setting/ChangePanel/HeadList"));

        // The icon is dog only while Back is clicked. Finding the dog clone and no cat clone shows
        // that closing the panel rebuilds the avatar from the current icon.
        PlayerData.Instance.role_mine.headIcon = "head_dog";
        Host.Execute("click UIRoot/Setting/ChangePanel/Back");
        PlayerData.Instance.role_mine.headIcon = "head_cat";
        Assert.False(Shown("Setting/ChangePanel"));
        Assert.True(Shown("Setting/Panel/Avatar/HeadPanel/head_dog(Clone)") && !Shown("Setting/Panel/Avatar/HeadPanel/head_cat(Clone)"));
        Assert.True(Boot.Get<Button>("UIRoot/Setting/Back").interactable);
        Host.Execute("click UIRoot/Setting/Back");
        Assert.True(Shown("Main") && !Shown("Setting"));
    }

    [Fact]
    public void ProfileShowsAvatarAndStatisticsWithRoundedRates()
    {
        Boot.Scene();
        bool loadingAtReply = false;
        // This records whether the loading screen was still up when the battle-info reply arrived.
        Callback_NetMessage_Handle check = data => loadingAtReply = Shown("Loading");
        MessageCenter.Instance.addObsever(ProtocolCommand.protobuf_GetPlayerBattlesInfo, check);
        Host.Execute("click UIRoot/Main/Root/HeadIcon");
        Boot.Idle();
        MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_GetPlayerBattlesInfo, check);
        Assert.True(loadingAtReply);
        Assert.True(Shown("Setting/Panel/Avatar/HeadFramePanel/frame_gold(Clone)") && Shown("Setting/Panel/Avatar/HeadPanel/head_cat(Clone)"));
        string[] texts = { "Level", "Name", "Games", "Wins", "Kills", "AverageKills", "WinRate", "MostKills" };
        string[] Texts() => texts.Select(t => Boot.Get<Text>("UIRoot/Setting/Panel/" + t).text).ToArray();
        Assert.Equal(new[] { "LV 7", "Tester" }, Texts().Take(2));
        Assert.Matches("^[0-9]+$", Texts()[2]);

        // Worked cases: 25 kills over 10 games gives 2.50 and 3 of 10 wins gives 30%. 7 over 3
        // gives 2.33, and 1 of 3 (33.3%) is expected as 34%, so the rate is rounded up. Zero games
        // must give 0 and 0%.
        foreach (var (rounds, wins, kills, average, rate) in new[] { (10, 3, 25, "2.50", "30%"), (3, 1, 7, "2.33", "34%"), (0, 0, 0, "0", "0%") })
        {
            MemoryStream body = new MemoryStream();
            ProtoBuf.Serializer.Serialize(body, new S2CGetPlayerBattlesInfo { sumRoundNum = rounds, winNum = wins, killNum = kills, maxKillNum = 4 });
            // The serialized reply is dispatched directly, bypassing the network, so the panel
            // updates from it.
            MessageCenter.Instance.Dispatch(ProtocolCommand.protobuf_GetPlayerBattlesInfo, body.ToArray());
            Assert.Equal(new[] { rounds + "", wins + "", kills + "", average, rate, "4" }, Texts().Skip(2));
        }
    }

    [Fact]
    public void MusicAndSoundTogglesSwitchTheSoundManager()
    {
        Boot.Scene();
        UIManager.Instance.OpenUI(EnumUIType.Setting);
        Boot.Idle();
        Host.Execute("click UIRoot/Setting/Panel/Music");
        // Clicking Music turns only music off and leaves sound on.
        Assert.Equal((false, true), (SoundManager.Instance.isMusicOn, SoundManager.Instance.isSoundOn));
        Host.Execute("click UIRoot/Setting/Panel/Sound");
        Host.Execute("click UIRoot/Setting/Panel/Music");
        Assert.Equal((true, false), (SoundManager.Instance.isMusicOn, SoundManager.Instance.isSoundOn));
        // The last click turns sound back on, so both switches end as they began.
        Host.Execute("click UIRoot/Setting/Panel/Sound");
    }

    [Fact]
    public void RegionPopupFollowsLanguageAndAChangeIsConfirmedByTheServer()
    {
        // Each language sets the server box width and x offset, and the height stays 50. Chinese
        // gets a narrower box shifted 100 units left.
        foreach (var (language, width, x) in new[] { (SystemLanguage.Spanish, 324, 0f), (SystemLanguage.Chinese, 120, -100f), (SystemLanguage.Thai, 264, 0f), (SystemLanguage.English, 284, 0f) })
        {
            Application.systemLanguage = language;
            Boot.Scene();
            Assert.Equal((width, 50, x), (Boot.Get<UISprite>("UIRoot/Main/Root/Server/Box").width, Boot.Get<UISprite>("UIRoot/Main/Root/Server/Box").height, Host.Find("UIRoot/Main/Root/Server").transform.localPosition.x));
        }
        EngineHost.Step();
        Assert.Equal(new[] { "Europe", "America", "Asia" }, Boot.Get<UIPopupList>("UIRoot/Main/Root/Server/Box/List").items);
        // The other region is the next one, wrapping modulo 3, so Asia (2) becomes Europe (0).
        EnumPhotonRegion current = PlayerData.Instance.photonRegion, other = (EnumPhotonRegion)(((int)current + 1) % 3);
        Assert.Equal(new[] { "Europe", "America", "Asia" }[(int)current], Boot.Get<UILabel>("UIRoot/Main/Root/Server/Box/Name").text);

        // Selecting the current region's localized name is not a change and must not show the
        // loading screen.
        Host.Execute("select UIRoot/Main/Root/Server/Box/List " + Localization.Get(new[] { "IDS_NAME_SEVER_EU", "IDS_NAME_SEVER_AMERICA", "IDS_NAME_SEVER_ASIA" }[(int)current]));
        Assert.False(Shown("Loading"));
        string printed = Boot.Output(() =>
        {
            Host.Execute("select UIRoot/Main/Root/Server/Box/List " + new[] { "Europe", "America", "Asia" }[(int)other]);
            Boot.Idle();
        });
        Assert.Contains("Photon: disconnected", printed);
        // A real change updates the region and its app id, stores the region index in PlayerPrefs
        // and relabels the box.
        Assert.Equal((other, new[] { "eu-app-id", "america-app-id", "asia-app-id" }[(int)other]), (PlayerData.Instance.photonRegion, PlayerData.Instance.photonAppId));
        Assert.Equal((int)other, PlayerPrefs.GetInt("photonRegion"));
        Assert.Equal(new[] { "Europe", "America", "Asia" }[(int)other], Boot.Get<UILabel>("UIRoot/Main/Root/Server/Box/Name").text);
    }
}
