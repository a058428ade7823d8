/*
 * Names two tween modes, FromTo and To, as a two-way choice.
 */
namespace DentedPixel.LTEditor
{
    public enum LeanTweenBetween
    {
        FromTo,
        To,
    }
}
