using System;
using System.Linq;
using BestHTTP.PlatformSupport.Memory;
using BestHTTP.Extensions;

using Monitor = BestHTTP.PlatformSupport.Threading.Monitor;

namespace BestHTTP.Logger
{
    /// <summary>
    /// Sets the log events' debug level.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// This will log the plugin's every debug messages to UnityEngine.Debug.
        /// </summary>
        All,

        /// <summary>
        /// This will log messages that helps on the tracking of the plugin's state.
        /// </summary>
        Information,

        /// <summary>
        /// Will log messages that no error, but may signal about a possible future error that we can recover from.
        /// </summary>
        Warning,

        /// <summary>
        /// Every error messages will be logged that the plugin cannot recover from.
        /// </summary>
        Error,

        /// <summary>
        /// Thrown exceptions will be logged.
        /// </summary>
        Exception,

        /// <summary>
        /// Nothing will be logged to UnityEngine.Debug.
        /// </summary>
        None
    }
}
