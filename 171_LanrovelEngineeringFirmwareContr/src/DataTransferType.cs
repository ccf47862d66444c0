namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public enum DataTransferType
    {
        /// <summary>
        /// None is 0 and is the default value, and inserting a member shifts the numbers after it.
        /// </summary>
        None, Ftp, Sftp, OpcUa,

        // Names the firmware loader (604) uses.
        ByNetFtp = Ftp,
        BySshFtp = Sftp,
        Invalid = 5600
    }
}
