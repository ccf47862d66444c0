namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement
{
    /// <summary>
    /// Checksum of logbook files and data event monitor records: the byte-wise sum of the data.
    /// </summary>
    public static class LogbookChecksum
    {
        /// <summary>
        /// Adds up all bytes of the data; the callers zero or cut off the stored checksum first.
        /// </summary>
        public static uint CalculateChecksum(byte[] data)
        {
            uint checksum = 0;
            foreach (var value in data)
            {
                checksum = unchecked(checksum + value);
            }

            return checksum;
        }
    }
}
