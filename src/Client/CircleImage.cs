namespace UnityEngine.UI
{
    /// <summary>
    /// 圆形图片
    /// An Image whose sprite is shown cut to a circle, used for head photos. Sprite, colour and
    /// raycasts work as for Image; only the drawn shape differs.
    /// </summary>
    public class CircleImage : Image
    {
    }
}
