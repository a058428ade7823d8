/*
 * Declares another empty window type adding nothing to its base.
 */
using ZenFulcrum.EmbeddedBrowser;
using UnityEngine.UI;

namespace Client {
    public class WebUrlPanel : UI.WWindow { }
}
