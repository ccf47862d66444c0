using System.Linq;

namespace Lanrovel.Model.Safety
{
    /// <summary>Represents the Safety-data of a specific drive. Data is assumed to be consistent across functions 
    /// like the CRC32-value named crc should be the result from crc32 of the byte[] parameter set. 
    /// There may be methods in IModel that check the consistency of safety data</summary>
    public interface ISafetyData
    {
        /// <summary>The ByteStream of the Parameters.</summary>
        byte[] ParameterSet { get; set; }
        /// <summary>A double CRC32-checksum that was calculated in addition to the checksum of the parameterset designated 
        /// by DriveMode as Logic Drive</summary>
        ulong ParameterSetCrc { get; set; }
        /// <summary>The Password that was needed for the last download to this drive</summary>
        byte[] DownloadPassword { get; set; }
        /// <summary>Modeflag for the safety level of the drive. None is invalid</summary>
        DriveMode DriveMode { get; set; }
    }
}
