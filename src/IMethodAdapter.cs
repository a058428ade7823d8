using ILRuntime.Runtime.Enviorment;
/// <summary>
/// AppDomain here is ILRuntime's type from the using above, not System.AppDomain.
/// </summary>
public interface IMethodAdapter
{
    /// <summary>
    /// 绑定委托类型
    /// </summary>
    /// <param name="appDomain"></param>
    void DelegaterRegister(AppDomain appDomain);

    /// <summary>
    /// 绑定跨域类型
    /// </summary>
    /// <param name="appDomain"></param>
    void CrossBindingAdaptorRegister(AppDomain appDomain);
}
