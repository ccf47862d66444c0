using System;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Marks a class as a component that the <see cref="SystemManager"/> creates for a service;
    /// the lifetime says whether one instance is shared (Static) or each request gets a new one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ComponentAttribute : Attribute
    {
        public ComponentAttribute()
            : this(LifetimeType.Static)
        {
        }

        public ComponentAttribute(LifetimeType lifetime)
        {
            Lifetime = lifetime;
        }

        public LifetimeType Lifetime { get; }
    }
}
