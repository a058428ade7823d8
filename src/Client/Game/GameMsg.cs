/*
 * Holds the string keys for game messages: trigger, movement and turning events first, then
 * pushing, pressing, dropping, switching, attacking, checking, following and hiding objects.
 */
namespace Client.Game
{
    public class GameMsg : TSingleton<GameMsg>
    {
        public const string BE_TRIGGER = "be_trigger";
        /// <summary>
        /// The value, not the name, is what gets compared. This value's spelling differs from the
        /// name's and must stay as it is for senders and listeners to match.
        /// </summary>
        public const string ELC_BE_COUNTDOWN = "elc_be_countdowm";
        public const string TRIGGER_SUCC = "trigger_succ";
        public const string MOVE_BE_TRIGGER = "move_be_trigger";
        public const string LEAVE_CURRENT_POINT = "leave_current_point";
        public const string TURN_BE_TRIGGER = "turn_be_trigger";
        public const string CHG_TO_TARGET = "chg_to_target";

        public const string PUSH_OBJECT = "push_object";
        public const string PUSH_OBJECT_TO = "push_object_to";
        public const string PUSH_OBJECT_SPEED = "push_object_speed";
        public const string PRESS_OBJECT_START = "press_object_start";
        public const string PRESS_OBJECT = "press_object";
        public const string PRESS_OBJECT_END = "press_object_end";
        public const string PRESS_OBJECT_SUCC = "press_object_succ";
        public const string DROP_OBJECT = "drop_object";
        public const string SWITCH_OBJECT = "switch_object";
        public const string ATTACK_OBJECT = "attack_object";
        public const string CHECKED_OBJECT = "checked_object";
        public const string CHECKED_FRONT_OBJECT = "checked_front_object";
        /// <summary>
        /// Both following keys are spelled "fllow" in name and value, and code using them must use
        /// the same spelling.
        /// </summary>
        public const string FLLOW_ME = "fllow_me";
        public const string FLLOW_UPDATE_POS = "fllow_update_pos";
        public const string DECK_OUT_OF_RANGE = "deck_out_of_range";
        /// <summary>
        /// 隐藏物体，且使物体无法触发事件
        /// </summary>
        public const string HIDE_OBJECT = "hide_object";
    }
}
