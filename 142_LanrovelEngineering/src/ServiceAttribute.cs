using System;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Marks an interface as a service that the <see cref="SystemManager"/> hands out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
    }
}
