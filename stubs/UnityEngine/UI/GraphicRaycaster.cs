// Stand-in for Unity's GraphicRaycaster (UnityEngine.UI), headless: finds the Graphics of its canvas under a screen
// point, topmost (last drawn) first, honouring raycastTarget, CanvasGroup.blocksRaycasts and masks.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        [FormerlySerializedAs("ignoreReversedGraphics")] [SerializeField] bool m_IgnoreReversedGraphics = true;
        /// <summary>
        /// This stub stores the value but never reads it. Unity's GraphicRaycaster casts 2D and/or
        /// 3D physics rays, so that colliders in front of a Graphic block the hit.
        /// </summary>
        [FormerlySerializedAs("blockingObjects")] [SerializeField] BlockingObjects m_BlockingObjects = BlockingObjects.None;

        protected GraphicRaycaster() { }

        public bool ignoreReversedGraphics
        {
            get { return m_IgnoreReversedGraphics; }
            set { m_IgnoreReversedGraphics = value; }
        }

        public BlockingObjects blockingObjects
        {
            get { return m_BlockingObjects; }
            set { m_BlockingObjects = value; }
        }

        Canvas canvas { get { return GetComponent<Canvas>(); } }

        public override Camera eventCamera
        {
            get
            {
                var c = canvas;
                return c != null ? CameraOf(c.rootCanvas) : null;
            }
        }

        public override int sortOrderPriority
        {
            get
            {
                var c = canvas;
                return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority;
            }
        }

        public override int renderOrderPriority
        {
            get
            {
                var c = canvas;
                return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.rootCanvas.renderOrder : base.renderOrderPriority;
            }
        }

        public override BaseRaycaster rootRaycaster
        {
            get
            {
                var c = canvas;
                var root = c != null ? c.rootCanvas.GetComponent<GraphicRaycaster>() : null;
                return root != null ? root : this;
            }
        }

        internal static Camera CameraOf(Canvas root)
        {
            if (root.renderMode == RenderMode.ScreenSpaceOverlay) return null;
            if (root.renderMode == RenderMode.ScreenSpaceCamera) return root.worldCamera;
            return root.worldCamera != null ? root.worldCamera : Camera.main;
        }

        struct Candidate
        {
            public Graphic graphic;
            public Canvas canvas;
            public Canvas sortCanvas;
            public Canvas root;
            public int depth;
        }

        // Every enabled Graphic under an active object, in drawing order; depth counts within the root canvas.
        static void Collect(Transform t, Canvas canvas, Canvas sortCanvas, Canvas root, ref int depth, List<Candidate> output)
        {
            var go = t.gameObject;
            if (!go.activeSelf) return;
            var c = go.GetComponent<Canvas>();
            if (c != null && c.enabled)
            {
                if (root == null)
                {
                    root = c;
                    sortCanvas = c;
                    depth = 0;
                }
                else if (c.overrideSorting) sortCanvas = c;
                canvas = c;
            }
            if (canvas != null)
            {
                foreach (var g in go.GetComponents<Graphic>())
                    if (g.enabled) output.Add(new Candidate { graphic = g, canvas = canvas, sortCanvas = sortCanvas, root = root, depth = depth++ });
            }
            foreach (Transform child in t) Collect(child, canvas, sortCanvas, root, ref depth, output);
        }

        static List<Candidate> CollectAll()
        {
            var list = new List<Candidate>();
            foreach (var root in GameObject.Roots.ToArray())
            {
                int depth = 0;
                Collect(root.transform, null, null, null, ref depth, list);
            }
            return list;
        }

        static bool Hit(Candidate c, Vector2 sp, Camera cam, bool ignoreReversed)
        {
            var g = c.graphic;
            if (!g.raycastTarget || g.canvasRenderer.cull) return false;
            if (ignoreReversed)
            {
                var viewForward = cam != null ? cam.transform.rotation * Vector3.forward : Vector3.forward;
                if (Vector3.Dot(viewForward, g.transform.rotation * Vector3.forward) <= 0f) return false;
            }
            return RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, sp, cam) && g.Raycast(sp, cam);
        }

        static RaycastResult Result(Candidate c, Vector2 sp, Camera cam, BaseRaycaster module, int index)
        {
            var t = c.graphic.transform;
            Vector3 world;
            if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(c.graphic.rectTransform, sp, cam, out world)) world = t.position;
            float distance = 0f;
            // This stub uses the dot product alone and keeps hits at any distance. Unity's
            // raycaster divides this dot by the dot with the ray's direction and skips graphics
            // whose distance comes out negative.
            if (cam != null) distance = Vector3.Dot(t.forward, t.position - cam.transform.position);
            return new RaycastResult
            {
                gameObject = c.graphic.gameObject,
                module = module,
                distance = distance,
                screenPosition = sp,
                index = index,
                depth = c.depth,
                sortingLayer = c.sortCanvas.sortingLayerID,
                sortingOrder = c.sortCanvas.sortingOrder,
                worldPosition = world,
                worldNormal = -t.forward
            };
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var own = canvas;
            if (own == null || !own.isActiveAndEnabled) return;
            var cam = eventCamera;
            var hits = new List<Candidate>();
            var all = new List<Candidate>();
            int depth = 0;
            Collect(own.rootCanvas.transform, null, null, null, ref depth, all);
            foreach (var c in all)
                if (c.canvas == own && Hit(c, eventData.position, cam, m_IgnoreReversedGraphics)) hits.Add(c);
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            foreach (var c in hits) resultAppendList.Add(Result(c, eventData.position, cam, this, resultAppendList.Count));
        }

        // Stand-in: what all canvases together would find, topmost first (overlay above camera canvases, then camera
        // depth, sorting order and drawing order), for scenes that have no raycaster.
        internal static List<RaycastResult> RaycastEverything(Vector2 sp)
        {
            var hits = new List<KeyValuePair<Candidate, Camera>>();
            foreach (var c in CollectAll())
            {
                var cam = CameraOf(c.root);
                if (Hit(c, sp, cam, true)) hits.Add(new KeyValuePair<Candidate, Camera>(c, cam));
            }
            hits.Sort((a, b) =>
            {
                int ao = a.Key.root.renderMode == RenderMode.ScreenSpaceOverlay ? 1 : 0, bo = b.Key.root.renderMode == RenderMode.ScreenSpaceOverlay ? 1 : 0;
                if (ao != bo) return bo.CompareTo(ao);
                if (a.Value != null && b.Value != null && a.Value.depth != b.Value.depth) return b.Value.depth.CompareTo(a.Value.depth);
                if (a.Key.sortCanvas.sortingOrder != b.Key.sortCanvas.sortingOrder) return b.Key.sortCanvas.sortingOrder.CompareTo(a.Key.sortCanvas.sortingOrder);
                if (a.Key.root != b.Key.root) return b.Key.root.renderOrder.CompareTo(a.Key.root.renderOrder);
                return b.Key.depth.CompareTo(a.Key.depth);
            });
            var results = new List<RaycastResult>();
            foreach (var h in hits) results.Add(Result(h.Key, sp, h.Value, null, results.Count));
            return results;
        }
    }
}
