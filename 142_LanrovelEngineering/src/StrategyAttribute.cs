using System;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Marks an interface as a strategy: a function that each device type implements in its own way.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class StrategyAttribute : Attribute
    {
        /// <summary>The name under which device descriptions list the strategy; null for the interface name.</summary>
        public string Name { get; set; }
    }
}
