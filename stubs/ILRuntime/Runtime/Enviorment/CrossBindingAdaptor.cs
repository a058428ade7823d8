// Stand-in for ILRuntime's CrossBindingAdaptor (ILRuntime.Runtime.Enviorment): the base of the adaptors that let
// hot-fix classes derive from or implement main-assembly types.
using System;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Enviorment
{
    public abstract class CrossBindingAdaptor
    {
        /// <summary>The main-assembly type that hot-fix classes derive from or implement; null when BaseCLRTypes names several.</summary>
        public abstract Type BaseCLRType { get; }

        public virtual Type[] BaseCLRTypes
        {
            get { return null; }
        }

        /// <summary>The class that stands for a hot-fix instance on the main-assembly side.</summary>
        public abstract Type AdaptorType { get; }

        public abstract object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance);
    }
}
