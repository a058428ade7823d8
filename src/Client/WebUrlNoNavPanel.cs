/*
 * Declares a window type with no members beyond its base window.
 */
using ZenFulcrum.EmbeddedBrowser;

namespace Client {
    public class WebUrlNoNavPanel : UI.WWindow { }
}
