/// <summary>
/// Transition edge used when show/hide a UniWebView.
/// </summary>
public enum UniWebViewTransitionEdge
{
    /// <summary>
    /// Use non-transition and just show or hide the <see cref="UniWebView"/>.
    /// </summary>
    None,

    /// <summary>
    /// Use the top of the screen as the transition edge.
    /// </summary>
    Top,

    /// <summary>
    /// Use the left of the screen as the transition edge.
    /// </summary>
    Left,

    /// <summary>
    /// Use the bottom of the screen as the transition edge.
    /// </summary>
    Bottom,

    /// <summary>
    /// Use the right of the screen as the transition edge.
    /// </summary>
    Right
}
