/*
 * Gives each type T one lazily created shared instance, built by reflection through T's non-public
 * parameterless constructor, along with a helper that posts messages through MessageBusManager.
 */
using System;
using System.Reflection;
using Client.Messaging.Bus;
using Client;


namespace Client
{
    /// <summary>
    /// 泛型单件
    /// </summary>
    public class TSingleton<T>
    {
        private static T s_Instance;
        public static T Singleton
        {
            get
            {
                // Double-checked locking: the second null test inside the lock ensures that two
                // threads which both saw null create only one instance.
                if (s_Instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (null == s_Instance)
                        {
                            //获取类T的默认构造函数，非公共的
                            ConstructorInfo ci = typeof(T).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, EmptyTypes, null);

                            // A type with no non-public parameterless instance constructor, such
                            // as one whose only constructor is public, cannot be created here and
                            // throws.
                            if (null == ci)//假如没构造函数
                            {
                                throw new InvalidOperationException("class must contain a private constructor");
                            }
                            s_Instance = (T)ci.Invoke(null);//实例化对象
                        }
                    }
                }

                return s_Instance;
                
            }
        }

        /// <summary>
        /// Forwards the message to MessageBusManager under the given key.
        /// </summary>
        protected void AddMessage<K>(string messageKey, K message)
        {
            MessageBusManager.AddMessage<K>(messageKey, message);
        }
        private static object SyncRoot = new Object();
        /// <summary>
        /// Empty type array passed to GetConstructor to select the parameterless constructor.
        /// </summary>
        public static readonly Type[] EmptyTypes = new Type[0];
    }
}
