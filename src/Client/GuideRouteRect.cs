/*
 * Passes guide-route data to the material of the attached Image: on Start it writes the enclosing
 * Canvas's size as _CanvasSize, and each SetOriginArray call uploads an origin list and a counter.
 * SetOriginArray does nothing until Start has found a material.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Client
{
    [ExecuteInEditMode]
    public class GuideRouteRect : MonoBehaviour
    {
        private Material mat;

        public int OriginSize = 0;

        void Start()
        {
            var image = GetComponent<Image>();
            if (image == null)
            {
                return;
            }
            mat = image.material;
            if (mat != null)
            {
                float width = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.x;
                float height = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y;
                mat.SetVector("_CanvasSize", new Vector4(width, height, 0, 0));
            }
        }
        public void SetOriginArray(List<Vector4> origins)
        {
            if (mat != null)
            {
                // OriginSize counts calls, not list entries; each call adds one whatever origins
                // holds.
                OriginSize++;
                mat.SetVectorArray("_Origin", origins);
                mat.SetFloat("_OriginSize", OriginSize);
            }
        }
    }
}
