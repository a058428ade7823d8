using System;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

/// <summary>
/// 热更抽象基类
/// The base of the hot-fix classes that the main assembly holds as objects of its own.
/// </summary>
public abstract class HotFixAbsClass
{
}

/// <summary>
/// 热更抽象基类跨域适配
/// Lets hot-fix classes derive from HotFixAbsClass.
/// </summary>
public class HotFixAbsClassAdapter : CrossBindingAdaptor
{
    public override Type BaseCLRType
    {
        get { return typeof(HotFixAbsClass); }
    }

    public override Type AdaptorType
    {
        get { return typeof(Adaptor); }
    }

    public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
    {
        return new Adaptor(instance);
    }

    public class Adaptor : HotFixAbsClass, CrossBindingAdaptorType
    {
        ILTypeInstance m_Instance;

        public Adaptor(ILTypeInstance instance)
        {
            m_Instance = instance;
        }

        public ILTypeInstance ILInstance
        {
            get { return m_Instance; }
        }
    }
}
