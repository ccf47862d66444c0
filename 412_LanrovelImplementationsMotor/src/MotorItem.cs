/*
 * Holds an immutable name, value and unit triple of strings, set once by the internal constructor
 * and read through IMotorItem.
 */
using System;
using Lanrovel.Engineering.Motor.Contracts.Model;

namespace Lanrovel.Implementations.Motor
{
    internal class MotorItem : IMotorItem
    {
        /// <summary>
        ///     IMotorItem.Name Property
        /// </summary>
        public String Name { get; }

        /// <summary>
        ///     IMotorItem.Value Property
        /// </summary>
        public String Value { get; }

        /// <summary>
        ///     IMotorItem.Unit Property
        /// </summary>
        public String Unit { get; }

        /// <summary>
        /// The strings are stored as given, without null or empty checks.
        /// </summary>
        internal MotorItem(String name, String value, String unit)
        {
            Name = name;
            Value = value;
            Unit = unit;
        }
    }
}
