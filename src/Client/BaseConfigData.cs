namespace Client
{
    /// <summary>
    /// 配置表一行数据，以id为键
    /// </summary>
    public class BaseConfigData
    {
        public int id;
    }
}
