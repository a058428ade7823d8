/*
 * Registers an ILRuntime adaptor so a hot-fix class can be used wherever the main assembly expects
 * IComparable<T>. Each hot-fix instance is wrapped in an Adaptor that keeps the AppDomain so it
 * can call back into the interpreter.
 */
using System;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

/// <summary>
/// 可比较跨域适配
/// Lets a hot-fix class implement IComparable; CompareTo is handed on to the hot-fix method of the
/// same name.
/// </summary>
public class IComparableAdapter<T> : CrossBindingAdaptor
{
    public override Type BaseCLRType
    {
        get { return typeof(IComparable<T>); }
    }

    public override Type AdaptorType
    {
        get { return typeof(Adaptor); }
    }

    public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
    {
        return new Adaptor(appdomain, instance);
    }

    public class Adaptor : IComparable<T>, CrossBindingAdaptorType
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

        public int CompareTo(T other)
        {
            // Looks the method up by the hot-fix type's full name on every call and unboxes the
            // result, so the hot-fix CompareTo must return an int or the cast throws.
            return (int)m_AppDomain.Invoke(m_Instance.Type.FullName, "CompareTo", m_Instance, other);
        }
    }
}
