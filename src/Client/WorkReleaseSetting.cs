using System;

namespace Client {
    /// <summary>
    /// 作品发布配置
    /// </summary>
    public class WorkReleaseSetting {
        /// <summary>
        /// 作品类型
        /// </summary>
        public string WorksType;
        /// <summary>
        /// 作品ID
        /// </summary>
        public string WorkId;
        /// <summary>
        /// 发布回调
        /// </summary>
        public Action ReleaseCallBack;
        /// <summary>
        /// 关闭回调
        /// </summary>
        public Action CloseCallBack;
    }

}
