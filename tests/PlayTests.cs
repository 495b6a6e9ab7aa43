// The game: waves, slashing, the quick-time bonus, the frog, effects, and the spawn rules.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameConstant.MovingStyle;
using static WaveData.MonsterType;
using Point = WaveData.SpawnPointType;

/// <summary>
/// Play tests; most start from the menu into the game with the first stage's rows rewritten, then
/// act through the mouse and frames.
/// </summary>
public class PlayTests : GameTest
{
    // From the menu into the game, the first stage cut to its first keep rows and then rows.
    static void Begin(int keep, params WaveData[] rows)
    {
        Menu();
        Play(stages =>
        {
            // keep counts rows from the front: Begin(0, rows) runs only the given rows, Begin(1)
            // keeps the first row and appends the rest.
            stages[0].RemoveRange(keep, stages[0].Count - keep);
            stages[0].AddRange(rows);
        });
    }

    /// <summary>
    /// The range's upper end is exclusive (the mask test turns 3 to 15 into points 3 to 14), so
    /// point to point + 1 places the single monster exactly at point.
    /// </summary>
    static WaveData One(WaveData.MonsterType type, int point) { return Row(type, Point.random, 1, point, point + 1); }

    static IEnumerable<Transform> Tree(Transform t)
    {
        // The transform itself, then all its descendants depth first.
        return new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Tree(t.GetChild(i))));
    }

    /// <summary>
    /// Position of the first part with that tag, used as a slash target.
    /// </summary>
    static Vector3 Part(MonsterController m, string tag) { return Tree(m.transform).First(t => t.CompareTag(tag)).position; }

    static void KillAll() { foreach (MonsterController m in Monsters()) Slash(Part(m, "Krasue_Heart")); }

    static int Spot(MonsterController m)
    {
        Transform points = Find("SpawnPoints").transform;
        // Monsters are parented to their spawn point, so the parent's child index among
        // SpawnPoints is the point number.
        return Enumerable.Range(0, points.childCount).First(i => points.GetChild(i) == m.transform.parent);
    }

    static string Spots() { return string.Join(" ", Monsters().Select(Spot).OrderBy(i => i)); }

    // MovingStyle, Moving and speed of the monster's animators.
    static string Moves(MonsterController m)
    {
        // The first child's animator holds MovingStyle and the speed, and its own first child's
        // animator holds Moving.
        Animator all = m.transform.GetChild(0).GetComponent<Animator>(), body = m.transform.GetChild(0).GetChild(0).GetComponent<Animator>();
        return all.GetInteger("MovingStyle") + " " + body.GetInteger("Moving") + " " + all.speed;
    }

    static string Score()
    {
        // Score, combo text, multiplier text and the number of score particles shown, 0 to 3.
        return Text("ScoreText") + " " + Text("ComboAmountText") + " " + Text("ComboBonusText") + " " + Enumerable.Range(1, 3).Count(i => Find("ScoreParticle" + i) != null);
    }

    [Fact]
    public void WavesSpawnAtTheirPointsWaitForTheirMonstersAndStagesChangeSpeed()
    {
        // With the first two rows kept: nothing at 3.9 seconds, points 12, 15 and 18 at 4.1; these
        // stay after two more seconds, since the next row waits until they die.
        Begin(2);
        Wait(3.9f);
        Assert.Empty(Monsters());
        Wait(0.2f);
        Assert.Equal("12 15 18", Spots());
        Assert.All(Monsters(), m => Assert.Equal("1 0 1.125", Moves(m)));
        Wait(2);
        Assert.Equal("12 15 18", Spots());
        KillAll();
        Wait(0.2f);
        Assert.Equal("0 3 6", Spots());
        // The second row spawns at 0, 3 and 6 and its monsters have Moving set to 1.
        Assert.All(Monsters(), m => Assert.Equal("1 1 1.125", Moves(m)));
        KillAll();
        Wait(1.1f);
        // Clearing the stage shows the stage-two banner with Stage 1 on its animator; the second
        // stage's five monsters run at speed 1.25 against the first stage's 1.125.
        Assert.Equal("ด่านที่ 2", Text("EndWaveText"));
        Assert.Equal(1, Find("EndWave").GetComponent<Animator>().GetInteger("Stage"));
        Assert.Empty(Monsters());
        Wait(7.6f);
        Assert.Equal(5, Monsters().Count);
        Assert.All(Monsters(), m => Assert.EndsWith(" 1.25", Moves(m)));
    }

    [Fact]
    public void SlashingHeadsAndHeartsScoresCombosAndTiers()
    {
        // The kept first row gives three greens; then a red at point 9 and three rows of greens on
        // the circle points, which spawn by mask, 10, 9 and 10 monsters, whatever the amount.
        Begin(1, One(krasueRed, 9), Row(krasueGreen, Point.circle1, 0, 0, 0, 1), Row(krasueGreen, Point.circle2, 0, 0, 0, 1), Row(krasueGreen, Point.circle1, 0, 0, 0, 1));
        Wait(4.1f);
        List<MonsterController> greens = Monsters();
        // A head cut kills a green and adds 1 but resets the combo to 0; a heart cut adds 1 and
        // raises the combo, and only it leaves a HeartSplash.
        Slash(Part(greens[0], "Krasue_Head"));
        Assert.Equal("1 คอมโบ x 0 (คะแนนคูณ1) 0", Score());
        Assert.True(Find("KrasueDie(Clone)") != null && Find("BloodSplash(Clone)") != null && Find("HeartSplash(Clone)") == null);
        Slash(Part(greens[1], "Krasue_Heart"));
        Assert.Equal("2 คอมโบ x 1 (คะแนนคูณ1) 0", Score());
        Assert.NotNull(Find("HeartSplash(Clone)"));
        Slash(Part(greens[2], "Krasue_Heart"));
        Wait(0.2f);

        MonsterController red = Monsters().Single();
        // Cutting the red's head leaves the score at 3 and resets the combo without killing it;
        // the red dashes with animator speed 2.
        Slash(Part(red, "Krasue_Head"));
        Assert.Equal("3 คอมโบ x 0 (คะแนนคูณ1) 0", Score());
        Assert.NotNull(Find("DashEffect"));
        Assert.EndsWith(" 2", Moves(red));
        Slash(Part(red, "Krasue_Heart"));
        // A heart cut right after the dash does not kill; the one 0.25 seconds later does, making
        // score 4 and combo 1.
        Assert.False(red == null);
        Wait(0.25f);
        Slash(Part(red, "Krasue_Heart"));
        Assert.True(red == null);
        Assert.Equal("4 คอมโบ x 1 (คะแนนคูณ1) 0", Score());

        // Tiers from combo 4: ten kills give 8 at x1 for combos 2 to 9 and 4 for combos 10 and 11,
        // so 16; nine more give 16 plus 3 at combo 20, so 35; ten more give 27 plus 4, so 66.
        foreach (string tier in new[] { "16 คอมโบ x 11 (คะแนนคูณ2) 1", "35 คอมโบ x 20 (คะแนนคูณ3) 2", "66 คอมโบ x 30 (คะแนนคูณ4) 3" })
        {
            Wait(1.2f);
            KillAll();
            Assert.Equal(tier, Score());
        }
    }

    [Theory]
    [InlineData(2, "2")]
    [InlineData(3, "6")]
    public void OneCutThroughThreeMonstersPaysTheQuickTimeBonus(int hits, string score)
    {
        Begin(1);
        Wait(4.1f);
        Vector3[] hearts = Monsters().Take(hits).Select(m => Part(m, "Krasue_Heart")).ToArray();
        // One press held from the first heart through each heart to the last, each frame moving
        // the cursor; for three hits the path is h0, h0, h1, h2, h2.
        foreach (Vector3 heart in hearts.Prepend(hearts[0]).Append(hearts.Last()))
        {
            EngineHost.SetMouse(Camera.main.WorldToScreenPoint(heart), true);
            EngineHost.RunFrame();
        }
        // The bonus is paid only on release: two hearts score 2, three score 3 plus a bonus of 3.
        Assert.Null(Find("BonusEffect(Clone)"));
        EngineHost.SetMouse(Camera.main.WorldToScreenPoint(hearts.Last()), false);
        EngineHost.RunFrame();
        Assert.Equal(score, Text("ScoreText"));
        GameObject popup = Find("BonusEffect(Clone)");
        Assert.Equal(hits >= 3, popup != null);
        if (popup == null) return;
        Assert.Equal("สังหาร\nฉับพลัน\n+3", popup.GetComponentInChildren<Text>().text);
        Assert.Same(Find("BonusEffects").transform, popup.transform.parent);
        Vector3 at = popup.transform.position, cursor = hearts.Last();
        // The popup sits under BonusEffects at the cursor's last point, within 0.01 in x plus y.
        Assert.True(System.Math.Abs(at.x - cursor.x) + System.Math.Abs(at.y - cursor.y) < 0.01f);
    }

    [Fact]
    public void FrogTouchHealsUpToThreeHeartsAndSlashingItResetsTheCombo()
    {
        // After the three first-row monsters die, three frogs stand at points 8, 9 and 10.
        Begin(1, One(frogAndKrasue, 9), One(frogAndKrasue, 8), One(frogAndKrasue, 10), One(krasueGreen, 0), One(krasueGreen, 9));
        Wait(4.1f);
        KillAll();
        Wait(0.3f);
        Assert.Equal(3, Monsters().OfType<Frog>().Count());
        Slash(Monsters().OfType<Frog>().Single(f => Spot(f) == 9).transform.position);
        // Slashing a frog removes it and resets the combo from 3 to 0 but leaves the score at 3.
        Assert.Equal("3 คอมโบ x 0 (คะแนนคูณ1) 0", Score());
        Assert.Equal(2, Monsters().OfType<Frog>().Count());
        Wait(6);
        // Six seconds on one heart is blank; three seconds later the frogs are gone and all three
        // hearts are full; after 2.5 more seconds one heart is lost again.
        Assert.Equal("Full Full Blank", Hearts());
        Wait(3);
        Assert.Empty(Monsters().OfType<Frog>());
        Assert.Equal("Full Full Full", Hearts());
        Wait(2.5f);
        Assert.Equal("Full Full Blank", Hearts());
    }

    [Fact]
    public void EffectsAreRemovedBetweenTheirMinimumAndMaximumTime()
    {
        Begin(1);
        Wait(4.1f);
        Slash(Part(Monsters()[0], "Krasue_Heart"));
        // One heart kill leaves three effects with a random lifetime; none may be gone before the
        // smallest minTime and all must be gone after the largest maxTime plus 0.1.
        Destroy_Random_Time[] effects = EngineHost.Objects.Select(go => go.GetComponent<Destroy_Random_Time>()).Where(e => e != null).ToArray();
        Assert.Equal(3, effects.Length);
        Wait(effects.Min(e => e.minTime) - 0.05f);
        Assert.DoesNotContain(effects, e => e == null);
        Wait(effects.Max(e => e.maxTime) - effects.Min(e => e.minTime) + 0.1f);
        // A destroyed effect compares equal to null.
        Assert.All(effects, e => Assert.True(e == null));
    }

    /// <summary>
    /// Each mask has one digit per point 0 to 18; right, up and left cover fixed spans whatever min
    /// and max, the circle types set even or odd points and count those as monsters (10 and 9), and
    /// pattern1 has two points.
    /// </summary>
    [Theory]
    [InlineData(Point.random, 3, 3, 15, "0001111111111110000", 3)]
    [InlineData(Point.right, 4, 0, 0, "1111111110000000000", 4)]
    [InlineData(Point.up, 3, 0, 0, "0000111111111100000", 3)]
    [InlineData(Point.left, 4, 0, 19, "0000000001111111111", 4)]
    [InlineData(Point.circle1, 4, 0, 0, "1010101010101010101", 10)]
    [InlineData(Point.circle2, 5, 0, 19, "0101010101010101010", 9)]
    [InlineData(Point.fixRight, 3, 0, 0, "1001001000000000000", 3)]
    [InlineData(Point.fixLeft, 3, 0, 0, "0000000000001001001", 3)]
    [InlineData(Point.pattern1, 5, 0, 0, "11", 5)]
    public void WaveDataMasksThePointsItsTypeNames(Point points, int amount, int min, int max, string mask, int monsters)
    {
        WaveData wave = Row(krasueGreen, points, amount, min, max);
        Assert.Equal(mask, string.Concat(wave.Get_SpawnPointNumberList()));
        Assert.Equal(monsters, wave.Get_MonsterAmount());
    }

    [Theory]
    [InlineData(Point.random, 3, 15, "3 4 5 6 7 8 9 10 11 12 13 14")]
    [InlineData(Point.left, 0, 0, "9 10 11 12 13 14 15 16 17 18")]
    public void AWaveNeverReusesASpawnPoint(Point points, int min, int max, string spots)
    {
        // Asking for as many monsters as masked points means every point is used once: random from
        // 3 to 15 fills 3 to 14 and left fills 9 to 18.
        Begin(0, Row(krasueGreen, points, spots.Split(' ').Length, min, max));
        Wait(0.2f);
        Assert.Equal(spots, Spots());
    }

    [Theory]
    [InlineData(normal, 9, 19, normal_right)]
    [InlineData(normal, 10, 19, normal_left)]
    [InlineData(swing, 0, 19, swing_right)]
    [InlineData(swing, 18, 19, swing_left)]
    [InlineData(pattern1, 0, 2, pattern1_right)]
    [InlineData(pattern1, 1, 2, pattern1_left)]
    [InlineData(swing_left, 0, 19, normal)]
    public void MovingStyleTakesTheSideOfItsSpawnPoint(GameConstant.MovingStyle style, int point, int points, GameConstant.MovingStyle sided)
    {
        // Over 19 points, point 9 is the right side and 10 the left; pattern1 over 2 points uses 0
        // as right and 1 as left; an already sided style such as swing_left comes back as normal.
        Assert.Equal(sided, GameUtility.ChooseSideForMovingStyle(style, point, points));
    }

    [Fact]
    public void SpawnPointsStandOnAHalfCircleFacingTheCharacterAndPattern1IsMirrored()
    {
        EngineHost.Start("TestFPS");
        Wait(0.1f);
        Transform points = Find("SpawnPoints").transform;
        // Nineteen points on the half circle and two more for pattern1.
        Assert.Equal(21, points.childCount);
        Vector3 center = GameConstant.SPAWNPOINT_CENTER;
        for (int i = 0; i < 21; i++)
        {
            Transform point = points.GetChild(i);
            // Points 0 to 18 sit at 10 degree steps from 0 to 180 on a radius of 30 around the
            // center; point 9, at 90 degrees, is center plus (0, 30, 0) with its up axis at (0,
            // -1, 0).
            float angle = i * 10 * Mathf.PI / 180;
            // Points 19 and 20 mirror each other at x 20 and -20, y 12, z -0.2.
            Vector3 place = i < 19 ? center + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * 30 : new Vector3(i == 19 ? 20 : -20, 12, -0.2f);
            Vector3 inward = (center - place) * (1 / (center - place).magnitude);
            Assert.True(Vector3.Distance(place, point.position) < 0.01f, i + " at " + point.position);
            Assert.True(Vector3.Distance(inward, point.rotation * Vector3.up) < 0.01f, i + " faces " + point.rotation * Vector3.up);
        }
    }
}
