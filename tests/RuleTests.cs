// The rules of play and of the boards: combo tiers, quick-time bonus, hp, the kept time scale, the
// leaderboard transactions, sorting and ranks, and scores kept only when higher.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rule tests that call GameManager and UserManager directly and read the result from the score
/// texts, the hearts and the database file.
/// </summary>
public class RuleTests : GameTest
{
    [Theory]
    [InlineData(9, 9, 1)]
    [InlineData(10, 11, 2)]
    [InlineData(20, 32, 3)]
    [InlineData(30, 63, 4)]
    public void ComboTiersMultiplyKillsAndBossHits(int combo, int score, int tier)
    {
        EngineHost.Start("TestFPS");
        // The multiplier is 1 below combo 10, 2 from 10, 3 from 20 and 4 from 30, applied to the
        // kill that reaches the combo: combo 20 gives 9 plus 10 times 2 plus 3, so 32.
        Game(g => { for (int i = 0; i < combo; i++) g.AddScore(true); });
        Assert.Equal(score.ToString(), Text("ScoreText"));
        Assert.Equal("คอมโบ x " + combo, Text("ComboAmountText"));
        Assert.Equal("(คะแนนคูณ" + tier + ")", Text("ComboBonusText"));
        Assert.Equal(tier - 1, new[] { 1, 2, 3 }.Count(i => Find("ScoreParticle" + i) != null));
        // Two boss hits are paid at the current multiplier, 2 times the tier.
        Game(g => { g.AddBossHit(); g.AddBossHit(); g.AddScoreFromBoss(); });
        Assert.Equal((score + 2 * tier).ToString(), Text("ScoreText"));
        // AddScore(false) adds a flat 1 and resets the combo to 0 and the multiplier to 1.
        Game(g => g.AddScore(false));
        Assert.Equal((score + 2 * tier + 1).ToString(), Text("ScoreText"));
        Assert.Equal("คอมโบ x 0", Text("ComboAmountText"));
        Assert.Equal("(คะแนนคูณ1)", Text("ComboBonusText"));
    }

    [Theory]
    [InlineData(2, 0)]
    [InlineData(3, 3)]
    public void QuickTimePaysItsHitsFromThreeHitsOnce(int hits, int bonus)
    {
        EngineHost.Start("TestFPS");
        // AddBonus pays the hits only from three on, and the second call pays nothing: 3 hits end
        // at 6, 2 hits at 2 with no popup.
        Game(g => { for (int i = 0; i < hits; i++) g.AddScore(false); g.AddBonus(); g.AddBonus(); });
        Assert.Equal((hits + bonus).ToString(), Text("ScoreText"));
        string[] popups = EngineHost.Objects.Where(go => go.name == "BonusEffect(Clone)")
            .Select(go => go.GetComponentInChildren<Text>().text).ToArray();
        Assert.Equal(bonus == 0 ? new string[0] : new[] { "สังหาร\nฉับพลัน\n+" + bonus }, popups);
    }

    [Fact]
    public void HitsAreIgnoredForTwoSecondsAndHpStaysWithinZeroToThree()
    {
        Menu();
        Click("StartButton");
        Wait(2.5f);
        // Two losses at once cost one heart: a hit is ignored for two seconds after the last,
        // still at 1.9 seconds and no longer at 2.1.
        Game(g => { g.LoseHP(); g.LoseHP(); });
        Assert.Equal("Full Full Blank", Hearts());
        Wait(1.9f);
        Game(g => g.LoseHP());
        Assert.Equal("Full Full Blank", Hearts());
        Wait(0.2f);
        // From two hearts, two restores stop at three, so one loss leaves two.
        Game(g => { g.RestoreHP(); g.RestoreHP(); g.LoseHP(); });
        Assert.Equal("Full Full Blank", Hearts());
        for (int i = 0; i < 3; i++)
        {
            Wait(2.1f);
            Game(g => g.LoseHP());
        }
        // Three spaced losses take hp from 2 to 0 and no lower; at zero hp neither a score nor a
        // restore changes anything.
        Assert.Equal("Blank Blank Blank", Hearts());
        Game(g => { g.AddScore(true); g.RestoreHP(); });
        Assert.Equal("Blank Blank Blank", Hearts());
        Assert.Equal("0", Text("ScoreText"));
    }

    [Fact]
    public void PauseInSlowMotionResumesAtTheSlowScale()
    {
        Menu();
        Play(BossFirst);
        // With the boss stage first, waits up to 40 seconds for the 0.3 slow motion; pausing sets
        // 0 and unpausing must give 0.3 back, not 1.
        Until(() => Time.timeScale == 0.3f, 40);
        Click("PauseButton");
        Assert.Equal(0, Time.timeScale);
        Wait(6);
        Click("PauseButton");
        Assert.Equal(0.3f, Time.timeScale);
        Wait(4.5f);
        Assert.NotNull(Find("KrasueBoss(Clone)"));
        Wait(1);
        Assert.Null(Find("KrasueBoss(Clone)"));
        Wait(2);
        Assert.Equal(1, Time.timeScale);
    }

    // A board of `others` rows (p0.. scoring 100..) and the user's row at `own` (none at 0); a new
    // best of `score`, then the board's size, its lowest score and whether the new score is on it.
    [Theory]
    [InlineData("AllTime", 100, 0, 150, 100, 101, true)]
    [InlineData("Weekly", 100, 0, 150, 100, 101, true)]
    [InlineData("AllTime", 100, 0, 50, 100, 100, false)]
    [InlineData("Weekly", 100, 0, 50, 100, 100, false)]
    [InlineData("AllTime", 99, 120, 130, 100, 100, true)]
    [InlineData("Weekly", 99, 120, 130, 100, 100, true)]
    [InlineData("AllTime", 3, 60, 70, 4, 70, true)]
    [InlineData("Weekly", 3, 60, 70, 4, 70, true)]
    public void LeaderboardKeepsTheBestHundredOncePerUser(string board, int others, int own, int score, int size, int lowest, bool listed)
    {
        // Other rows score 100 upward; 100 of them plus a new 150 keeps 100 rows without the 100,
        // so the lowest is 101; 99 rows and u1's 120 raised to 130 keep one u1 row at 130.
        var rows = new JsonArray(Enumerable.Range(0, others).Select(i => Row("p" + i, 100 + i)).ToArray());
        if (own > 0) rows.Add(Row("u1", own));
        File.WriteAllText(DatabaseFile, new JsonObject { [board] = new JsonObject { ["Leaderboard"] = rows } }.ToJsonString());
        // The caps are static fields shared by all tests, so both are put back in finally even
        // when the upload fails.
        int allTime = GameConstant.LEADERBOARD_ALLTIMEAMOUNT, weekly = GameConstant.LEADERBOARD_WEEKLYAMOUNT;
        // the other board's cap out of reach: each transaction must read its own cap
        if (board == "AllTime") GameConstant.LEADERBOARD_WEEKLYAMOUNT = 1000;
        else GameConstant.LEADERBOARD_ALLTIMEAMOUNT = 1000;
        try
        {
            Menu();
            Upload(score);
        }
        finally
        {
            GameConstant.LEADERBOARD_ALLTIMEAMOUNT = allTime;
            GameConstant.LEADERBOARD_WEEKLYAMOUNT = weekly;
        }
        // The database file is read back after the upload.
        JsonNode[] result = JsonNode.Parse(File.ReadAllText(DatabaseFile))[board]["Leaderboard"].AsArray().ToArray();
        Assert.Equal(size, result.Length);
        Assert.Equal(lowest, result.Min(r => (int)r["Score"]));
        Assert.Equal(listed ? new[] { score } : new int[0], result.Where(r => (string)r["Id"] == "u1").Select(r => (int)r["Score"]));
    }

    [Fact]
    public void BoardsAreSortedAndRankedAndAnUnrankedUserShowsADash()
    {
        File.WriteAllText(DatabaseFile, new JsonObject
        {
            ["AllTime"] = new JsonObject { ["Leaderboard"] = new JsonArray(Row("a", 5), Row("b", 9), Row("c", 7)) },
            ["Weekly"] = new JsonObject
            {
                ["Leaderboard"] = new JsonArray(Row("u1", 4), Row("d", 8)),
                ["User"] = new JsonObject { ["u1"] = new JsonObject { ["Name"] = "Ann Lee", ["Score"] = 4 } }
            }
        }.ToJsonString());
        Menu();
        Click("ScoreButton");
        Wait(0.1f);
        // Rows use the Id as name, so u1's weekly row shows u1 while the own slot shows the stored
        // user name with rank 2.
        Assert.Equal("อันดับ 1 d 8 NameA01|อันดับ 2 u1 4 NameB01", Rows());
        Assert.Equal("อันดับ 2 Ann Lee 4 NameA01", Slot(Find("Canvas_UI/ScoreBoard/MyScore").transform));
        Click("AllTimeButton");
        Assert.Equal("อันดับ 1 b 9 NameA01|อันดับ 2 c 7 NameB01|อันดับ 3 a 5 NameA01", Rows());
        // u1 has no all-time row, so the own slot shows a dash and 0.
        Assert.Equal("- Ann Lee 0 NameA01", Slot(Find("Canvas_UI/ScoreBoard/MyScore").transform));
    }

    [Fact]
    public void OnlyAHigherScoreIsWritten()
    {
        File.WriteAllText(DatabaseFile, "{\"AllTime\":{\"User\":{\"u1\":{\"Name\":\"Ann Lee\",\"Score\":20}}},"
            + "\"Weekly\":{\"User\":{\"u1\":{\"Name\":\"Ann Lee\",\"Score\":30}}}}");
        string before = File.ReadAllText(DatabaseFile);
        Menu();
        // Equal scores write nothing: uploading 20 leaves the file unchanged byte for byte.
        Upload(20);
        Assert.Equal(before, File.ReadAllText(DatabaseFile));
        // 30 only beats the all-time 20: that user score is raised and an all-time leaderboard row
        // added, while the weekly node stays exactly as stored.
        Upload(30);
        JsonNode db = JsonNode.Parse(File.ReadAllText(DatabaseFile));
        Assert.Equal("{\"User\":{\"u1\":{\"Name\":\"Ann Lee\",\"Score\":30}}}", db["Weekly"].ToJsonString());
        Assert.Equal("{\"Name\":\"Ann Lee\",\"Score\":30}", db["AllTime"]["User"]["u1"].ToJsonString());
        Assert.Equal("[{\"Id\":\"u1\",\"Name\":\"Ann Lee\",\"Score\":30}]", db["AllTime"]["Leaderboard"].ToJsonString());
    }

    static void Game(Action<GameManager> call)
    {
        // Runs the call against GameManager.instance inside EngineHost.Run.
        EngineHost.Run(() => call(GameManager.instance));
    }

    // What the game end does with the score of a logged-in user.
    static void Upload(int score)
    {
        // Clearing the log first means the Update Finish line must come from this upload.
        EngineHost.Log.Clear();
        EngineHost.Run(() => UserManager.instance.StartCoroutine(UserManager.instance.UpdateScoreToServer(score)));
        Wait(0.1f);
        Assert.True(Logged("Update Finish"));
    }

    static JsonObject Row(string id, int score)
    {
        // The name equals the id, so a board row shows the id.
        return new JsonObject { ["Id"] = id, ["Name"] = id, ["Score"] = score };
    }

}
