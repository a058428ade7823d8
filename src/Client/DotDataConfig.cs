/*
 * Holds action code identifiers as a nested enum; each member's underlying integer is its
 * position, starting at 0.
 */
namespace Client
{
    // 埋点数据
    public class DotDataConfig
    {
        // -------------------------编辑器使用数据定义开始--------------------
        // xx- 题目交互埋点
        public enum ActionCodeType
        {
            xxbc001,
            xxbc002,
            xxbc003,
            xxbc004,
            xxbc005,
            xxbc006,
            xxbc007,
            xxbc008,
            xxbc009,
            xxbc010,
            xxbc011,
            xxbc012,
            xxbc013
        }
        // -------------------------编辑器使用数据定义结束--------------------
    }
}
