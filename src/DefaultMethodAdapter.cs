using ILRuntime.Runtime.Enviorment;

/// <summary>
/// 默认方法适配
/// Used when a method names no adapter of its own. The hot-fix code then needs no delegate or
/// cross-binding adaptor beyond those MethodManager registers for every method.
/// </summary>
public class DefaultMethodAdapter : IMethodAdapter
{
    public virtual void DelegaterRegister(AppDomain appDomain)
    {
    }

    public virtual void CrossBindingAdaptorRegister(AppDomain appDomain)
    {
    }
}
