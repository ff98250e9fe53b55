// Stand-in for Unity's UI packages (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events, UnityEngine.Rendering).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    // Exists only so that `using UnityEngine.Rendering;` resolves; the game code uses nothing from it.
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l?.Invoke(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l?.Invoke(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public class EventSystem : MonoBehaviour { }
    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetNativeSize() { }

        internal bool Contains(Vector2 p)
        {
            var t = rectTransform;
            Vector3 c = t.position, s = t.lossyScale;
            float hw = System.Math.Abs(t.sizeDelta.x * s.x) / 2, hh = System.Math.Abs(t.sizeDelta.y * s.y) / 2;
            return p.x >= c.x - hw && p.x <= c.x + hw && p.y >= c.y - hh && p.y <= c.y + hh;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public override void SetNativeSize()
        {
            var tex = sprite is null ? null : sprite.texture;
            if (!(tex is null)) rectTransform.sizeDelta = new Vector2(tex.width, tex.height);
        }
    }

    public class RawImage : Graphic { public Texture texture { get; set; } }

    public class Text : Graphic { public string text { get; set; } = ""; }

    public class Selectable : Behaviour { public bool interactable { get; set; } = true; }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var hits = new List<GameObject>();
            if (gameObject.activeInHierarchy)
                Scene.Walk(gameObject, g => {
                    if (g.GetComponents<Graphic>().Any(gr => gr.enabled && gr.raycastTarget && gr.Contains(eventData.position))) hits.Add(g);
                });
            for (int i = hits.Count - 1; i >= 0; i--) resultAppendList.Add(new RaycastResult { gameObject = hits[i] });
        }
    }
}
