using System;

namespace Client {
    /// <summary>
    /// Options passed to a web page window as its show parameter.
    /// </summary>
    public class WebUrlParam { 
        /// <summary>
        /// 参数集合（支持传入多个key+values，egg:["http://www.baidu.com","username",userName,"password",Password,]）
        /// </summary>
        public string[] m_params;
        /// <summary>
        /// 是否是竖屏
        /// </summary>
        public bool isProtrait = false;

        /// <summary>
        /// 是否需要拼接参数
        /// </summary>
        public bool isCombinParams = true;

        /// <summary>
        /// 是否需要导航栏
        /// </summary>
        public bool isNeedNav = true;

        /// <summary>
        /// 视频地址
        ///  为空则不显示视频播放按钮
        /// </summary>
        public String ideVideoUrl ="";

        /// <summary>
        /// 视频总时长
        /// </summary>
        public int ideVideoTotalTime;

        /// <summary>
        /// 是否退出时需要重新播放背景音乐
        /// </summary>
        public bool isExitNeedPlayAudio;

        /// <summary>
        /// 关闭回调
        /// </summary>
        public Action CloseCallBack;

        /// <summary>
        /// 刷新回调
        /// </summary>
        public Action RefreshCallBack;

       
    }
}
