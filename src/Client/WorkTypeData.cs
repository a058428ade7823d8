using System.Collections.Generic;
using Client.Framework;

namespace Client {
    /// <summary>
    /// 作品数据
    /// </summary>
    public class WorkTypeData {
        /// <summary>
        /// 作品列表
        /// </summary>
        public List<WorkInfoData> WorkInfoDatas;
        /// <summary>
        /// 作品类型
        /// </summary>
        public WorkType workType;
    }

}
