using System;
using Client.Game.Map;

namespace Client.Game.Code
{
    /// <summary>
    /// 指令工厂
    /// Creates code pieces and command-type data from the full type names saved with them (the
    /// "full_name" of a serialized program, cmdtype.xml's serializeFullName), by reflection over
    /// the game's own assembly.
    /// </summary>
    public static class CmdFactory
    {
        /// <summary>
        /// null when the name is not an Expression of this assembly
        /// </summary>
        public static Expression CreateExpression(string fullName)
        {
            return Create<Expression>(fullName);
        }

        /// <summary>
        /// null when the name is not a TypeBaseData of this assembly
        /// </summary>
        public static TypeBaseData CreateTypeBase(string serializeFullName)
        {
            return Create<TypeBaseData>(serializeFullName);
        }

        private static T Create<T>(string fullName) where T : class
        {
            if (string.IsNullOrEmpty(fullName))
            {
                LogManager.LogError("CmdFactory create error! full name is empty.");
                return null;
            }
            Type type = typeof(CmdFactory).Assembly.GetType(fullName);
            if (type == null || type.IsAbstract || !typeof(T).IsAssignableFrom(type))
            {
                LogManager.LogError("CmdFactory create error! unknown type: " + fullName);
                return null;
            }
            return Activator.CreateInstance(type) as T;
        }
    }
}
