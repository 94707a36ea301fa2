// Stand-in for Unity's UI components and UnityEvent: each keeps the values that are set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Bare UI value holders; Slider.value is not clamped to maxValue here, unlike Unity.
    /// </summary>
    public class RectOffset
    {
        public int top;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0, 1); }
    }

    public class Slider : Component
    {
        public float value, maxValue;
    }

    public class GridLayoutGroup : Component
    {
        public Vector2 cellSize, spacing;
        public RectOffset padding = new RectOffset();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ForEach(l => l());
    }
}
