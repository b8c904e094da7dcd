/*
 * Tests for the message routing, popups, data tables and loading overlay in the Start scene.
 * Replies from the server are brought into the game by stepping frames with Boot.Pump. Observers
 * are added to the shared MessageCenter and removed again at the end.
 */
using System.Threading;
using ProtoCode;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void ReplyReachesEachObserverOfItsCommandOnTheMainThread()
    {
        // Observer c is removed before the request goes out, so only a and b get the reply. a runs
        // on the test's own thread, which shows that replies are dispatched while frames are
        // stepped. The server's round count is at least 10.
        Boot.Scene();
        int first = 0, second = 0, removed = 0, thread = 0;
        Callback_NetMessage_Handle a = data => { first = SocketManager.ProtoBuf_Deserialize<S2CGetPlayerBattlesInfo>(data).sumRoundNum; thread = Thread.CurrentThread.ManagedThreadId; };
        Callback_NetMessage_Handle b = data => second++;
        Callback_NetMessage_Handle c = data => removed++;
        foreach (var handle in new[] { a, b, c }) MessageCenter.Instance.addObsever(ProtocolCommand.protobuf_GetPlayerBattlesInfo, handle);
        MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_GetPlayerBattlesInfo, c);

        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_GetPlayerBattlesInfo, new C2SGetPlayerBattlesInfo());
        Boot.Pump(() => second > 0);
        MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_GetPlayerBattlesInfo, a);
        MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_GetPlayerBattlesInfo, b);

        Assert.True(first >= 10);
        Assert.Equal((1, 0), (second, removed));
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
    }

    [Fact]
    public void GoldPopupShowsGoldAndItsOkClosesItCallingBackOnce()
    {
        Boot.Scene();
        int calls = 0;
        // One step builds the popup showing "X250". Clicking OK prints nothing, removes the popup
        // and calls the callback exactly once.
        UIMessageBox.Instance.PlayGetGold(250, id => calls++);
        EngineHost.Step();
        Assert.Equal("X250", Boot.Get<UILabel>("UIRoot/Popups/UIGetGold(Clone)/Gold").text);
        Assert.Equal("", Host.Execute("click UIRoot/Popups/UIGetGold(Clone)/OK"));
        Assert.Null(Host.Find("UIRoot/Popups/UIGetGold(Clone)"));
        Assert.Equal(1, calls);
    }

    [Fact]
    public void VersionUpdateButtonOpensTheSettingsAddress()
    {
        Boot.Scene("VersionUpdate");
        // The click prints only the OpenURL line with the address from the settings.
        string output = Boot.Output(() => Host.Execute("click UIRoot/VersionUpdate/Update"));
        Assert.Equal("OpenURL https://example.com/game/update", output.Trim());
    }

    [Fact]
    public void DataManagerAnswersFromTheShippedTables()
    {
        Boot.Scene();
        DataManager data = DataManager.Instance;
        // Config values come back as objects and are cast to int or float. GetAwardNum gives 0 for
        // the rank arguments 11 and 0 in the cases tried.
        Assert.Equal(100, (int)data.CurGlobalConfig.getConfig("rank_player_count"));
        Assert.Equal(0.5f, (float)data.CurGlobalConfig.getConfig("robot_bullet_angular_deviation_k"));
        Assert.Equal((1000, 250, 0, 0), (data.rankAwardList.GetAwardNum(1, 1), data.rankAwardList.GetAwardNum(3, 10), data.rankAwardList.GetAwardNum(1, 11), data.rankAwardList.GetAwardNum(2, 0)));
        Assert.Equal("touxiangkuang_lv0", data.itemDataList.GetData("frame_none").icon);
        Assert.Equal("Prefabs/Model/model_cat", data.itemDataList.GetData("model_cat").modelItem);
        Assert.Equal("0.3", data.itemDataList.itemDict["armor_vest"].var2);
    }

    [Fact]
    public void LoadingOverlayShowsUntilStopped()
    {
        Boot.Scene();
        // While it is shown, the overlay appears in the "show" listing as UIRoot/Loading with its
        // text.
        UIMessageBox.Instance.ShowLoadingMessage();
        Assert.Contains("UIRoot/Loading \"Loading...\"", Host.Execute("show"));
        UIMessageBox.Instance.StopLoadingMessage();
        Assert.DoesNotContain("Loading", Host.Execute("show"));
    }
}
