// Stand-in for the Unity engine: the built-in components and assets that the game uses. Nothing
// is drawn or heard; each keeps the state that the code sets so the host can show it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // An orthographic camera looking along +z from its position.
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main
        {
            get
            {
                return EngineHost.Objects.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x / Screen.width - 0.5f) * 2 * HalfWidth,
                eye.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(((position.x - eye.x) / (2 * HalfWidth) + 0.5f) * Screen.width,
                ((position.y - eye.y) / (2 * orthographicSize) + 0.5f) * Screen.height, position.z - eye.z);
        }
    }

    // A sphere of radius around its transform; overlaps send OnTriggerEnter.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public float radius { get; set; } = 0.5f;
    }

    // Holds its parameters and speed; it plays no clips.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public float speed { get; set; } = 1;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int value) ? value : 0; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public void Play() { isPlaying = true; }
        public void PlayDelayed(float delay) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class TrailRenderer : Component
    {
        public bool emitting { get; set; } = true;
        public float time { get; set; } = 5;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.U2D
{
    // Gives the sprites that the host put in, by name.
    public class SpriteAtlas : Object
    {
        readonly Sprite[] sprites;

        public SpriteAtlas(params Sprite[] sprites) { this.sprites = sprites; }

        public Sprite GetSprite(string name) { return sprites.FirstOrDefault(s => s.name == name); }
    }
}
