namespace Lanrovel.Engineering
{
    using System;

    /// <summary>
    /// Marks an interface as a service interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    internal sealed class ServiceInterfaceAttribute : Attribute
    {
    }
}
