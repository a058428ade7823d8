/*
 * Registers an ILRuntime cross-binding adaptor that lets main-assembly code drive a hot-fix
 * iterator through IEnumerator<object>, IEnumerator and IDisposable. CreateCLRInstance wraps each
 * hot-fix instance in an Adaptor. The Adaptor's members cast CLRInstance and forward each call to
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

/// <summary>
/// 协程跨域适配
/// Lets a hot-fix iterator run as a coroutine (MethodManager.DoCoroutine). The iterator object is
/// a real IEnumerator, so each call is handed on to it.
/// </summary>
public class CoroutineAdapter : CrossBindingAdaptor
{
    public override Type BaseCLRType
    {
        // Null because this adaptor stands for several interfaces at once, which BaseCLRTypes
        // lists instead.
        get { return null; }
    }

    public override Type[] BaseCLRTypes
    {
        get { return new Type[] { typeof(IEnumerator<object>), typeof(IEnumerator), typeof(IDisposable) }; }
    }

    public override Type AdaptorType
    {
        get { return typeof(Adaptor); }
    }

    public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
    {
        return new Adaptor(instance);
    }

    public class Adaptor : IEnumerator<object>, IEnumerator, IDisposable, CrossBindingAdaptorType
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

        public object Current
        {
            // Forwards to the wrapped object's own IEnumerator; the cast throws if CLRInstance
            // does not implement it.
            get { return ((IEnumerator)m_Instance.CLRInstance).Current; }
        }

        public bool MoveNext()
        {
            return ((IEnumerator)m_Instance.CLRInstance).MoveNext();
        }

        public void Reset()
        {
            ((IEnumerator)m_Instance.CLRInstance).Reset();
        }

        public void Dispose()
        {
            // Disposal is optional: an iterator without IDisposable is left alone rather than
            // throwing.
            IDisposable disposable = m_Instance.CLRInstance as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
