/*
 * Holds static ids of particular actor kinds, the list of deck ids, the message texts shown by the
 * editor and a sentinel friend value. FileData pairs a file name with a selection flag. None of
 * the static fields are readonly, so any code can reassign them at run time.
 */
using Client;
using System.Collections.Generic;

namespace MapEditor
{
    public class MEConfig
    {
        /// <summary>
        /// 怪物鸟
        /// </summary>
        public static int ID_BIRD = 10002;
        /// <summary>
        /// 怪物蘑菇
        /// </summary>
        public static int ID_MASHROOM = 10003;

        /// <summary>
        /// 牌组机关（指导牌组）
        /// </summary>
        public static int ID_DECK_ROUTE = 20909;

        /// <summary>
        /// 牌组机关（选择牌组）
        /// </summary>
        public static int ID_DECK_BUILDER = 30013;

        /// <summary>
        /// 终点ID
        /// </summary>
        public static int ID_TERMINAL_POINT = 30003;

        /// <summary>
        /// 雪块大怪
        /// </summary>
        public static int ID_SNOWMONSTER_RAND_BIG = 20712;

        /// <summary>
        /// 企鹅
        /// </summary>
        public static int ID_PENGUIN = 21401;

        /// <summary>
        /// 大雪球
        /// </summary>
        public static int ID_SNOW_BALL = 21402;

        /// <summary>
        /// 牌组ID列表
        /// </summary>
        public static List<int> ID_DECK_LIST = new List<int>() { 20901, 20902 };

        /// <summary>
        /// 指导线ID
        /// </summary>
        public static int ID_GUIDE_ROUTE = 21501;

        /// <summary>
        /// User-facing messages, in Chinese. They cover a missing terminal point, a terminal point
        /// without a target, save and import success, incomplete map info, and failures when adding
        /// or deleting a variable.
        /// </summary>
        public static string MSG_NO_TERMINAL_POINT = "没有终点，请重新编辑！";
        public static string MSG_TERMINAL_NO_TARGET = "终点没有Target，请重新编辑！";
        public static string MSG_SAVE_SUCCESS = "保存成功！";
        public static string MSG_IMPORT_SUCCESS = "导入成功！";
        public static string MSG_MAP_INFO_NOT_ENOUGH = "地图初始信息不全，请仔细填写!";
        public static string MSG_ADD_VAR_INVALID = "添加变量异常，请检查输入环境！！！";
        public static string MSG_DEL_VAR_INVALID = "删除变量异常，请检查输入环境！！！";
        
        /// <summary>
        /// Differs from the -1 that MapElement treats as no friend and hides the label for.
        /// </summary>
        public static int FRIEND_DELETE_ATTACHED = -99;
    }

    public class FileData
    {
        public bool isChosen;
        public string fileName;

        public FileData(bool isChosen, string fileName)
        {
            this.isChosen = isChosen;
            this.fileName = fileName;
        }
    }
}
