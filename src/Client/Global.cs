/*
 * Holds process-wide static state shared across the client: sentinel "invalid" constants, config
 * and resource names, session flags, a random source, a cached channel string, a view-update
 * callback and UI reference resolutions. Most members are plain fields or pass-through properties
 * that any code can read or write. Clear resets CurrentLevel, OnUpdateView and the tourist and
 * first-load flags, and leaves Version, IsDeliverIOS, VsitorToken, FreeStyleWorkID, IsCourseShow
 * and the cached channel untouched. Channel is the only member with logic: it reads the platform
 * channel on first access and keeps it.
 */
using System;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// 全局数据
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// 无效的整型
        /// </summary>
        public const int INVALID_INT = -1;
        /// <summary>
        /// 无效的无符号整型
        /// </summary>
        public const uint INVALID_UINT = UInt32.MaxValue;
        /// <summary>
        /// 无效的长整型
        /// </summary>
        public const long INVALID_LONG = -1;
        /// <summary>
        /// 无效的无符号长整型
        /// </summary>
        public const ulong INVALID_ULONG = UInt64.MaxValue;

        /// <summary>
        /// Float sentinel is -1f, like INVALID_INT and INVALID_LONG; the unsigned sentinels use the
        /// type's maximum value because those types cannot hold -1.
        /// </summary>
        public const float INVALID_FLOAT = -1f;

        /// <summary>
        /// 随机数
        /// </summary>
        public static readonly System.Random Srand = new System.Random();


        public static string AnimationName = "animation";
        public static string strBaseConfigName = "game.xml";
        public static string strResourceInfo = "resourceinfo";
        public static int cooldownTime = 60;  // 获取验证码等待时间(s)

        //是否是审核包
        private static bool _isDeliverIOS = false;
        /// <summary>
        /// Clear does not reset this flag, so the value set here outlives a Clear call.
        /// </summary>
        public static bool IsDeliverIOS { get { return _isDeliverIOS; } set { _isDeliverIOS = value; } }

        private static int _version;
        /// <summary>
        /// Not touched by Clear; it keeps its value until set again.
        /// </summary>
        public static int Version { get { return _version; } set { _version = value; } }

        private static bool _isTourist = false;

        /// <summary>
        /// Reset to false by Clear, unlike VsitorToken, which keeps its value.
        /// </summary>
        public static bool IsTourist
        {
            get
            {
                return _isTourist;
            }

            set
            {
                _isTourist = value;
            }
        }

        /// <summary>
        /// 游客模式登陆是的token， 这里是因为登陆返回顺序有问题所有从static变成set赋值
        /// </summary>
        public static string VsitorToken = "";

        /// <summary>
        /// 新手引导标记
        /// </summary>
        private static bool _isLevelFristLoad = false;
        public static bool IsLevelFristLoad { get { return _isLevelFristLoad; } set { _isLevelFristLoad = value; } }

        private static bool _isLevelScrollFristLoad = false;
        public static bool IsLevelScrollFristLoad { get { return _isLevelScrollFristLoad; } set { _isLevelScrollFristLoad = value; } }
        /// <summary>
        /// Puts the session state back to its starting values: CurrentLevel becomes INVALID_INT and
        /// the three flags become false.
        /// </summary>
        public static void Clear()
        {
            CurrentLevel = Global.INVALID_INT;

            // Assigning null drops every subscribed handler at once, so listeners must subscribe
            // again after Clear.
            OnUpdateView = null;
            _isLevelScrollFristLoad = false;
            _isLevelFristLoad = false;
            _isTourist = false;
        }

        /// <summary>
        /// Read-only, and m_Channel is assigned only inside this getter, so the first non-empty
        /// result is kept for the rest of the process.
        /// </summary>
        public static string Channel
        {
            get
            {
                if (string.IsNullOrEmpty(m_Channel))
                {
                    // Cached on first read, so later platform channel changes are not seen. An
                    // empty or null platform channel falls back to "bratebex".
                    m_Channel = string.IsNullOrEmpty(Platform.GetChannel()) ? "bratebex" : Platform.GetChannel();
                }
                return m_Channel;
            }
        }

        public static string AppSource = "codeBox";
        #region Bools

        /// <summary>
        /// Can modify operation by the player
        /// </summary>
        public static System.Action<bool> OnUpdateView = null;

        #endregion

        /// <summary>
        /// 正在进行挑战
        /// </summary>
        public static int CurrentLevel = Global.INVALID_INT;

        public static string strMethodName = "CodeBox";
        private static string m_Channel = "";
        /// <summary>
        /// GetuiPush ClientId
        /// </summary>
        public static string GetuiPushClientId = "";

        //是否播放过课程介绍
        public static bool IsCourseShow = false;

        //自由式练习本关已使用的Worlkspace的ID
        public static int FreeStyleWorkID = Global.INVALID_INT;

        /// <summary>
        /// 设计该游戏各分辨率下界面大小的固定尺寸-设置了mono的canvas的模式相关
        /// </summary>
        public static float ReferenceResolutionx = 1334f;
        /// <summary>
        /// Mobile design size 1334x750 and PC size 1920x1080 have nearly the same aspect ratio,
        /// about 1.78.
        /// </summary>
        public static float ReferenceResolutiony = 750f;
        
        public static float PCReferenceResolutionx = 1920f;
        public static float PCReferenceResolutiony = 1080f;

        /// <summary>
        /// 偏移
        /// </summary>
        public static Vector3 hudBtnV3;
    }
}
