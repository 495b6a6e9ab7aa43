// The end of a game (a loss, the dust special, the boss, the score upload, pause, the ending
// buttons), the FPS counter, the app link and the leaderboard dump, through the example's scenes.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndTests : GameTest
{
    [Fact]
    public void MonstersTakeHeartsUntilTheGameIsLost()
    {
        Menu();
        Play();
        // One point is scored first, so the final score checked at the end reads 1.
        EngineHost.Run(() => GameManager.instance.AddScore(true));
        Until(() => Hearts() != "Full Full Full", 12);
        // the first wave's three monsters arrive together: one heart, the rest fall in the immune window
        Assert.Equal("Full Full Blank", Hearts());
        Assert.Empty(Monsters());
        Assert.True(Find("GetHit").GetComponent<Animator>().GetBool("GetHit"));
        Assert.True(Playing("GetHitClip"));
        Assert.Equal("คอมโบ x 0", Text("ComboAmountText"));
        Until(() => Hearts() == "Blank Blank Blank", 15);
        // The two waits bracket the ending's delay: it is absent 2.9 seconds after the last heart
        // goes and present by 3.1.
        Wait(2.9f);
        Assert.Null(Find("Ending"));
        Wait(0.2f);
        Assert.Equal("คะแนนรวม 1", Text("FinalScore"));
        Assert.False(Find("Ending").GetComponent<Animator>().GetBool("Win"));
        Assert.Empty(Monsters());
    }

    [Fact]
    public void ALostGameStaysLostAndSpawnsNoMore()
    {
        Menu();
        Play(stages => stages[0].Insert(0, Row(WaveData.MonsterType.krasueGreen, WaveData.SpawnPointType.random, 3, 0, 19, 10)));
        for (int i = 0; i < 3; i++)
        {
            // Three losses 2.1 seconds apart take the three hearts and end the game.
            EngineHost.Run(() => GameManager.instance.LoseHP());
            Wait(2.1f);
        }
        // the wave's three spawns were still waiting when the last heart went
        Wait(4);
        Assert.Empty(Monsters());
        // A fourth loss after the game is over must not end it again, so Update Finish is logged
        // just once.
        EngineHost.Run(() => GameManager.instance.LoseHP());
        Wait(3.1f);
        Assert.Single(EngineHost.Log, l => l == "Update Finish");
    }

    [Fact]
    public void FullDustMeterFreezesThenSlowsTime()
    {
        Menu();
        Play();
        TrailRenderer trail = Find("SlashPoint").GetComponent<TrailRenderer>();
        Image meter = Find("DustAmount").GetComponent<Image>();
        EngineHost.Run(() => { for (int i = 0; i < 19; i++) GameManager.instance.AddScore(true); });
        // Clicked with 19 points the button does nothing: time runs on and the option panel stays.
        Click("DustButton");
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(Find("OptionPanel"));
        // The 20th point fills the meter to exactly 1 and brings up the dust image effect.
        EngineHost.Run(() => GameManager.instance.AddScore(true));
        Assert.Equal(1f, meter.fillAmount);
        Assert.NotNull(Find("DustImageEffect"));
        Click("DustButton");
        Assert.Null(Find("OptionPanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("DustEffect(Clone)"));
        // Time stays frozen for between 2.4 and 2.6 seconds after the click, then drops to 0.3;
        // the trail time follows, 0.2 × 0.3 = 0.06.
        Wait(2.4f);
        Assert.Equal(0, Time.timeScale);
        Wait(0.2f);
        Assert.Equal(0.3f, Time.timeScale);
        Assert.Equal(0.06f, trail.time, 4);
        // The slow phase ends between 12.3 and 12.6 seconds after the click (2.4 + 0.2 + 9.7, then
        // + 0.3), restoring time, the 0.2 trail, the panel and an empty meter.
        Wait(9.7f);
        Assert.Equal(0.3f, Time.timeScale);
        Wait(0.3f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.2f, trail.time, 4);
        Assert.NotNull(Find("OptionPanel"));
        Assert.Equal(0f, meter.fillAmount);
        Assert.Null(Find("DustImageEffect"));
    }

    [Fact]
    public void BossHitsScoreAfterFiveSecondsAndWinTheGame()
    {
        Menu();
        Play(BossFirst);
        Until(() => Find("KrasueBoss(Clone)") != null, 30);
        Transform boss = Find("KrasueBoss(Clone)").transform;
        // The boss enters at local y 50 and has come down to 31 by the time slow motion starts.
        Assert.Equal(50, boss.localPosition.y, 1);
        Until(() => Time.timeScale == 0.3f, 8);
        Assert.Equal(31, boss.localPosition.y, 1);
        Assert.True(Find("Main Camera").GetComponent<Animator>().GetBool("Boss"));
        for (int i = 0; i < 2; i++)
        {
            // Alternating slashes on the boss and at (25, 25, 0) give two hits, shown as +2 below.
            Slash(boss.position);
            Slash(new Vector3(25, 25, 0));
        }
        Assert.Equal("+2", Text("BossHitText"));
        // The hits reach the score only late: still 0 after 4.5 seconds of waiting, 2 after 5,
        // when the boss is gone but time is still slowed.
        Wait(4.5f);
        Assert.Equal("0", Text("ScoreText"));
        Wait(0.5f);
        Assert.Equal("2", Text("ScoreText"));
        Assert.Null(Find("KrasueBoss(Clone)"));
        Assert.Equal(0.3f, Time.timeScale);
        // Normal time returns within another 1.8 seconds, and the ending then shows a win.
        Wait(1.8f);
        Assert.Equal(1, Time.timeScale);
        Until(() => Find("Ending") != null, 4);
        Assert.True(Find("Ending").GetComponent<Animator>().GetBool("Win"));
        Assert.Equal("คะแนนรวม 2", Text("FinalScore"));
    }

    [Fact]
    public void GameEndUploadsOnlyNewBestScores()
    {
        string allTime = "{\"User\":{\"u1\":{\"Name\":\"Ann Lee\",\"Score\":10}},\"Leaderboard\":[{\"Id\":\"u1\",\"Name\":\"Ann Lee\",\"Score\":10}]}";
        File.WriteAllText(DatabaseFile, "{\"AllTime\":" + allTime + "}");
        Menu();
        Play();
        // A game worth 3 is below u1's all-time 10, so AllTime must come back unchanged, while
        // Weekly gets 3 as u1's first entry and leaderboard row.
        EngineHost.Run(() => { for (int i = 0; i < 3; i++) GameManager.instance.AddScore(true); });
        Until(() => Logged("Update Finish"), 30);
        JsonNode db = JsonNode.Parse(File.ReadAllText(DatabaseFile));
        Assert.True(JsonNode.DeepEquals(JsonNode.Parse(allTime), db["AllTime"]));
        Assert.Equal("{\"Name\":\"Ann Lee\",\"Score\":3}", db["Weekly"]["User"]["u1"].ToJsonString());
        Assert.Equal("[{\"Id\":\"u1\",\"Name\":\"Ann Lee\",\"Score\":3}]", db["Weekly"]["Leaderboard"].ToJsonString());
    }

    [Fact]
    public void PauseFreezesTheGameUntilClickedAgain()
    {
        Menu();
        Play();
        Wait(5);
        Click("PauseButton");
        Transform monster = Monsters().First().transform;
        Vector3 at = monster.position;
        Assert.Equal(0, Time.timeScale);
        Assert.False(Cuts());
        Wait(5);
        Assert.Equal(at, monster.position);
        Assert.Equal("Full Full Full", Hearts());
        Click("PauseButton");
        Assert.Equal(1, Time.timeScale);
        // Cuts itself runs about 0.1 seconds of frames, which is what lets the unpaused monster
        // move before the last check.
        Assert.True(Cuts());
        Assert.NotEqual(at, monster.position);
    }

    [Fact]
    public void EndingButtonsRestartOrLeaveTheGame()
    {
        Menu();
        Play();
        EngineHost.Run(() => GameManager.instance.AddScore(true));
        Until(() => Find("ResetButton") != null, 30);
        Click("PauseButton");
        Click("ResetButton");
        // Reset restores normal time and stops the gameplay music at once; the TestFPS scene
        // reload follows within 0.1 seconds, with 0 points and full hearts.
        Assert.Equal(1, Time.timeScale);
        Assert.False(Playing("GameplayMusicClip"));
        Wait(0.1f);
        Assert.Equal("TestFPS", EngineHost.SceneName);
        Assert.Equal("0", Text("ScoreText"));
        Assert.Equal("Full Full Full", Hearts());
        Assert.Null(Find("Ending"));
        // The reloaded game's waves must be started again before the second ending can come.
        StartWaves();
        Until(() => Find("ExitButton") != null, 30);
        Click("PauseButton");
        Click("ExitButton");
        Assert.Equal(1, Time.timeScale);
        // Exit loads MainMenu straight away; within 2.4 seconds the menu logs in again, shows the
        // start button and LoginComplete reads 1.
        Assert.Equal("MainMenu", EngineHost.SceneName);
        Wait(2.4f);
        Assert.True(Logged("logined"));
        Assert.NotNull(Find("Canvas_UI/Button_Panel/SecondPanel/StartButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("LoginComplete"));
    }

    [Fact]
    public void FpsCounterShowsTheFrameRateAndReloads()
    {
        EngineHost.Start("TestFPS");
        Wait(1);
        // Simulated frames are exactly 1/60 second apart, so one second holds 60 frames and the
        // shown rate must land in 55 to 60.
        Assert.InRange(int.Parse(Text("FPSText")), 55, 60);
        TestFPS counter = Only<TestFPS>();
        Click("ReloadButton");
        Wait(0.1f);
        // The reload destroys the old counter, which then compares equal to null; the new one
        // starts at 0 and reaches the same rate after a second.
        Assert.True(counter == null);
        Assert.Equal("0", Text("FPSText"));
        Wait(1);
        Assert.InRange(int.Parse(Text("FPSText")), 55, 60);
    }

    [Fact]
    public void AppLinkMenuPrintsTheLink()
    {
        // The expected link is set in this variable and cleared in finally so later tests don't
        // see it.
        Environment.SetEnvironmentVariable("FB_APP_LINK", "app://game/7");
        try
        {
            EngineHost.Start("AppLinks");
            EngineHost.RunFrame();
            Assert.Equal(new[] { "Get App Link" }, EngineHost.GuiLabels);
            Click("Get App Link");
            Assert.True(Logged("{\"url\":\"app://game/7\"}"));
        }
        finally { Environment.SetEnvironmentVariable("FB_APP_LINK", null); }
    }

    [Fact]
    public void LeaderboardDumpPrintsAllTimeThenWeekly()
    {
        // A's 5 comes before B's 9 in the file, so the expected B-then-A order shows the all-time
        // list is ranked by score, and the weekly list restarts at rank 1.
        File.WriteAllText(DatabaseFile, "{\"AllTime\":{\"Leaderboard\":[{\"Id\":\"a\",\"Name\":\"A\",\"Score\":5},"
            + "{\"Id\":\"b\",\"Name\":\"B\",\"Score\":9}]},\"Weekly\":{\"Leaderboard\":[{\"Id\":\"c\",\"Name\":\"C\",\"Score\":7}]}}");
        Menu();
        EngineHost.Run(() => UserManager.instance.StartCoroutine(UserManager.instance.Test()));
        Wait(0.1f);
        Assert.Equal(new[] { "Rank = 1\tName = B\tScore = 9", "Rank = 2\tName = A\tScore = 5", "Rank = 1\tName = C\tScore = 7" },
            EngineHost.Log.Where(l => l.StartsWith("Rank")));
    }

    static bool Playing(string clip)
    {
        // True when any AudioSource in the scene is playing a clip of that name.
        return EngineHost.Objects.SelectMany(go => go.GetComponents<AudioSource>()).Any(s => s.isPlaying && s.clip.name == clip);
    }

    // Holds the button down for a few frames away from the monsters: true when the cut trail starts.
    static bool Cuts()
    {
        EngineHost.SetMouse(new Vector3(100, 1000, 0), true);
        EngineHost.RunSeconds(0.1f);
        bool emitting = Find("SlashPoint").GetComponent<TrailRenderer>().emitting;
        // Releasing and running one frame delivers the button-up, so the next press starts as a
        // fresh down.
        EngineHost.SetMouse(new Vector3(100, 1000, 0), false);
        EngineHost.RunFrame();
        return emitting;
    }
}
