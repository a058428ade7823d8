/*
 * Handles mouse interaction with placed map objects: left-button dragging and right-button
 * shortcut menus. Each Update first checks the UI under the cursor, and the frame is ignored if a
 * selectable control or a modal is hit while no drag is running. A left press raycasts from the
 * main camera; on a hit it starts a drag, records the grab offset and enlarges the MapElement.
 * While the drag flag is set the object follows the cursor, and the left release clears the flag,
 * restores the element's scale and snaps it with RestrictPos. A right press outside a drag opens
 * the shortcut menu for the hit element.
 */
using Client;
using Lean.Touch;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MapEditor
{
    public class MapContainer : MonoBehaviour
    {
        public Material[] outlineMaterials;
        public GameObject friendIdPrefab;
        public Sprite triggerSprite;
        public Sprite routeSprite;
        GameObject mDragTarget;
        Vector3 screenPosition;
        Vector3 offset;
        bool isMouseDrag = false;

        public bool IsMouseDrag { get => isMouseDrag; }

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            this.GameObjectDragAndDrog();
        }
        /// <summary>
        /// Returns true when the Canvas raycast still has a hit after dropping every result that
        /// has no Selectable component and is not named ModalTemplate(Clone). EventSystem and
        /// Canvas are looked up by name on each call, so a missing one throws.
        /// </summary>
        bool CheckGuiRaycastObjects()
        {
            PointerEventData eventData = new PointerEventData(GameObject.Find("EventSystem").GetComponent<EventSystem>());
            eventData.pressPosition = Input.mousePosition;
            eventData.position = Input.mousePosition;

            List<RaycastResult> list = new List<RaycastResult>();
            GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().Raycast(eventData, list);

            // Walking from the end keeps the remaining indices valid while entries are removed.
            for(int i=list.Count-1; i>=0; i--)
            {
                RaycastResult rr = list[i];
                if (rr.gameObject.GetComponent<Selectable>() == null && rr.gameObject.name != "ModalTemplate(Clone)")
                {
                    list.Remove(rr);
                }
            }

            return list.Count > 0;
        }

        /// <summary>
        /// Also stores the hit object in mDragTarget, which is null when the ray hits nothing.
        /// </summary>
        GameObject ReturnGameObjectDrag(out RaycastHit hit)
        {
            mDragTarget = null;
            LayerMask collisionMask = 1 << LayerMask.NameToLayer("MapEditor");

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray.origin, ray.direction * 10, out hit, collisionMask.value))
            {
                mDragTarget = hit.collider.gameObject;
            }
            return mDragTarget;
        }

        void GameObjectDragAndDrog()
        {
            // While the pointer is over UI and no drag is active, nothing is handled this frame.
            if (CheckGuiRaycastObjects() && !isMouseDrag)
                return;

            if (Input.GetMouseButtonDown(MapElement.MOUSE_BUTTON_LEFT))
            {
                RaycastHit hit;
                mDragTarget = ReturnGameObjectDrag(out hit);

                if (mDragTarget != null)
                {
                    isMouseDrag = true;

                    // Keeping the target's screen depth lets ScreenToWorldPoint map the cursor
                    // onto the target's plane. The offset keeps the grab point under the cursor
                    // instead of jumping the object's origin to it.
                    screenPosition = Camera.main.WorldToScreenPoint(mDragTarget.transform.position);
                    offset = mDragTarget.transform.position - Camera.main.ScreenToWorldPoint(
                        new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPosition.z));

                    MapElement mapElement = mDragTarget.GetComponent<MapElement>();
                    if (mapElement != null)
                    {
                        Debug.Log("touch id >>>> " + mapElement.actorInfo.id);
                        mapElement.Zoom(true);
                    }
                }
            }
            else if(Input.GetMouseButtonDown(MapElement.MOUSE_BUTTON_RIGHT) && !isMouseDrag)
            {
                // Reached only when no drag is running, so the menu does not open over an object
                // being moved.
                RaycastHit hit;
                mDragTarget = ReturnGameObjectDrag(out hit);

                if (mDragTarget != null)
                {
                    MapElement mapElement = mDragTarget.GetComponent<MapElement>();
                    if(mapElement != null)
                    {
                        TSingleton<MEUIController>.Singleton.ShowShortCut(mapElement);
                    }

                }
            }

            // Release clears the drag flag even if nothing was grabbed. The last target, if it is
            // a MapElement, gets its normal scale back and is snapped into the map grid.
            if (Input.GetMouseButtonUp(MapElement.MOUSE_BUTTON_LEFT))
            {
                TSingleton<MEUIController>.Singleton.TryHideShortCut();

                isMouseDrag = false;

                if (mDragTarget != null)
                {
                    MapElement mapElement = mDragTarget.GetComponent<MapElement>();
                    if (mapElement != null)
                    {
                        mapElement.Zoom(false);
                        mapElement.RestrictPos();
                    }
                }
            }
            else if (Input.GetMouseButtonDown(MapElement.MOUSE_BUTTON_RIGHT))
            {
                TSingleton<MEUIController>.Singleton.TryHideShortCut();
            }

            // Runs on every frame of a drag, including the frame that started it.
            if (isMouseDrag)
            {
                Vector3 curScreenPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPosition.z);
                Vector3 curWorldPosition = Camera.main.ScreenToWorldPoint(curScreenPosition) + offset;
                mDragTarget.transform.position = new Vector3(curWorldPosition.x, curWorldPosition.y, curWorldPosition.z);
            }
        }
    }
}
