namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Holds the value of a parameter.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Gets or sets the length of the parameter in bytes.
        /// </summary>
        public byte Length { get; set; }

        /// <summary>
        /// Gets or sets the data type of the parameter.
        /// </summary>
        public ParameterDataType DataType { get; set; }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public byte[] Value { get; set; }
    }
}
