// Stand-in for Coffee.UIEffects (UI shader effects): the game only imports the namespace; UIEffect, the plugin's main
// component, stands there so a view may carry it. Nothing is drawn.
using UnityEngine.UI;

namespace Coffee.UIEffects
{
    public class UIEffect : BaseMeshEffect
    {
    }
}
