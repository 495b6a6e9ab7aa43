// Shared steps for the tests: each test gets its own database and PlayerPrefs files, loads scenes
// through the example's builders and drives them as the example does (clicks, mouse, frames).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("FIREBASE_DATABASE_FILE", DatabaseFile);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_FILE", Path.Combine(folder, "prefs.txt"));
        LoginAs(null, null, null);
        FB.LogOut();
        Scenes.Register();
    }

    public void Dispose() { Directory.Delete(folder, true); }

    protected string DatabaseFile { get { return Path.Combine(folder, "db.json"); } }

    protected static void LoginAs(string id, string first, string last)
    {
        Environment.SetEnvironmentVariable("FB_USER_ID", id);
        Environment.SetEnvironmentVariable("FB_FIRST_NAME", first);
        Environment.SetEnvironmentVariable("FB_LAST_NAME", last);
    }

    protected static void Wait(float seconds) { EngineHost.RunSeconds(seconds); }

    protected static void Click(string name) { Assert.True(EngineHost.Click(name), "no button " + name); }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static T Only<T>() { return EngineHost.Objects.Select(go => go.GetComponent<T>()).Single(c => c != null); }

    protected static bool Logged(string line) { return EngineHost.Log.Contains(line); }

    // Runs frames until done, for at most that many seconds; fails when it never is.
    protected static void Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) EngineHost.RunFrame();
        Assert.True(done());
    }

    // The main menu after its fade-in, logged in as Ann Lee (u1) when login is true.
    protected static void Menu(bool login = true)
    {
        if (login) LoginAs("u1", "Ann", "Lee");
        EngineHost.Start("MainMenu");
        Wait(3);
        if (!login) return;
        Click("LoginButton");
        Wait(0.1f);
    }

    // From the main menu into the game scene, past the four tutorial steps: the waves begin.
    // change edits the five stages' wave rows first.
    protected static void Play(Action<List<WaveData>[]> change = null)
    {
        Click("StartButton");
        Wait(2.5f);
        change?.Invoke(Only<WaveController>().Get_WaveDataList());
        StartWaves();
    }

    // A random-style wave row of normal movers, each spawning after the given seconds.
    protected static WaveData Row(WaveData.MonsterType type, WaveData.SpawnPointType points, int amount, int min, int max, float after = 0)
    {
        return new WaveData(WaveData.WaveStyle.random, amount, points, min, max, after, after, type, GameConstant.MovingStyle.normal, 0);
    }

    protected static void StartWaves()
    {
        for (int i = 0; i < 4; i++) Click("NextButton");
    }

    // Empties the first four stages: the boss stage comes first.
    protected static void BossFirst(List<WaveData>[] stages)
    {
        for (int i = 0; i < 4; i++) stages[i].Clear();
    }

    // The three hearts' sprites: Full or Blank.
    protected static string Hearts()
    {
        return string.Join(" ", new[] { 1, 2, 3 }.Select(i => Find("Heart" + i).GetComponent<Image>().sprite.name.Substring(6)));
    }

    // A score slot's rank, name, score and tab sprite.
    protected static string Slot(Transform slot)
    {
        return string.Join(" ", Enumerable.Range(0, 3).Select(i => slot.GetChild(i).GetComponent<Text>().text))
            + " " + slot.GetChild(3).GetComponent<Image>().sprite.name;
    }

    // The leaderboard's rows, top first.
    protected static string Rows()
    {
        Transform content = Find("Canvas_UI/ScoreBoard/Content").transform;
        return string.Join("|", Enumerable.Range(0, content.childCount).Select(i => Slot(content.GetChild(i))));
    }

    // The live monsters.
    protected static List<MonsterController> Monsters()
    {
        return EngineHost.Objects.Select(go => go.GetComponent<MonsterController>()).Where(m => m != null).ToList();
    }

    // A press, a move and a release at one world point, as the slash cursor sees it.
    protected static void Slash(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        EngineHost.SetMouse(screen, true);
        EngineHost.RunFrame();
        EngineHost.SetMouse(screen, true);
        EngineHost.RunFrame();
        EngineHost.SetMouse(screen, false);
        EngineHost.RunFrame();
    }

    protected static string Text(string name)
    {
        GameObject go = Find(name);
        return go.GetComponent<UnityEngine.UI.Text>()?.text ?? go.GetComponent<TMPro.TextMeshProUGUI>().text;
    }
}
