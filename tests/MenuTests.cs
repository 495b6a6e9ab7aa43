// The splash, the main menu (login, logout, leaderboard, start), the tutorial and the audio.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menu and audio tests; every test writes the database JSON it needs before loading a scene, so
/// each screen reads only the data its own test stored.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Stored user scores for u1 on both boards, 42 all-time and 7 weekly; the login log line is
    /// expected to echo exactly these two numbers.
    /// </summary>
    const string Scores = "{'AllTime':{'User':{'u1':{'Name':'Ann Lee','Score':42}}},'Weekly':{'User':{'u1':{'Name':'Ann Lee','Score':7}}}}";
    /// <summary>
    /// An unsorted all-time board where u1 ranks second with 30 and a weekly board with no row for
    /// u1, so the own-score slot shows a rank there and a dash here.
    /// </summary>
    const string Boards = "{'AllTime':{'User':{'u1':{'Name':'Ann Lee','Score':30}},'Leaderboard':[{'Id':'u2','Name':'Bo','Score':10},"
        + "{'Id':'u1','Name':'Ann Lee','Score':30},{'Id':'u3','Name':'Cy','Score':50}]},"
        + "'Weekly':{'Leaderboard':[{'Id':'u2','Name':'Bo','Score':4},{'Id':'u3','Name':'Cy','Score':9}]}}";

    /// <summary>
    /// Single quotes become double quotes before writing, so a stored name must not contain an
    /// apostrophe or the JSON breaks.
    /// </summary>
    void Store(string json) { File.WriteAllText(DatabaseFile, json.Replace('\'', '"')); }

    /// <summary>
    /// Sources are indexed in component order: per the audio theory, 0 is music, 1 and 5 slash, 2
    /// and 6 explode, 3 heartbeat, 4 UI and 7 boss.
    /// </summary>
    static AudioSource[] Sources() { return Find("AudioController").GetComponents<AudioSource>(); }

    static Animator Anim(string path) { return Find(path).GetComponent<Animator>(); }

    /// <summary>
    /// The LoginComplete pref must equal 1 exactly when the second panel shows, and 0 otherwise.
    /// </summary>
    static void Panels(bool loggedIn)
    {
        Assert.Equal(!loggedIn, Find("LoginButton") != null);
        Assert.Equal(loggedIn, Find("StartButton") != null);
        Assert.Equal(loggedIn, Find("LogoutButton") != null);
        Assert.Equal(loggedIn ? 1 : 0, PlayerPrefs.GetInt("LoginComplete"));
    }

    /// <summary>
    /// Board("") yields the ScoreBoard object itself, which the close check uses.
    /// </summary>
    static Transform Board(string part) { return Find("Canvas_UI/ScoreBoard/" + part).transform; }

    [Fact]
    public void SplashFadesEachLogoInTurnThenLoadsTheMenu()
    {
        EngineHost.Start("Preload");
        // At each check exactly one of these four images has alpha 1 and the rest 0.
        string[] order = { "Logo03", "Logo01", "Logo02", "Title" };
        for (int i = 0; i < order.Length; i++)
        {
            // Checks fall at 1.6, 4.6, 7.6 and 10.6 seconds; with the 1.7 and 0.3 below, the
            // splash is still shown at 12.3 seconds and the menu is loaded by 12.6.
            Wait(i == 0 ? 1.6f : 3);
            foreach (string name in order)
                Assert.Equal(name == order[i] ? 1f : 0f, Find(name).GetComponent<Image>().canvasRenderer.GetAlpha());
        }
        Wait(1.7f);
        Assert.Equal("Preload", EngineHost.SceneName);
        Wait(0.3f);
        Assert.Equal("MainMenu", EngineHost.SceneName);

        EngineHost.Start("Preload");
        // The skip button loads the menu at once, before any further frame runs.
        Click("SkipButton");
        Assert.Equal("MainMenu", EngineHost.SceneName);
    }

    [Fact]
    public void MenuIntroLoopsTheMusicAndFadesInTheBackgroundThenTheButtons()
    {
        EngineHost.Start("MainMenu");
        // At 0.4 seconds the music already loops while the background fade flag is still off; it
        // must turn on by 0.6 seconds, and the button panel's between 0.6 and 2.4.
        Wait(0.4f);
        AudioSource music = Sources()[0];
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("musicGroup GameMenuMusicCip", music.outputAudioMixerGroup.name + " " + music.clip.name);
        Assert.False(Anim("BG").GetBool("StartFadeIn"));
        Wait(0.2f);
        Assert.True(Anim("BG").GetBool("StartFadeIn"));
        Assert.False(Anim("Canvas_UI/Button_Panel").GetBool("StartFadeIn"));
        Wait(1.8f);
        Assert.True(Anim("Canvas_UI/Button_Panel").GetBool("StartFadeIn"));
        Panels(false);
    }

    [Fact]
    public void FacebookLoginReadsTheUsersStoredScoresAndSwitchesThePanels()
    {
        Store(Scores);
        Menu();
        Assert.True(Logged("ID = u1\tName = Ann Lee\tAll Time Score = 42\tWeekly Score = 7"));
        Panels(true);
    }

    [Fact]
    public void FacebookLoginWithoutAUserIsCancelledAndKeepsTheFirstPanel()
    {
        // Without login, Menu leaves FB_USER_ID null from the constructor, so this click has no
        // user and the login ends as cancelled.
        Menu(false);
        Click("LoginButton");
        Wait(0.1f);
        Assert.True(Logged("User cancelled login"));
        Panels(false);
    }

    [Fact]
    public void MenuLogsInAgainAfterItsFadeInWhenTheLastLoginCompleted()
    {
        // The first Menu completes a login and sets LoginComplete; the restarted menu must then
        // log in by itself between 2.2 and 2.4 seconds, with no click.
        Store(Scores);
        Menu();
        EngineHost.Start("MainMenu");
        Wait(2.2f);
        Assert.False(Logged("logined"));
        Assert.NotNull(Find("LoginButton"));
        Wait(0.2f);
        Assert.True(Logged("logined"));
        Assert.True(Logged("ID = u1\tName = Ann Lee\tAll Time Score = 42\tWeekly Score = 7"));
        Panels(true);
    }

    [Fact]
    public void LogoutShowsOnlyTheFirstPanel()
    {
        Menu();
        Click("LogoutButton");
        Assert.False(FB.IsLoggedIn);
        Panels(false);
    }

    [Fact]
    public void LoginByIdAndNameReadsThatUsersScores()
    {
        // The scores are stored under u7, so only a login by that id finds them; the logged name
        // is the one passed to Login, Bob, not the stored Ann Lee.
        Store(Scores.Replace("u1", "u7"));
        Menu(false);
        EngineHost.Run(() => UserManager.instance.Login("u7", "Bob"));
        Wait(0.1f);
        Assert.True(Logged("ID = u7\tName = Bob\tAll Time Score = 42\tWeekly Score = 7"));
        Panels(true);
    }

    [Fact]
    public void LeaderboardShowsBothBoardsRankedAndReusesPooledSlots()
    {
        Store(Boards);
        Menu();
        Click("ScoreButton");
        // The board opens on the weekly list; rows come sorted by score, highest first, with tab
        // sprites alternating NameA01 and NameB01 by row.
        Wait(0.2f);
        Assert.Equal("อันดับ 1 Cy 9 NameA01|อันดับ 2 Bo 4 NameB01", Rows());
        Assert.Equal("- Ann Lee 0 NameA01", Slot(Board("MyScore")));
        Transform first = Board("Content").GetChild(0);

        Click("AllTimeButton");
        Assert.Equal("อันดับ 1 Cy 50 NameA01|อันดับ 2 Ann Lee 30 NameB01|อันดับ 3 Bo 10 NameA01", Rows());
        // The own-score slot keeps the NameA01 sprite whatever its rank.
        Assert.Equal("อันดับ 2 Ann Lee 30 NameA01", Slot(Board("MyScore")));
        // The first row is the same Transform as before the switch, so slots are reused rather
        // than rebuilt.
        Assert.Same(first, Board("Content").GetChild(0));

        Click("WeeklyButton");
        Assert.Equal("อันดับ 1 Cy 9 NameA01|อันดับ 2 Bo 4 NameB01", Rows());
        // Going from three rows back to two puts the spare slot into ScoreSlotPool.
        Assert.Equal(1, Board("ScoreSlotPool").childCount);

        Click("CloseButton");
        Assert.False(Board("").gameObject.activeSelf);
        var row = new Dictionary<string, object> { ["Id"] = "u4", ["Name"] = "Di", ["Score"] = 20 };
        // The weekly board is rewritten while the board is closed; reopening must read it again,
        // leaving one row and two pooled slots.
        EngineHost.Run(() => FirebaseDatabase.DefaultInstance.GetReference("Weekly/Leaderboard").SetValueAsync(new List<object> { row }));
        Click("ScoreButton");
        Wait(0.2f);
        Assert.Equal("อันดับ 1 Di 20 NameA01", Rows());
        Assert.Equal(2, Board("ScoreSlotPool").childCount);
    }

    [Fact]
    public void StartButtonFadesTheMenuOutAndLoadsTheGameOnce()
    {
        Menu();
        Click("StartButton");
        // Source 4 plays the start clip and both fade-outs begin on the first click.
        Assert.Equal("StartGameClip", Sources()[4].clip.name);
        Assert.True(Anim("BG").GetBool("StartFadeOut") && Anim("Canvas_UI/Button_Panel").GetBool("StartFadeOut"));
        Wait(0.5f);
        // A second click during the fade must not load anything extra: music is silent and the
        // menu still shown at 1.1 seconds, and the game scene is loaded by 2.1.
        Click("StartButton");
        Wait(0.6f);
        Assert.Equal(0f, Sources()[0].volume);
        Assert.Equal("MainMenu", EngineHost.SceneName);
        Wait(1);
        Assert.Equal("TestFPS", EngineHost.SceneName);
    }

    [Fact]
    public void TutorialStepsThroughFourAndTheLastStartsTheGame()
    {
        Menu();
        Click("StartButton");
        Wait(2.5f);
        // The heartbeat volume is zeroed first, so the later check proves the last step sets it
        // back to 1.
        EngineHost.Run(() => AudioController.SetVolumnHeartBeatLevel01(0));
        for (int step = 1; step <= 4; step++)
        {
            Click("NextButton");
            Assert.Equal(step, Anim("Tutorial").GetInteger("TutorialStep"));
            // Gameplay music is switched in only by the fourth step.
            Assert.Equal(step == 4, Sources()[0].clip.name == "GameplayMusicClip");
        }
        Assert.Equal(1f, Sources()[3].volume);
        // 4.1 seconds after the last step the music is back at full volume, the heartbeat plays
        // its A clip and three green Krasue clones exist.
        Wait(4.1f);
        Assert.Equal(1f, Sources()[0].volume);
        Assert.Equal("HeartBeatAClip", Sources()[3].clip.name);
        Assert.Equal(3, EngineHost.Objects.Count(go => go.name == "KrasueGreen(Clone)"));
    }

    [Theory]
    [InlineData("PlayClickButtonAudio", "4 uiGroup ButtonClip")]
    [InlineData("PlayStartgameAudio", "4 uiGroup StartGameClip")]
    [InlineData("PlayKrasueMoanAudio", "4 uiGroup KrasueMoan")]
    [InlineData("PlayBeginGamePhaseAudio", "0 musicGroup GameplayMusicClip")]
    [InlineData("PlaySlashRandomAudio", "1 slashGroup SlashAClip|5 slashGroup SlashBClip")]
    [InlineData("PlayfleshAudio", "2 explodeGroup ExplodeBClip|2 explodeGroup ExplodeCClip|6 explodeGroup ExplodeDClip")]
    [InlineData("PlayHeartBeatLevel01", "3 heartbeatGroup HeartBeatAClip")]
    [InlineData("PlayerGetHit", "4 uiGroup GetHitClip")]
    [InlineData("PlayerUltimate", "4 uiGroup ultimateClip")]
    [InlineData("PlayBossDie", "2 explodeGroup ExplodeFClip;7 bossGroup ExplodeEClip")]
    [InlineData("PlayFrog", "4 uiGroup Frog")]
    [InlineData("PlaySlashHead", "1 slashGroup SlashHead")]
    [InlineData("LightBulbFlicker", "4 uiGroup LightBulb")]
    public void EachAudioCallPlaysItsClipOnItsSource(string call, string heard)
    {
        EngineHost.Start("MainMenu");
        AudioSource[] sources = Sources();
        SortedSet<string> played = new SortedSet<string>(System.StringComparer.Ordinal);
        // Thirty runs, each with every source stopped and cleared, so a call that picks among
        // clips yields several outcomes; sources heard together are joined by a semicolon,
        // distinct outcomes by a bar, in ordinal order.
        for (int i = 0; i < 30; i++)
        {
            foreach (AudioSource source in sources) { source.Stop(); source.clip = null; }
            EngineHost.Run(() => typeof(AudioController).GetMethod(call).Invoke(null, null));
            played.Add(string.Join(";", sources.Select((s, n) => s.isPlaying ? n + " " + s.outputAudioMixerGroup.name + " " + s.clip.name : null).Where(s => s != null)));
        }
        Assert.Equal(heard, string.Join("|", played));
    }

    [Fact]
    public void AudioCallsAreIgnoredWithoutAControllerAndFadesMoveTheMusic()
    {
        EngineHost.Start("Preload");
        // In the splash scene there is no audio controller; every public static call is invoked,
        // with 0.5 for each parameter.
        foreach (MethodInfo call in typeof(AudioController).GetMethods(BindingFlags.Public | BindingFlags.Static))
            EngineHost.Run(() => call.Invoke(null, call.GetParameters().Select(p => (object)0.5f).ToArray()));

        EngineHost.Start("MainMenu");
        AudioSource music = Sources()[0];
        // The fade-out takes the music from 1 to 0 over about two seconds, passing 0.5 at one
        // second; the fade-in brings it back to 1 within 2.1 seconds.
        EngineHost.Run(AudioController.FadeOutMusic);
        Wait(1);
        Assert.Equal(0.5, music.volume, 2);
        Wait(1.1f);
        Assert.Equal(0f, music.volume);
        EngineHost.Run(AudioController.FadeInMusic);
        Wait(2.1f);
        Assert.Equal(1f, music.volume);
        EngineHost.Run(() => AudioController.SetVolumnHeartBeatLevel01(0.3f));
        Assert.Equal(0.3f, Sources()[3].volume);
        EngineHost.Run(AudioController.StopMusic);
        Assert.False(music.isPlaying);
    }
}
