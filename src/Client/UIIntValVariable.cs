/*
 * An integer value that is a named variable. The hiding val property casts to IntValVariable and
 * sets through the base so the text still refreshes.
 */
using Client.Game.Code;
namespace Client
{
    public class UIIntValVariable : UIIntVal
    {
        public string valName { get { return val.valName; } }
        public new IntValVariable val
        {
            get { return (IntValVariable)m_Expression; }
            set { base.val = value; }
        }
    }
}
