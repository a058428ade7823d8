namespace Client.Game
{
    /// <summary>
    /// 特殊角色的配置id (actor.xml)
    /// </summary>
    public static class ActorIdConfig
    {
        /// <summary>
        /// 企鹅
        /// </summary>
        public const int ID_PENGUIN = 21401;

        /// <summary>
        /// 雪怪
        /// </summary>
        public static readonly int[] ID_SNOWMONSTER_LIST = new int[] { 20701, 20712 };
    }
}
