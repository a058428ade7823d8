namespace Client.Framework
{
    /// <summary>
    /// The worksType sent with GetMyWorkReq: the player's own works, or course homework.
    /// </summary>
    public enum WorkType
    {
        DIY_WORK = 1,
        DIY_HOMEWORK = 2
    }
}
