namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    /// <summary>
    /// Module Identity class.
    /// </summary>
    public class ModuleIdentity : IModuleIdentity
    {
        /// <summary>
        /// Instance of hardware type.
        /// </summary>
        private string hardwareType;

        /// <summary>
        /// Gets or sets HardwareType.
        /// </summary>
        public string HardwareType { get { return this.hardwareType; } set { this.hardwareType = value; } }
    }
}
