/*
 * Pans an orthographic camera from Lean Touch finger drags and keeps it inside limits derived from
 * the map size. InitCamera must run before the first LateUpdate. It caches the camera, reads its
 * orthographic size, builds the horizontal and vertical limits and places the camera at the
 * clamped origin. After that, each LateUpdate shifts the camera and clamps it through
 * FitCameraPosition, except in frames where MEDataMgr reports a mouse drag.
 */
using Lean.Touch;
using System.Collections.Generic;
using UnityEngine;

namespace MapEditor
{
    public class MECameraControl : MonoBehaviour
    {
        public float showMapWidth = 9f;
        public float cameraFollowSpeed = 5f;
        public float moveStayRestTime = 1f;
        Camera mainCamera;
        Vector2 m_hLimit = Vector2.zero;
        Vector2 m_vLimit = Vector2.zero;
        float m_CameraSize = 6f;

        public void InitCamera(Vector2 mapSize)
        {
            mainCamera = this.GetComponent<Camera>();
            // Must come before GetLimitHeight, which reads m_CameraSize.
            m_CameraSize = mainCamera.orthographicSize;
            m_hLimit = this.GetLimitWidth(mapSize.x);
            m_vLimit = this.GetLimitHeight(mapSize.y);

            Vector3 pos = this.FitCameraPosition(Vector3.zero);
            mainCamera.transform.position = pos;
        }

        void LateUpdate()
        {
            if (Client.TSingleton<MEDataMgr>.Singleton.IsMouseDrag())
                return;

            List<LeanFinger> fingers = LeanTouch.GetFingers(true, true, 0);

            if (fingers.Count > 0)
            {
                float cameraWorldDeltaX = LeanGesture.GetWorldDelta(fingers, 1f, mainCamera).x * 1f;
                float cameraWorldDeltaY = LeanGesture.GetWorldDelta(fingers, 1f, mainCamera).y * 1f;

                Vector3 nextPos = mainCamera.transform.position;
                // Subtracting the delta moves the camera against the finger, so the map appears to
                // follow it.
                nextPos.x -= cameraWorldDeltaX;
                nextPos.y -= cameraWorldDeltaY;

                mainCamera.transform.position = this.FitCameraPosition(nextPos);
            }
        }

        Vector3 FitCameraPosition(Vector3 pos)
        {
            pos.x = Mathf.Clamp(pos.x, m_hLimit.x, m_hLimit.y);
            pos.y = Mathf.Clamp(pos.y, m_vLimit.x, m_vLimit.y);
            pos.z = mainCamera.transform.position.z;
            return pos;
        }

        Vector2 GetLimitWidth(float mapW)
        {
            float limit = mapW - showMapWidth;
            return new Vector2(0, limit);
        }

        Vector2 GetLimitHeight(float mapH)
        {
            // Orthographic size is half the view height, so for mapH 20 and size 6 the vertical
            // range is [0, 20 - 12 + 1] = [0, 9].
            float limit = mapH - m_CameraSize * 2 + 1;
            return new Vector2(0, limit);
        }
    }
}
