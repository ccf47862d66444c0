namespace Lanrovel.AddIn.DeviceI900.FunctionExtensions.DeviceApplicationFile
{
    /// <summary>
    /// Options that the device application file of an uploaded i900 is written with (declared by no part; written
    /// from the device application upload, which sets them without asking: an i900 takes the defaults).
    /// </summary>
    public class WriteDeviceApplicationFileOptions
    {
    }
}
