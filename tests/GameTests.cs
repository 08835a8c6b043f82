/*
 * xUnit checks that drive the game only through text commands passed to Runner.Exec, then read its
 * live objects: the GameManager on Canvas, UI texts, saved records and the Social stub's console
 * output. The constructor runs once per test, so each test gets a new STONES_DATA_DIR folder and a
 * cleared sign-in refusal before booting. Tests that change saved records or the refusal do so and
 * then boot again.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test boots the start with a new records folder, reaches the menu and plays typed commands.
/// Placements beyond 6 put a stone off the board at once, leaving one stone a side.
/// </summary>
public class GameTests
{
    public GameTests() {
        // With a new temporary folder per test, records saved by one test, such as a match win,
        // cannot show in another test's menu rates.
        Environment.SetEnvironmentVariable("STONES_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
        // Social.localUser is static and outlives a test, so a refusal left set would make sign-in
        // fail in every later test.
        Social.localUser.refuse = false;
        Boot();
    }

    private static void Boot() {
        Runner.Boot();
        Play("wait 3.4");
    }

    private static void Play(params string[] lines) {
        foreach (string line in lines) {
            Runner.Exec(line);
        }
    }

    private static GameManager Match => GameObject.Find("Canvas").GetComponent<GameManager>();
    private static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    private static Stone My(int i) => Match.btnStones1[i].stone;

    /// <summary>
    /// com is used only for BtnStartVs, and callers pass null with BtnStart, where no command
    /// places the computer's stones. The closing 1.6 s wait matches the one after which
    /// PlacementEndsInTheRoundSetUp finds the player's stone buttons shown.
    /// </summary>
    private static void OneStoneASide(string button, string my, string com) {
        Play(button, "place my " + my, "place my 7 0", "place my 7 2");
        if (button == "click BtnStartVs") {
            Play("place com " + com, "place com -7 0", "place com -7 2");
        }
        Play("wait 1.6");
    }

    [Fact]
    public void BootReachesTheMenu() {
        Assert.Equal(1, Engine.scene);
        Assert.Equal("No Data", Text("winRate"));
    }

    [Fact]
    public void MenuShowsTheSavedRates() {
        DataBase.Data data = Singleton.Instance.db.data;
        (data.wonBestFive, data.lostBestFive) = (2, 1);
        (data.wonWhiteStone, data.lostWhiteStone, data.drawWhiteStone) = (3, 1, 2);
        data.drawBalckStone = 4;
        Singleton.Instance.db.SaveAll();
        Boot();
        Play("click BtnWinningRate");
        // Rates are cut down, not rounded: 2 won and 1 lost give 66, not 67. For white, 3 won, 1
        // lost and 2 drawn give 75%, so draws stay out of the count. Black, with only draws, shows
        // 0% rather than No Data.
        Assert.Equal("66%", Text("winRate"));
        Assert.Equal("75%", Text("white rate"));
        Assert.Equal("0%", Text("black rate"));
        Play("key Escape 3");
        Assert.False(Engine.quit);
        Assert.False(UnityEngine.Object.FindObjectsOfType<MainManager>()[0].panelOn);
    }

    [Fact]
    public void RankShowsTheScoresOnlyWhenSignedIn() {
        Social.localUser.refuse = true;
        Boot();
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Play("click BtnRank");
        Assert.DoesNotContain("Leaderboards", output.ToString());
        Social.localUser.refuse = false;
        // This second click prints without a new boot, so pressing the rank button leads to a new
        // sign-in attempt instead of keeping the refusal from boot.
        Play("click BtnRank");
        // Console.Out is put back before asserting, since a failing assert would skip this line.
        Console.SetOut(console);
        Assert.Contains("Leaderboards", output.ToString());
    }

    [Fact]
    public void PlacementEndsInTheRoundSetUp() {
        Play("click BtnStartVs", "place my -2 -3", "place my 0 -3", "place my 2 -3", "place com -2 3", "place com 0 3");
        Assert.False(Match.isReadyBtnStone);
        Play("place com 2 3");
        Assert.True(Match.isReadyBtnStone);
        Assert.False(Match.uimanager.panelStonePlayer1Pos.activeSelf);
        Assert.Equal(new Vector3(2, 0, 3), Match.btnStones2[2].stone.thisT.position);
        Play("wait 1.6");
        Assert.True(Match.btnStonesParent1.activeSelf);
        Play("shoot my 0 -1 -3", "wait 3");
        Assert.True(Match.btnStonesParent2.activeSelf);
        Assert.Equal(Match.selectedSign.thisT.rotation.eulerAngles.y, Match.btnStones2[0].stone.sign.thisT.rotation.eulerAngles.y, 2);
    }

    [Fact]
    public void AShotThatEndsARoundScores() {
        OneStoneASide("click BtnStartVs", "0 -3", "0 3");
        Play("shoot my 0 0 -3.2 5", "wait 1");
        Assert.Equal(25, Match.myCamera.position.y);
        Play("shoot my 0 0 -6", "wait 3.1");
        Assert.Equal(1, Match.scorePlayer);
        Assert.Equal("1", Text("scorePlayer"));
        Assert.Equal("Winner: Player1", Text("textMatchResult"));
    }

    [Fact]
    public void AShotThatEmptiesBothSidesIsADraw() {
        OneStoneASide("click BtnStartVs", "0 1", "0.7 3.5");
        Play("shoot my 0 0 -2", "wait 3.1");
        Assert.True(Match.uimanager.panelMatchDraw.activeSelf);
        Assert.Equal((0, 0), (Match.scorePlayer, Match.scoreCom));
    }

    [Fact]
    public void AMatchAgainstTheComputerEndsAtThreeRoundWinsAndIsSaved() {
        OneStoneASide("click BtnStart", "0 -3", null);
        // Time.time < 100 stops the loop if the match never ends; while the player's buttons are
        // hidden, the test only waits in 0.1 s steps.
        while (!Match.isGameOver && Time.time < 100) {
            Play(Match.btnStonesParent1.activeSelf ? $"shoot my {Array.FindIndex(Match.btnStones1, b => b.gameObject.activeSelf)} 0 -6" : "wait 0.1");
        }
        Assert.Equal((3, 2), (Match.scorePlayer, Match.scoreCom));
        Assert.True(Match.uimanager.panelResult.activeSelf);
        // A new DataBase reads the records back from the folder, which shows the win was written
        // and not only kept in memory.
        Assert.Equal(1, new DataBase().data.wonBestFive);
    }

    [Fact]
    public void EscapeOpensAndClosesTheExitPanelAndBtnExitLeaves() {
        Play("click BtnStartVs", "key Escape");
        Assert.Equal(1, Match.uimanager.panelState);
        Assert.True(Match.uimanager.panelExit.activeSelf);
        Play("key Escape");
        Assert.Equal(0, Match.uimanager.panelState);
        Assert.False(Match.uimanager.panelExit.activeSelf);
        Play("click BtnExit 2");
        Assert.Equal(1, Engine.scene);
    }

    [Fact]
    public void TheBumperSendsAStoneBackOneAndAHalfTimesAsFast() {
        OneStoneASide("click BtnStartVs", "2 0", "0 4");
        Play("shoot my 0 1 0");
        float before = 0;
        while (My(0).thisR.velocity.x > 0) {
            // before is the speed after one more step of drag. With speed 4, drag 0.5 and
            // deltaTime 0.02, it is 4 × 0.99 = 3.96, so the speed after the bounce must be 5.94,
            // to three decimal places.
            before = My(0).thisR.velocity.magnitude * (1 - My(0).thisR.drag * Time.deltaTime);
            Engine.Step();
        }
        Assert.Equal(1.5f * before, My(0).thisR.velocity.magnitude, 3);
    }

    [Fact]
    public void TheComputersTurnPushesAPlayerStoneOffTheBoard() {
        // The seed fixes the computer's random choices, so its shot hits the player's stone the
        // same way on every run.
        UnityEngine.Random.InitState(3);
        OneStoneASide("click BtnStart", "0 -3", null);
        Play("shoot my 0 0.6 -3", "wait 5");
        Assert.Contains(My(0), Match.deathMyStones);
    }

    [Fact]
    public void TheHurdleCheckPassesOverABlockedPair() {
        Singleton.Instance.db.skillFormat[(int)Singleton.SkillName.checkHurdle].level = 10;
        Play("click BtnStart", "place my -4 -4", "place my 0 -4", "place my 4 -4", "wait 1.6", "shoot my 0 -4 -4.6", "wait 2.5");
        // com0 and my0 are the closest pair, with my1 in the way; com1 and my2 are clear.
        float[] spots = { 0, 1.1f, 0.99f, 0.55f, 4, 2.5f, 0, 0, 4, 4, -4, 4 };
        for (int i = 0; i < 6; i++) {
            // spots holds x, z pairs for my0, my1, my2, com0, com1 and com2. For example, i = 4
            // takes spots[8] and spots[9] and puts com1 at (4, 0, 4).
            Stone stone = (i < 3 ? Match.btnStones1[i] : Match.btnStones2[i - 3]).stone;
            stone.thisT.position = new Vector3(spots[2 * i], 0, spots[2 * i + 1]);
            stone.thisR.velocity = Vector3.zero;
        }
        Play("wait 1");
        // com0 and my0 are 1.1 apart but blocked, so com1 and my2, 1.5 apart, are the pair that
        // gets marked.
        Assert.Same(Match.materialAttacker, Match.btnStones2[1].stone.thisM.material);
        Assert.Same(Match.materialTarget, My(2).thisM.material);
    }
}
