using System;
using System.Collections.Generic;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

/// <summary>
/// 比较器跨域适配
/// Lets a hot-fix class serve as an IComparer (for example to List.Sort); Compare is handed on to
/// the hot-fix method of the same name.
/// </summary>
public class IComparerAdapter<T> : CrossBindingAdaptor
{
    public override Type BaseCLRType
    {
        get { return typeof(IComparer<T>); }
    }

    public override Type AdaptorType
    {
        get { return typeof(Adaptor); }
    }

    public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
    {
        return new Adaptor(appdomain, instance);
    }

    public class Adaptor : IComparer<T>, CrossBindingAdaptorType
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

        public int Compare(T x, T y)
        {
            return (int)m_AppDomain.Invoke(m_Instance.Type.FullName, "Compare", m_Instance, x, y);
        }
    }
}
