namespace Lanrovel.Engineering.Motor.Contracts.Model {
    using Lanrovel.Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// Something like mutable DTO (data transfer object)
    /// that contains the user selection for the monitoring configuration.
    /// </summary>
    public class MonitoringUserInput {
        /// <summary>
        /// Corresponding to parameter value of parameter 172/17, subindex 3 (response to I²t monitoring).
        /// </summary>
        public IParameterValue UserSelectionI2XtMonitoring { get; set; }
    }
}
