namespace Lanrovel.Safety.Integration.EditorFactory
{
    /// <summary>
    /// A saved parameter set of a device with its checksum.
    /// </summary>
    public class SafetyParameterSetData
    {
        private readonly byte[] data;

        public SafetyParameterSetData(object engineeringDevice, byte[] data, ulong checksum)
        {
            EngineeringDevice = engineeringDevice;
            this.data = data;
            Checksum = checksum;
        }

        public object EngineeringDevice { get; }

        public ulong Checksum { get; }

        public byte[] GetParameterSetData() => data;
    }
}
