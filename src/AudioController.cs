/*
 * A single persistent object plays all of the game's music and sound effects through eight
 * AudioSources that it creates on itself, each routed to an AudioMixerGroup. The first instance to
 * wake becomes the static current one and survives scene loads, and later copies destroy
 * themselves. Gameplay code calls the static Play and Fade methods, which do nothing while current
 * is null. Each method assigns a clip to one shared source and plays it, so a new clip on a busy
 * source cuts off the one before. Music volume is faded with iTween on the object that holds the
 * sources.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and read by every static method; while it is null, every call is
    /// silently ignored.
    /// </summary>
    static AudioController current;

    [Header("Music")]
    public AudioClip GameMenuMusicCip;
    public AudioClip GameplayMusicClip;

    [Header("Slash")]
    public AudioClip SlashAClip;
    public AudioClip SlashBClip;
    public AudioClip SlashHead;

    [Header("Explode")]
    public AudioClip ExplodeAClip;
    public AudioClip ExplodeBClip;
    public AudioClip ExplodeCClip;
    public AudioClip ExplodeDClip;
    public AudioClip ExplodeEClip;
    public AudioClip ExplodeFClip;

    [Header("HaertBeat")]
    public AudioClip HeartBeatAClip;

    [Header("User Interface")]
    public AudioClip ButtonClip;
    public AudioClip StartGameClip;
    public AudioClip KrasueMoan;
    public AudioClip GetHitClip;
    public AudioClip ultimateClip;
    public AudioClip LightBulb;
    public AudioClip Frog;

    [Header("Mixer Groups")]
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup slashGroup;
    public AudioMixerGroup explodeGroup;
    public AudioMixerGroup heartbeatGroup;
    public AudioMixerGroup uiGroup;
    public AudioMixerGroup bossGroup;

    AudioSource musicSource;
    AudioSource slashSource;
    AudioSource slashExtraSource;
    AudioSource explodeSource;
    AudioSource explodeExtraSource;
    AudioSource heartbeatSource;
    AudioSource uiSource;
    AudioSource bossSource;

    /// <summary>
    /// The duplicate check runs before any sources are added, so a destroyed copy never creates
    /// sources or restarts the menu music.
    /// </summary>
    void Awake()
    {
        //set singleton if current null else destroy
        if (current != null && current != this)
        {
            Destroy(gameObject);
            return;
        }
        current = this;
        DontDestroyOnLoad(gameObject);

        // Slash and explode each get an extra source so that two of their clips can sound at once
        // instead of cutting each other off.
        musicSource = gameObject.AddComponent<AudioSource>();
        slashSource = gameObject.AddComponent<AudioSource>();
        explodeSource = gameObject.AddComponent<AudioSource>();
        heartbeatSource = gameObject.AddComponent<AudioSource>();
        uiSource = gameObject.AddComponent<AudioSource>();
        slashExtraSource = gameObject.AddComponent<AudioSource>();
        explodeExtraSource = gameObject.AddComponent<AudioSource>();
        bossSource = gameObject.AddComponent<AudioSource>();

        musicSource.outputAudioMixerGroup = musicGroup;
        slashSource.outputAudioMixerGroup = slashGroup;
        slashExtraSource.outputAudioMixerGroup = slashGroup;
        explodeSource.outputAudioMixerGroup = explodeGroup;
        explodeExtraSource.outputAudioMixerGroup = explodeGroup;
        heartbeatSource.outputAudioMixerGroup = heartbeatGroup;
        uiSource.outputAudioMixerGroup = uiGroup;
        bossSource.outputAudioMixerGroup = bossGroup;

        StartLevelAudio();
    }

    /// <summary>
    /// Reads through current, which Awake has just set to this instance, so it must stay after the
    /// assignment in Awake.
    /// </summary>
    private void StartLevelAudio()
    {
        current.musicSource.clip = current.GameMenuMusicCip;
        current.musicSource.loop = true;
        current.musicSource.Play();
    }


    public static void PlayClickButtonAudio()
    {
        if (current == null) return;
        current.uiSource.clip = current.ButtonClip;
        current.uiSource.Play();
    }

    /// <summary>
    /// Fades the music to volume 0 at pitch 1 over 1 second while the start clip plays on the UI
    /// source.
    /// </summary>
    public static void PlayStartgameAudio()
    {
        if (current == null) return;
        current.uiSource.clip = current.StartGameClip;
        current.uiSource.Play();
        iTween.AudioTo(current.musicSource.gameObject, 0f, 1, 1);
    }

    public static void PlayKrasueMoanAudio()
    {
        if (current == null) return;
        current.uiSource.clip = current.KrasueMoan;
        current.uiSource.Play();
    }

    /// <summary>
    /// Meant to follow PlayStartgameAudio, which faded the music to 0: the gameplay clip starts 3.5
    /// seconds later, and the volume ramps back to 1 over 4 seconds, so it is near full by the time
    /// the clip begins. The loop flag set by StartLevelAudio stays on.
    /// </summary>
    public static void PlayBeginGamePhaseAudio()
    {
        if (current == null) return;
        current.musicSource.clip = current.GameplayMusicClip;
        current.musicSource.PlayDelayed(3.5f);
        iTween.AudioTo(current.musicSource.gameObject, 1, 1, 4);
    }

    public static void PlaySlashRandomAudio()
    {
        if (current == null) return;
        // The integer Range excludes its upper bound, so this picks 1 or 2, an even chance of
        // SlashAClip or SlashBClip, each on its own source.
        int randomNumber = UnityEngine.Random.Range(1, 3);
        if (randomNumber == 1)
        {
            current.slashSource.clip = current.SlashAClip;
            current.slashSource.Play();
        }
        else if (randomNumber == 2)
        {
            current.slashExtraSource.clip = current.SlashBClip;
            current.slashExtraSource.Play();
        }
    }

    public static void PlayfleshAudio()
    {
        if (current == null) return;
        // Picks 1, 2 or 3: B and C share explodeSource and cut each other off, while D plays on
        // explodeExtraSource and can overlap them.
        int randomNumber = UnityEngine.Random.Range(1, 4);
        if (randomNumber == 1)
        {
            current.explodeSource.clip = current.ExplodeBClip;
            current.explodeSource.Play();
        }
        else if (randomNumber == 2)
        {
            current.explodeSource.clip = current.ExplodeCClip;
            current.explodeSource.Play();
        }
        else if (randomNumber == 3)
        {
            current.explodeExtraSource.clip = current.ExplodeDClip;
            current.explodeExtraSource.Play();
        }

    }

    public static void PlayHeartBeatLevel01()
    {
        if (current == null) return;
        current.heartbeatSource.clip = current.HeartBeatAClip;
        current.heartbeatSource.Play();
    }

    public static void PlayerGetHit()
    {
        if (current == null) return;
        current.uiSource.clip = current.GetHitClip;
        current.uiSource.Play();
    }

    public static void PlayerUltimate()
    {
        if (current == null) return;
        current.uiSource.clip = current.ultimateClip;
        current.uiSource.Play();
    }

    /// <summary>
    /// Two clips start at once, E on bossSource and F on explodeSource, which also cuts off any
    /// flesh sound playing there.
    /// </summary>
    public static void PlayBossDie()
    {
        if (current == null) return;
        current.bossSource.clip = current.ExplodeEClip;
        current.bossSource.Play();
        current.explodeSource.clip = current.ExplodeFClip;
        current.explodeSource.Play();
    }

    public static void PlayFrog()
    {
        if (current == null) return;
        current.uiSource.clip = current.Frog;
        current.uiSource.Play();
    }

    /// <summary>
    /// Shares slashSource with SlashAClip, so either one interrupts the other.
    /// </summary>
    public static void PlaySlashHead()
    {
        if (current == null) return;
        current.slashSource.clip = current.SlashHead;
        current.slashSource.Play();
    }

    public static void LightBulbFlicker()
    {
        if (current == null) return;
        current.uiSource.clip = current.LightBulb;
        current.uiSource.Play();
    }

    public static void FadeOutMusic()
    {
        if (current == null) return;
        iTween.AudioTo(current.musicSource.gameObject, 0f, 1, 2);
    }
    public static void FadeInMusic()
    {
        if (current == null) return;
        iTween.AudioTo(current.musicSource.gameObject, 1f, 1, 2);
    }
    /// <summary>
    /// Sets the heartbeat volume directly, with no fade, and the value takes effect on the next
    /// clip too.
    /// </summary>
    public static void SetVolumnHeartBeatLevel01(float value)
    {
        if (current == null) return;
        current.heartbeatSource.volume = value;
    }

    public static void StopMusic()
    {
        if (current == null) return;
        current.musicSource.Stop();
    }
}
