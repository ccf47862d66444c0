namespace Lanrovel.Engineering.Motor.Contracts.Model {
    /// <summary>
    /// Item in motor index that contains a value.
    /// </summary>
    public class IndexValueItem {
        /// <summary>
        /// Initializes a new instance of the <see cref="IndexValueItem"/> class.
        /// </summary>
        /// <param name="name">Name of the attribute in <see cref="IMotorDescriptionIndex"/>.</param>
        /// <param name="value">Value of the attribute.</param>
        /// <param name="unit">Unit of the attribute.</param>
        public IndexValueItem(string name, string value, string unit) {
            // Arguments are stored as given; an empty or null unit is kept, not replaced.
            Name = name;
            Value = value;
            Unit = unit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexValueItem"/> class.
        /// </summary>
        /// <param name="name">Name of the attribute in <see cref="IMotorDescriptionIndex"/>.</param>
        /// <param name="value">Value of the attribute.</param>
        public IndexValueItem(string name, string value) {
            // This overload never assigns Unit, so it stays null rather than empty. Code that
            // prints or compares the unit must allow for null.
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Name of the attribute in <see cref="IMotorDescriptionIndex"/>.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Value of the attribute.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Unit of the attribute.
        /// </summary>
        public string Unit { get; private set; }
    }
}
