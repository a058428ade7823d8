namespace Client
{
    /// <summary>
    /// The param of the share window: what is being shared.
    /// </summary>
    public class ShareDesParam
    {
        public SHARETYPE shareType;
    }
}
