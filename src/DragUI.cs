/*
 * Moves a UI element with the pointer while it is dragged and clamps it inside a box. The box is
 * read once in Awake from the world positions of objects named Top, Down, Left and Right.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    private RectTransform m_RT;

    /// <summary>
    /// Packs the bounds as x = Top y, y = Down y, z = Left x and w = Right x. Awake throws if any
    /// of the four objects is absent.
    /// </summary>
    Vector4 _bound;
    void Awake()
    {
        _bound = new Vector4(GameObject.Find("Top").transform.position.y,
            GameObject.Find("Down").transform.position.y,
            GameObject.Find("Left").transform.position.x,
            GameObject.Find("Right").transform.position.x);
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        gameObject.GetComponent<Transform>().position = Input.mousePosition;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        m_RT = gameObject.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(m_RT, eventData.position, eventData.enterEventCamera, out globalMousePos);
        // Each axis is clamped separately. With Top at y 5, a pointer at y 7 is pinned to 5 while
        // x still follows the pointer.
        if (globalMousePos.y > _bound.x)
        {
            globalMousePos = new Vector3(globalMousePos.x, _bound.x, globalMousePos.z);
        }
        else if (globalMousePos.y < _bound.y)
        {
            globalMousePos = new Vector3(globalMousePos.x, _bound.y, globalMousePos.z);
        }
        if (globalMousePos.x < _bound.z)
        {
            globalMousePos = new Vector3(_bound.z, globalMousePos.y, globalMousePos.z);
        }
        else if (globalMousePos.x > _bound.w)
        {
            globalMousePos = new Vector3(_bound.w, globalMousePos.y, globalMousePos.z);
        }

        m_RT.position = globalMousePos;
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
    }
}
