using System;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Marks an interface as a system facade: the part of the engineering system that a function
    /// extension or strategy is handed to reach the services it needs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class SystemFacadeAttribute : Attribute
    {
    }
}
