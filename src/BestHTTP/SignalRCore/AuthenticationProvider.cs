using System;


namespace BestHTTP.SignalRCore
{
    /// <summary>
    /// Delegate type for succesful authentication events.
    /// </summary>
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);

    /// <summary>
    /// Delegate type for unsuccesful, failed authentication events.
    /// </summary>
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
