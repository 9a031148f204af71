// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events,
// UnityEngine.Rendering's stencil enums, TMPro): widgets hold their state and fire their events;
// pointer and drag events reach the handler interfaces through EventSystem (driven by the Player);
// layout groups place their children.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public override void RemoveAllListeners() => _listeners.Clear();
        public void Invoke()
        {
            foreach (var l in _listeners.ToList()) Engine.Guard(() => l());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public override void RemoveAllListeners() => _listeners.Clear();
        public void Invoke(T0 arg)
        {
            foreach (var l in _listeners.ToList()) Engine.Guard(() => l(arg));
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum StencilOp { Keep, Zero, Replace }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    [Flags] public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public GameObject pointerEnter;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, BeginDrag, EndDrag }

    /// <summary>
    /// Unity's EventTrigger also fires PointerEnter, PointerExit, Drop, Scroll and other entries,
    /// but this stub implements only six handler interfaces. Entries with those other IDs never run
    /// here.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        void Fire(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.Where(t => t.eventID == id).ToList()) e.callback.Invoke(data);
        }
        public void OnPointerDown(PointerEventData d) => Fire(EventTriggerType.PointerDown, d);
        public void OnPointerUp(PointerEventData d) => Fire(EventTriggerType.PointerUp, d);
        public void OnPointerClick(PointerEventData d) => Fire(EventTriggerType.PointerClick, d);
        public void OnBeginDrag(PointerEventData d) => Fire(EventTriggerType.BeginDrag, d);
        public void OnDrag(PointerEventData d) => Fire(EventTriggerType.Drag, d);
        public void OnEndDrag(PointerEventData d) => Fire(EventTriggerType.EndDrag, d);
    }

    /// <summary>Delivers the Player's pointer input to the handlers of the object under it, as Unity's EventSystem does.</summary>
    public static class EventSystem
    {
        // The handlers of the nearest object, from target upwards, that has one of type T.
        static IEnumerable<T> Handlers<T>(GameObject target) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponents<Component>().OfType<T>()
                    .Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (found.Count > 0) return found;
            }
            return Enumerable.Empty<T>();
        }

        public static Vector2 ScreenPosition(GameObject go) => go.transform.position;

        public static void Click(GameObject target)
        {
            var data = new PointerEventData { position = ScreenPosition(target), pointerPress = target, pointerEnter = target };
            Input.PressMouse(data.position);
            var downs = Handlers<IPointerDownHandler>(target).ToList();
            foreach (var h in downs) Engine.Guard(() => h.OnPointerDown(data));
            // A press is held for a frame before the release, as a tap is, so a script that polls
            // the pressed state in Update (the fire button) sees it.
            if (downs.Count > 0) Engine.Frame();
            foreach (var h in Handlers<IPointerUpHandler>(target)) Engine.Guard(() => h.OnPointerUp(data));
            foreach (var h in Handlers<IPointerClickHandler>(target)) Engine.Guard(() => h.OnPointerClick(data));
        }

        public static void BeginDrag(GameObject from, PointerEventData data)
        {
            data.position = ScreenPosition(from);
            data.pointerDrag = from;
            Input.mousePosition = data.position;
            foreach (var h in Handlers<IBeginDragHandler>(from)) Engine.Guard(() => h.OnBeginDrag(data));
        }

        public static void DragTo(PointerEventData data, Vector2 position)
        {
            data.delta = position - data.position;
            data.position = position;
            Input.mousePosition = position;
            foreach (var h in Handlers<IDragHandler>(data.pointerDrag)) Engine.Guard(() => h.OnDrag(data));
        }

        public static void EndDrag(PointerEventData data)
        {
            foreach (var h in Handlers<IEndDragHandler>(data.pointerDrag)) Engine.Guard(() => h.OnEndDrag(data));
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        Material _material;
        public virtual Material material { get => _material ??= new Material((Shader)null); set => _material = value; }
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
        protected bool m_ShouldRecalculateStencil = true;
        protected int m_StencilValue;
        protected Material m_MaskMaterial;
        /// <summary>
        /// Unity's MaskableGraphic returns a stencil-testing material when the graphic sits under
        /// an active Mask. This stub always hands back the base material unchanged.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Mask : UIBehaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Unity's Mask accepts a raycast only when the point lies inside its rect. This stub
        /// accepts every point.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
    }

    public static class MaskUtilities
    {
        public static Transform FindRootSortOverrideCanvas(Transform start)
        {
            Transform found = null;
            for (Transform t = start; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.isActiveAndEnabled)
                {
                    found = t;
                    if (c.overrideSorting) break;
                }
            }
            return found;
        }

        // The number of active masks between the transform and the canvas, counting its own.
        public static int GetStencilDepth(Transform transform, Transform stopAfter)
        {
            int depth = 0;
            if (transform == stopAfter) return depth;
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                var m = t.GetComponent<Mask>();
                if (m != null && m.IsActive()) depth++;
                if (t == stopAfter) break;
            }
            return depth;
        }
    }

    public static class StencilMaterial
    {
        public static Material Add(Material baseMat, int stencilID, Rendering.StencilOp operation, Rendering.CompareFunction compareFunction,
            Rendering.ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            // Unity's StencilMaterial caches and shares a reference-counted material for each
            // combination of settings. This stub makes a new Material on every call.
            var m = new Material(baseMat ?? new Material((Shader)null));
            m.SetFloat("_Stencil", stencilID);
            m.SetFloat("_StencilOp", (int)operation);
            m.SetFloat("_StencilComp", (int)compareFunction);
            m.SetFloat("_ColorMask", (int)colorWriteMask);
            m.SetFloat("_StencilReadMask", readMask);
            m.SetFloat("_StencilWriteMask", writeMask);
            return m;
        }
        /// <summary>
        /// In Unity, Remove drops a reference and frees the shared material when its count reaches
        /// zero. Here it does nothing.
        /// </summary>
        public static void Remove(Material customMat) { }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        bool _isOn = true;
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                // Unity's Toggle fades the graphic's alpha in and out. This stub activates or
                // deactivates the graphic's GameObject, so scripts that check activeSelf see a
                // difference.
                if (graphic != null) graphic.gameObject.SetActive(value);
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        float _value;
        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] public Scrollbar verticalScrollbar;
        [SerializeField] public RectTransform content;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (var g in layoutRoot.GetComponentsInChildren<LayoutGroup>(true)) g.Arrange();
        }
    }

    /// <summary>Places the active children one after another, so each sits at its own position.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public Vector2 spacing;
        protected abstract Vector2 Position(int index, RectTransform child);
        internal void Arrange()
        {
            int i = 0;
            foreach (Transform t in transform)
                if (t.gameObject.activeSelf) t.localPosition = Position(i++, (RectTransform)t);
        }
        void LateUpdate() => Arrange();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public int constraintCount = 3;
        /// <summary>
        /// Unity's GridLayoutGroup applies constraintCount only under a FixedColumnCount or
        /// FixedRowCount constraint, and it also uses padding and alignment. This stub always wraps
        /// into columns of constraintCount from the origin, so with the default of 3 the index 4
        /// lands in column 1, row 1.
        /// </summary>
        protected override Vector2 Position(int index, RectTransform child)
            => new Vector2((index % constraintCount) * (cellSize.x + spacing.x), -(index / constraintCount) * (cellSize.y + spacing.y));
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Unity sums the preferred widths of the earlier children. This stub multiplies the index
        /// by this child's own width, so it matches Unity only when the children are the same
        /// width.
        /// </summary>
        protected override Vector2 Position(int index, RectTransform child) => new Vector2(index * (child.sizeDelta.x + spacing.x), 0);
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        protected override Vector2 Position(int index, RectTransform child) => new Vector2(0, -index * (child.sizeDelta.y + spacing.y));
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36;
    }
}
