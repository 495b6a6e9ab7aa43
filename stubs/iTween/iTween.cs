// Stand-in for the iTween tween asset: MoveTo, MoveBy, ShakePosition and AudioTo, each run by its
// own iTween component that advances with scaled time and destroys itself when done.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutBack
    }

    private enum Kind
    {
        MoveTo,
        MoveBy,
        Shake,
        Audio
    }

    private Kind kind;
    private float time;
    private float elapsed;
    private EaseType easeType;
    private bool isLocal;
    private float startY, endY;
    private float amount, applied;
    private Vector3 start;
    private float shakeX, shakeY;
    private AudioSource source;
    private float startVolume, endVolume, startPitch, endPitch;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Add(target, Kind.MoveTo, args);
        tween.isLocal = args["islocal"] is bool local && local;
        tween.startY = tween.isLocal ? target.transform.localPosition.y : target.transform.position.y;
        // Only the y value is tweened here; iTween's MoveTo also moves x and z and accepts a
        // position.
        tween.endY = Number(args, "y", tween.startY);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        iTween tween = Add(target, Kind.MoveBy, args);
        // Only y here; iTween's MoveBy also takes x and z.
        tween.amount = Number(args, "y", 0);
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        iTween tween = Add(target, Kind.Shake, args);
        tween.start = target.transform.position;
        tween.shakeX = Number(args, "x", 0);
        tween.shakeY = Number(args, "y", 0);
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        AudioSource source = target.GetComponent<AudioSource>();
        if (source == null)
        {
            return;
        }
        iTween tween = Add(target, Kind.Audio, new Hashtable { { "time", time } });
        tween.source = source;
        tween.startVolume = source.volume;
        tween.endVolume = volume;
        tween.startPitch = source.pitch;
        tween.endPitch = pitch;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
            Destroy(tween);
        }
    }

    private static iTween Add(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        // Keys other than time, easetype and the few each kind reads, such as delay or oncomplete,
        // are ignored here, unlike iTween.
        tween.time = Number(args, "time", 1);
        // A missing easetype gives linear here; iTween's own default is easeOutExpo.
        tween.easeType = args["easetype"] is EaseType ease ? ease : EaseType.linear;
        return tween;
    }

    private static float Number(Hashtable args, string key, float fallback)
    {
        object value = args[key];
        return value == null ? fallback : System.Convert.ToSingle(value);
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0 ? System.Math.Min(elapsed / time, 1f) : 1f;
        Apply(t);
        if (t >= 1f)
        {
            Destroy(this);
        }
    }

    // Puts the target where it belongs at fraction t of the tween; t = 1 is the exact end value.
    private void Apply(float t)
    {
        float eased = t >= 1f ? 1f : Ease(t);
        switch (kind)
        {
            case Kind.MoveTo:
                float y = startY + (endY - startY) * eased;
                if (isLocal)
                {
                    Vector3 local = transform.localPosition;
                    transform.localPosition = new Vector3(local.x, y, local.z);
                }
                else
                {
                    Vector3 position = transform.position;
                    transform.position = new Vector3(position.x, y, position.z);
                }
                break;
            case Kind.MoveBy:
                // Only the part not yet applied is added, so other movement of the object is kept.
                float next = amount * eased;
                transform.position = transform.position + transform.rotation * new Vector3(0, next - applied, 0);
                applied = next;
                break;
            case Kind.Shake:
                if (t >= 1f)
                {
                    transform.position = start;
                }
                else
                {
                    float left = 1f - t;
                    transform.position = start + new Vector3(Random.Range(-shakeX, shakeX) * left, Random.Range(-shakeY, shakeY) * left, 0);
                }
                break;
            case Kind.Audio:
                if (source != null)
                {
                    source.volume = startVolume + (endVolume - startVolume) * t;
                    source.pitch = startPitch + (endPitch - startPitch) * t;
                }
                break;
        }
    }

    private float Ease(float t)
    {
        if (easeType == EaseType.easeOutBack)
        {
            const float s = 1.70158f;
            t -= 1f;
            return t * t * ((s + 1f) * t + s) + 1f;
        }
        return t;
    }
}
