// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events) and TextMesh Pro: texts, images,
// buttons and alpha fades, kept as state for the host to show.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasRenderer
    {
        readonly Graphic graphic;
        internal CanvasRenderer(Graphic graphic) { this.graphic = graphic; }
        public void SetAlpha(float alpha) { graphic.alpha = graphic.fadeTo = alpha; }
        public float GetAlpha() { return graphic.alpha; }
    }

    // CrossFadeAlpha moves the alpha to the target over the duration, in scaled time unless told
    // to ignore the time scale.
    public class Graphic : MonoBehaviour
    {
        internal float alpha = 1;
        internal float fadeFrom = 1;
        internal float fadeTo = 1;
        float fadeDuration;
        float fadeElapsed;
        bool fadeUnscaled;

        public CanvasRenderer canvasRenderer { get { return new CanvasRenderer(this); } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = this.alpha;
            fadeTo = alpha;
            fadeDuration = duration;
            fadeElapsed = 0;
            fadeUnscaled = ignoreTimeScale;
            if (duration <= 0) this.alpha = alpha;
        }

        void Update()
        {
            if (alpha == fadeTo || fadeDuration <= 0) return;
            fadeElapsed += fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            alpha = fadeElapsed >= fadeDuration ? fadeTo : fadeFrom + (fadeTo - fadeFrom) * fadeElapsed / fadeDuration;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// Does nothing here; in Unity it makes the button the EventSystem's selected object.
        /// </summary>
        public void Select() { }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}
