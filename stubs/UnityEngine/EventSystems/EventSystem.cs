// Stand-in for Unity's EventSystem with its touch input module and UI raycaster, written from the
// scripts' calls (TouchInput.IsOverUI). current is null unless the host makes one. Each frame it turns
// the injected touches into pointer down/up/click/drag events on the UI under them.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private const int k_DragThreshold = 10; // pixels
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        [NonSerialized] private Dictionary<int, PointerEventData> m_Pointers;

        public static EventSystem current
        {
            get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable() { if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); m_Pointers?.Clear(); }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        /// <summary>Active raycast-target Graphics whose screen rectangle holds the position, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<(Graphic g, List<int> order)>();
            // Every active Graphic on an enabled canvas whose rectangle holds the point is hit.
            // There is no raycastTarget check, no GraphicRaycaster is needed, and hits are ordered
            // by hierarchy path alone. Unity hits only raycastTarget graphics, through each
            // canvas's GraphicRaycaster, and orders them by canvas sorting and depth.
            foreach (var g in FindObjectsOfType<Graphic>())
                if (g.IsActive() && g.canvas != null && g.canvas.enabled && BlocksRaycasts(g.transform)
                    && UIGeometry.ScreenRect(g.rectTransform).Contains(eventData.position))
                    hits.Add((g, HierarchyOrder(g.transform)));
            hits.Sort((a, b) => CompareOrder(b.order, a.order));
            for (int i = 0; i < hits.Count; i++)
                raycastResults.Add(new RaycastResult { gameObject = hits[i].g.gameObject });
        }

        /// <summary>Whether the mouse pointer (finger 0) is over UI.</summary>
        public bool IsPointerOverGameObject()
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            return hits.Count > 0;
        }

        private static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.blocksRaycasts) return false;
            return true;
        }

        private static List<int> HierarchyOrder(Transform t)
        {
            var order = new List<int>();
            for (; t != null; t = t.parent) order.Insert(0, t.GetSiblingIndex());
            return order;
        }

        private static int CompareOrder(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Count.CompareTo(b.Count);
        }

        // The input module: touches (the mouse mirrors finger 0) become pointer events.
        protected virtual void Update()
        {
            if (current != this) return;
            if (m_Pointers == null) m_Pointers = new Dictionary<int, PointerEventData>();
            for (int i = 0; i < Input.touchCount; i++)
            {
                var t = Input.GetTouch(i);
                if (t.phase == TouchPhase.Began) Press(t.fingerId, t.position);
                else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) Move(t.fingerId, t.position);
                else Release(t.fingerId, t.position);
            }
        }

        private GameObject Hit(PointerEventData e)
        {
            var hits = new List<RaycastResult>();
            RaycastAll(e, hits);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        /// <summary>
        /// Unlike Unity's touch module, press sends no pointer-enter or initialize-potential-drag
        /// event and leaves the selection unchanged.
        /// </summary>
        private void Press(int id, Vector2 pos)
        {
            var e = new PointerEventData(this) { position = pos, pressPosition = pos };
            var go = Hit(e);
            e.pointerPress = EventHandlers.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(e)) ?? EventHandlers.Find<IPointerClickHandler>(go);
            e.pointerDrag = EventHandlers.Find<IDragHandler>(go);
            m_Pointers[id] = e;
        }

        private void Move(int id, Vector2 pos)
        {
            if (!m_Pointers.TryGetValue(id, out var e)) return;
            e.delta = pos - e.position;
            e.position = pos;
            if (e.pointerDrag != null && !e.dragging && (pos - e.pressPosition).sqrMagnitude >= k_DragThreshold * k_DragThreshold)
            {
                EventHandlers.Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                e.dragging = true;
                if (e.pointerPress != e.pointerDrag)
                {
                    EventHandlers.Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                    e.pointerPress = null;
                }
            }
            if (e.dragging && e.delta != Vector2.zero) EventHandlers.Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
        }

        private void Release(int id, Vector2 pos)
        {
            if (!m_Pointers.ContainsKey(id)) return;
            // Unity skips move and drag on the release frame; here the final position goes through
            // Move, so a release can begin a drag or send one last OnDrag, and no drop event is
            // sent.
            Move(id, pos);
            var e = m_Pointers[id];
            m_Pointers.Remove(id);
            EventHandlers.Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            var over = Hit(e);
            if (e.pointerPress != null && EventHandlers.Find<IPointerClickHandler>(over) == e.pointerPress)
                EventHandlers.Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            if (e.dragging) EventHandlers.Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            e.dragging = false;
        }
    }
}
