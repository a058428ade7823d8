namespace Client
{
    /// <summary>
    /// 代表IDE 小编程返回的数据
    /// </summary>
    public class IDEServerData
    {
        /// <summary>
        /// 服务器是否有新的IDE
        /// </summary>
        public bool HaveNew;
        
        /// <summary>
        /// 服务器IDE 地址
        /// </summary>
        public string Url;

        /// <summary>
        /// 服务器IDE  版本号
        /// </summary>
        public int Version;
        
        /// <summary>
        /// IDE小编程描述
        /// </summary>
        public string VersionDesc;

        /// <summary>
        /// 最原始的数据
        /// </summary>
        public WebUrlParam WebUrlParam;
    }
}
