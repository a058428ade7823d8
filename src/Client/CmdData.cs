using System.Collections.Generic;

namespace Client
{
    /// <summary>
    /// 指令配置，cmd.xml中的一行
    /// </summary>
    public class CmdData : BaseConfigData
    {
        /// <summary>
        /// 指令大类型 (CmdType)
        /// </summary>
        public int type;
        public string viewPath;
        /// <summary>
        /// 指令块预制体路径
        /// </summary>
        public string cmdPath;
        /// <summary>
        /// 可执行该指令的角色id，空为不限
        /// </summary>
        public List<int> playerFilter;
    }
}
