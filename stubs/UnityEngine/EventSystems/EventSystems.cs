// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, event data, handler interfaces), written
// from the scripts' calls. EventSystem itself is in EventSystem.cs.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public bool dragging;
        /// <summary>
        /// The event system argument is ignored, while Unity's event data keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    /// <summary>Finds handlers as Unity's ExecuteEvents does: components of active, enabled behaviours.</summary>
    internal static class EventHandlers
    {
        public static List<T> On<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            if (go == null) return list;
            foreach (var c in go.GetComponents<MonoBehaviour>())
                if (c is T h && c.enabled && go.activeInHierarchy) list.Add(h);
            return list;
        }

        /// <summary>Sends to every handler on go; true when there was one.</summary>
        public static bool Execute<T>(GameObject go, System.Action<T> send) where T : class
        {
            var list = On<T>(go);
            // A handler's exception propagates and skips the remaining handlers, whereas Unity's
            // ExecuteEvents catches and logs it for each handler.
            foreach (var h in list) send(h);
            return list.Count > 0;
        }

        /// <summary>The first object from go up its parents that has a handler of T.</summary>
        public static GameObject Find<T>(GameObject go) where T : class
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent)
                if (On<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject go, System.Action<T> send) where T : class
        {
            var target = Find<T>(go);
            Execute(target, send);
            return target;
        }
    }
}
