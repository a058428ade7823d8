/*
 * Edges None=0 through Right=4, same order and values as UniWebViewTransitionEdge.
 */
using UnityEngine;

public enum UniWebViewTransitionEdge212
{
    None = 0,
    Top,
    Left,
    Bottom,
    Right
}
