// Stand-in for Lean Touch (Lean.Touch): headless, the one finger is the mouse of UnityEngine.Input (left button held =
// finger down), polled once per frame when the fingers are asked for; gestures are computed from it as the plugin does.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        public bool Set;
        public bool StartedOverGui;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        public bool IsOverGui { get { return LeanTouch.PointOverGui(ScreenPosition); } }

        /// <summary>How far the finger moved in the world since the last frame, distance units in front of the camera (Camera.main when none is given).</summary>
        public Vector3 GetWorldDelta(float distance, Camera camera = null)
        {
            return ToWorld(ScreenPosition, distance, camera) - ToWorld(LastScreenPosition, distance, camera);
        }

        static Vector3 ToWorld(Vector2 screenPosition, float distance, Camera camera)
        {
            if (camera == null) camera = Camera.main;
            if (camera == null) return default(Vector3);
            return camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, distance));
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        /// <summary>The mouse finger's index, as in the plugin.</summary>
        public const int MouseFingerIndex = -1;

        /// <summary>The fingers touching the screen, and one that lifted this frame.</summary>
        public static List<LeanFinger> Fingers = new List<LeanFinger>();

        static readonly List<LeanFinger> s_Filtered = new List<LeanFinger>();
        static int s_PolledFrame = -1;

        /// <summary>The fingers now, without those over (or started over) UI when asked; empty unless there are requiredFingerCount of them.</summary>
        public static List<LeanFinger> GetFingers(bool ignoreIfStartedOverGui, bool ignoreIfOverGui, int requiredFingerCount = 0)
        {
            PollFingers();
            s_Filtered.Clear();
            foreach (LeanFinger finger in Fingers)
            {
                if (ignoreIfStartedOverGui && finger.StartedOverGui) continue;
                if (ignoreIfOverGui && finger.IsOverGui) continue;
                s_Filtered.Add(finger);
            }
            if (requiredFingerCount > 0 && s_Filtered.Count != requiredFingerCount)
            {
                s_Filtered.Clear();
            }
            return s_Filtered;
        }

        /// <summary>True when a UI raycast target of the current EventSystem is under the screen point.</summary>
        public static bool PointOverGui(Vector2 screenPosition)
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null) return false;
            var results = new List<RaycastResult>();
            eventSystem.RaycastAll(new PointerEventData(eventSystem) { position = screenPosition }, results);
            return results.Count > 0;
        }

        // Once per frame: the mouse finger appears when the left button goes down, follows Input.mousePosition, and is
        // kept for the frame the button comes up.
        static void PollFingers()
        {
            if (s_PolledFrame == Time.frameCount) return;
            s_PolledFrame = Time.frameCount;
            LeanFinger mouse = Fingers.Find(f => f.Index == MouseFingerIndex);
            bool held = Input.GetMouseButton(0);
            if (!held && (mouse == null || !mouse.Set))
            {
                if (mouse != null) Fingers.Remove(mouse);
                return;
            }
            Vector2 position = Input.mousePosition;
            if (mouse == null)
            {
                mouse = new LeanFinger { Index = MouseFingerIndex, LastScreenPosition = position, ScreenPosition = position };
                mouse.StartedOverGui = PointOverGui(position);
                Fingers.Add(mouse);
            }
            else
            {
                mouse.LastScreenPosition = mouse.ScreenPosition;
                mouse.ScreenPosition = position;
            }
            mouse.Set = held;
        }
    }

    public static class LeanGesture
    {
        /// <summary>The fingers' average world movement since the last frame, distance units in front of the camera.</summary>
        public static Vector3 GetWorldDelta(List<LeanFinger> fingers, float distance, Camera camera = null)
        {
            Vector3 total = default(Vector3);
            if (fingers == null || fingers.Count == 0) return total;
            foreach (LeanFinger finger in fingers)
            {
                total += finger.GetWorldDelta(distance, camera);
            }
            return total / fingers.Count;
        }
    }
}
