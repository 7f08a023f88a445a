// Stand-in for Lean Touch's LeanTouch (plug-in not available here).
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    // Each frame, in Update, the fingers are read from the engine's touches (or the left mouse
    // button when there are none) and compared with the last frame.
    public class LeanTouch : MonoBehaviour
    {
        // Screen positions of the fingers of the last frame, by finger id (-1: the mouse).
        private static Dictionary<int, Vector2> lastPositions = new Dictionary<int, Vector2>();

        // The movement of the finger this frame when exactly one is down, else zero.
        public static Vector2 SoloDragDelta { get; private set; }

        // With two or more fingers, their spread now over their spread last frame, else 1.
        public static float PinchScale { get; private set; } = 1f;

        // A new LeanTouch starts with no fingers.
        void Awake()
        {
            lastPositions.Clear();
            SoloDragDelta = Vector2.zero;
            PinchScale = 1f;
        }

        void Update()
        {
            Dictionary<int, Vector2> now = new Dictionary<int, Vector2>();
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    now[touch.fingerId] = touch.position;
                    if (touch.phase == TouchPhase.Began)
                        lastPositions.Remove(touch.fingerId);
                }
            }
            else if (Input.GetMouseButton(0))
            {
                now[-1] = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                if (Input.GetMouseButtonDown(0))
                    lastPositions.Remove(-1);
            }

            // A finger that has just come down (even with the id of a lifted one) has not moved yet.
            List<Vector2> current = new List<Vector2>();
            List<Vector2> last = new List<Vector2>();
            foreach (KeyValuePair<int, Vector2> finger in now)
            {
                Vector2 lastPosition;
                current.Add(finger.Value);
                last.Add(lastPositions.TryGetValue(finger.Key, out lastPosition) ? lastPosition : finger.Value);
            }

            SoloDragDelta = now.Count == 1 ? current[0] - last[0] : Vector2.zero;

            PinchScale = 1f;
            if (now.Count >= 2)
            {
                float lastSpread = Spread(last);
                if (lastSpread > 0f)
                    PinchScale = Spread(current) / lastSpread;
            }

            lastPositions = now;
        }

        // The mean distance of the points from their centre.
        private static float Spread(List<Vector2> points)
        {
            Vector2 centre = Vector2.zero;
            foreach (Vector2 p in points)
                centre += p;
            centre /= points.Count;
            float sum = 0f;
            foreach (Vector2 p in points)
                sum += (p - centre).magnitude;
            return sum / points.Count;
        }
    }
}
