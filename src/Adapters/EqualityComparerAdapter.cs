using System;
using System.Collections.Generic;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

/// <summary>
/// 相等比较跨域适配
/// Lets a hot-fix class serve as an IEqualityComparer (for example of a Dictionary); each call is
/// handed on to the hot-fix method of the same name.
/// </summary>
public class EqualityComparerAdapter<T> : CrossBindingAdaptor
{
    public override Type BaseCLRType
    {
        get { return typeof(IEqualityComparer<T>); }
    }

    public override Type AdaptorType
    {
        get { return typeof(Adaptor); }
    }

    public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
    {
        return new Adaptor(appdomain, instance);
    }

    public class Adaptor : IEqualityComparer<T>, CrossBindingAdaptorType
    {
        AppDomain m_AppDomain;
        ILTypeInstance m_Instance;

        public Adaptor(AppDomain appdomain, ILTypeInstance instance)
        {
            m_AppDomain = appdomain;
            m_Instance = instance;
        }

        public ILTypeInstance ILInstance
        {
            get { return m_Instance; }
        }

        public bool Equals(T x, T y)
        {
            return (bool)m_AppDomain.Invoke(m_Instance.Type.FullName, "Equals", m_Instance, x, y);
        }

        public int GetHashCode(T obj)
        {
            return (int)m_AppDomain.Invoke(m_Instance.Type.FullName, "GetHashCode", m_Instance, obj);
        }
    }
}
