/*
 * Tests for the localize and gray-head components and the console loop of Program.Main, run on the
 * Start scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineTests
{
    [Fact]
    public void UGUILocalizeSetsKeyTextPlusAddtextAtStartAndEachLaterEnable()
    {
        Boot.Scene();
        Text label = Boot.Get<Text>("UIRoot/Main/Title/RankButton/Label");
        Assert.Equal("Rank", label.text);

        // On each enable, the label text is reset to the key's text plus Addtext. This overwrites
        // "changed" with "Rank >".
        UGUILocalize localize = label.GetComponent<UGUILocalize>();
        localize.Addtext = " >";
        label.text = "changed";
        label.gameObject.SetActive(false);
        label.gameObject.SetActive(true);
        Assert.Equal("Rank >", label.text);

        // A component added at run time takes its key from the Text's current content once the
        // next step runs its start.
        GameObject plain = new GameObject("Plain", typeof(Text));
        plain.GetComponent<Text>().text = "IDS_BTN_RANK";
        plain.AddComponent<UGUILocalize>();
        EngineHost.Step();
        Assert.Equal("Rank", plain.GetComponent<Text>().text);
        Assert.Equal("IDS_BTN_RANK", plain.GetComponent<UGUILocalize>().key);
    }

    [Fact]
    public void PlayerHeadGrayGraysAndRestoresAndResetEmptiesPanelsAtFrameEnd()
    {
        Boot.Scene();
        PlayerHeadGray head = Host.Find("UIRoot").transform.Find("Setting/Panel/Avatar").GetComponent<PlayerHeadGray>();
        // Graying gives all three images the UGUI_GARY material, and restoring sets them back to
        // null.
        head.SetGrayColor();
        Assert.All(new[] { head.BG, head.HeadFrame, head.Head }, i => Assert.Same(head.UGUI_GARY, i.material));
        head.RecoveryGrayColor();
        Assert.All(new[] { head.BG, head.HeadFrame, head.Head }, i => Assert.Null(i.material));

        // Reset clears the panels only when the frame ends: one child is still there until the
        // step.
        head.Reset();
        Assert.Equal(1, head.HeadPanel.transform.childCount);
        EngineHost.Step();
        Assert.Equal(0, head.HeadPanel.transform.childCount);
        Assert.Equal(0, head.HeadFramePanel.transform.childCount);
    }

    [Fact]
    public void ExampleShowsStartSceneWaitsAndQuits()
    {
        Boot.Scene();
        float before = Time.time;
        // The commands come from standard input. After "quit" the second "show" is never read, so
        // the Main path is printed once. "wait 1" moves game time about 1 s forward.
        System.Console.SetIn(new System.IO.StringReader("show\nwait 1\nquit\nshow\n"));
        string output = Boot.Output(() => Program.Main(new string[0]));
        Assert.Contains("UIRoot/Main/Title/RankButton/Label \"Rank\"", output);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "UIRoot/Main\n"));
        Assert.InRange(Time.time - before, 1f, 1.1f);
    }
}
