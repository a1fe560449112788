// Stand-in for UnityEngine.EventSystems: the current EventSystem, the selection, and a plain pointer raycast over screen-space UI.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system is ignored in this stub, unlike Unity, where BaseEventData keeps it to
        /// serve selectedObject and currentInputModule.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        // Screen position of the pointer, in pixels from the bottom-left corner.
        public Vector2 position { get; set; }
    }

    /// <summary>
    /// Only the hit object is carried here; Unity's RaycastResult also holds the raycaster module,
    /// distance, depth, sorting data and world position.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        GameObject selected;

        // The first enabled EventSystem.
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        void OnEnable()
        {
            systems.Add(this);
        }

        void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>
        /// This stub only stores the selection; Unity also sends a deselect event to the old object
        /// and a select event to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selection)
        {
            selected = selection;
        }

        // True when some raycast target of the UI lies under the mouse.
        public bool IsPointerOverGameObject()
        {
            // Unity answers from the pointer data its current input module last processed; this
            // stub instead raycasts anew at Input.mousePosition.
            var data = new PointerEventData(this);
            Vector3 mouse = Input.mousePosition;
            data.position = new Vector2(mouse.x, mouse.y);
            var results = new List<RaycastResult>();
            RaycastAll(data, results);
            return results.Count > 0;
        }

        // There is no graphics raycaster in a headless run. This stands in for it plainly: every active
        // Graphic with raycastTarget, under a screen-space-overlay Canvas, not under a CanvasGroup that
        // blocks no raycasts, whose rectangle holds the pointer. Their world positions are screen pixels.
        // Topmost first: higher canvas sortingOrder, then later in the hierarchy.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<Graphic>();
            Graphic[] graphics = FindObjectsOfType<Graphic>();
            foreach (Graphic g in graphics)
            {
                if (g.raycastTarget && g.isActiveAndEnabled && ReceivesRaycasts(g) && Contains(g, eventData.position))
                {
                    hits.Add(g);
                }
            }
            var order = new Dictionary<Graphic, int>();
            for (int i = 0; i < graphics.Length; i++)
            {
                order[graphics[i]] = i;
            }
            hits.Sort((a, b) => CompareTopmost(a, b, order));
            foreach (Graphic g in hits)
            {
                raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
            }
        }

        static bool ReceivesRaycasts(Graphic g)
        {
            Canvas canvas = g.GetComponentInParent<Canvas>();
            if (canvas == null || !canvas.enabled || canvas.renderMode != RenderMode.ScreenSpaceOverlay)
            {
                return false;
            }
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        static bool Contains(Graphic g, Vector2 point)
        {
            RectTransform rt = g.transform as RectTransform;
            if (rt == null)
            {
                return false;
            }
            Rect r = rt.rect;
            Vector3 a = rt.TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            Vector3 b = rt.TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            Vector3 c = rt.TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            Vector3 d = rt.TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
            float minX = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x));
            float maxX = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
            float minY = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y));
            float maxY = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
            return point.x >= minX && point.x <= maxX && point.y >= minY && point.y <= maxY;
        }

        static int CompareTopmost(Graphic a, Graphic b, Dictionary<Graphic, int> order)
        {
            Canvas ca = RootCanvas(a);
            Canvas cb = RootCanvas(b);
            if (ca != cb && ca.sortingOrder != cb.sortingOrder)
            {
                return cb.sortingOrder.CompareTo(ca.sortingOrder);
            }
            List<int> pa = SiblingPath(a.transform);
            List<int> pb = SiblingPath(b.transform);
            if (a.transform.root == b.transform.root)
            {
                for (int i = 0; i < Math.Min(pa.Count, pb.Count); i++)
                {
                    if (pa[i] != pb[i])
                    {
                        return pb[i].CompareTo(pa[i]);
                    }
                }
                // A child is drawn over its parent.
                return pb.Count.CompareTo(pa.Count);
            }
            return order[b].CompareTo(order[a]);
        }

        static Canvas RootCanvas(Graphic g)
        {
            Canvas found = null;
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    found = c;
                }
            }
            return found;
        }

        static List<int> SiblingPath(Transform t)
        {
            var path = new List<int>();
            for (; t.parent != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }
    }
}
