namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// Undefined arises when neither the entry nor the list default names a target.
    /// </summary>
    public enum ParameterValueTarget
    {
        Engineering,
        Device,
        Undefined,
        // The name the parameter file readers use for the engineering (software) value.
        Software = Engineering
    }
}
