using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.Device.Contracts.Services.Identification
{
    /// <summary>
    /// Reads and writes single values of the device behind a connection while it is identified.
    /// </summary>
    public interface IOnlineIdentification
    {
        IResult<ParameterId, byte> ReadByte(IConnection connection, ParameterId parameterId);

        IResult<ParameterId, ushort> ReadUShort(IConnection connection, ParameterId parameterId);

        IResult<ParameterId, int> ReadInt(IConnection connection, ParameterId parameterId);

        IResult<ParameterId, uint> ReadUInt(IConnection connection, ParameterId parameterId);

        IResult<ParameterId, string> ReadString(IConnection connection, ParameterId parameterId);

        IResult<ParameterId, bool> WriteInt(IConnection connection, ParameterId parameterId, int value);

        /// <summary>Reads a file of the device into the writer; false when it could not be read.</summary>
        bool ReadFile(IConnection connection, string deviceFileName, System.IO.BinaryWriter writer);
    }
}
