// Stand-in for Unity's ScriptableObject (UnityEngine): a data asset; CreateInstance runs Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // A private Awake or OnEnable declared on a base class is not found here, though Unity
            // calls it.
            foreach (var message in new[] { "Awake", "OnEnable" })
                type.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(so, null);
            return so;
        }
    }
}
