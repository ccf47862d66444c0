namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    /// <summary>
    /// The step texts the worker shows while it writes the encoder and gearbox data of the motor
    /// description; they are kept in this assembly's Resource table.
    /// </summary>
    internal static class EdsResources
    {
        internal static string InitializingEncoderSettings => Resource.ResourceManager.GetString("InitializingEncoderSettings", Resource.Culture);

        internal static string InitializingGearboxSettings => Resource.ResourceManager.GetString("InitializingGearboxSettings", Resource.Culture);
    }
}
