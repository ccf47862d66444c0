using System;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Marks a class as a strategy implementation that a strategy library registers with
    /// <see cref="SystemManager.RegisterStrategyComponent{TStrategy, TImplementation}"/>; the
    /// device strategy manager creates it when a device description names it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class StrategyComponentAttribute : Attribute
    {
        public StrategyComponentAttribute()
        {
        }

        /// <summary>Marks the class as the strategy implementation that callers ask for by this name.</summary>
        public StrategyComponentAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
