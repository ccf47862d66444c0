namespace Lanrovel.Engineering.Motor.Contracts.Model {
    /// <summary>
    /// Abstraction of a general motor data item that is available 
    /// for both, the Lanrovel motor database and its indexed view.
    /// </summary>
    public interface IMotorItem {
        /// <summary>
        /// Gets the name of the motor item (e.g. 'VOK').
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the value of the motor item (e.g. '3.5').
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Gets the unit of the motor item (e.g. 'A').
        /// </summary>
        string Unit { get; }
    }
}
