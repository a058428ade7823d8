/*
 * A base type for variable elements that adds nothing to UIExpression.
 */
namespace Client
{
    public class UIVariable : UIExpression
    {
    }
}
