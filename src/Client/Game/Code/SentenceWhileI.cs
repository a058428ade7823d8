/*
 * A loop with no condition: at every block end the block is reset and Executing is returned, so it
 * never ends through OnBlockEnd.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    public class SentenceWhileI : CodeBlock
    {
        public SentenceWhileI() : base()
        {
        }

        protected override ErrorCode OnBlockEnd()
        {
            base.Restore();
            return ErrorCode.Executing;
        }
    }
}
