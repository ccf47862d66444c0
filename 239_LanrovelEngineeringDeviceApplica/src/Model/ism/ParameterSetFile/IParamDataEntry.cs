namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile
{
    /// <summary>
    /// One raw parameter value in the binary parameter set file.
    /// </summary>
    public interface IParamDataEntry
    {
        /// <summary>
        /// The absolute position of the parameter value in the file
        /// </summary>
        long Position { get; set; }

        ushort Size { get; }
        ushort Index { get; }
        ushort SubIndex { get; }
        byte[] Data { get; }
    }
}
