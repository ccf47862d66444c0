using Lanrovel.Engineering.Motor.Contracts.Model;

namespace Lanrovel.Implementations.Motor
{
    /// <summary>
    ///   Provides a single entry for a compatibility check.
    /// </summary>
    internal class CompatibilityEntry : ICompatibilityEntry
    {
        /// <summary>
        ///   Gets the name of the motor.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///   Gets the matching category for the motor.
        /// </summary>
        public Category Category { get; private set; }

        /// <summary>
        ///   Initializes a new instance of the <see cref = "CompatibilityEntry" /> class.
        /// </summary>
        /// <param name = "name">The name of the motor.</param>
        /// <param name = "category">The <see cref = "Category" />.</param>
        internal CompatibilityEntry(string name, Category category)
        {
            // Both values are stored as given, with no null check. Only this constructor sets
            // them, so an entry keeps the same name and category for its whole lifetime.
            this.Name = name;
            this.Category = category;
        }
    }
}
