// Part of the Unity engine stand-in: what Unity's canvas update does once a frame before drawing, headless: root
// canvases take the screen size, then dirty layouts are rebuilt. It runs at the start of each frame and before the
// event system's helpers raycast.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    internal static class UIPump
    {
        static bool s_Hooked, s_Pumping;

        internal static void Ensure()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            Engine.BeforeFrame += Pump;
        }

        internal static void Pump()
        {
            if (s_Pumping) return;
            s_Pumping = true;
            try
            {
                foreach (var canvas in Canvas.s_Canvases.ToArray())
                    if (canvas) canvas.Drive();
                LayoutRebuilder.Update();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Pumping = false;
            }
        }
    }
}
