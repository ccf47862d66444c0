using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// This interface split the read and writes not over the current devices
    /// communication channel, but instead to be on a more higher level. So the
    /// seperation of codeparameter manager and indexparameter manager are no
    /// longer necessary.
    /// This interface is also used c++ projects.
    /// </summary>
    [Service]
    public interface IParameterCommunication
    {
        /// <summary>
        /// Reads one byte of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be read.</param>
        /// <returns> Returns the parameter result with one byte and the appropriate parameter id.</returns>
        IResult<ParameterId, byte> ReadByte(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Reads one signed byte (in long notation) of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be read.</param>
        /// <returns> Returns the parameter result with one byte (in long notation) and the appropriate parameter id.</returns>
        IResult<ParameterId, sbyte> ReadSByte(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Reads one unsigned short (16 Bit) of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be read.</param>
        /// <returns> Returns the parameter result with one unsigned short and the appropriate parameter id.</returns>
        IResult<ParameterId, ushort> ReadUShort(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Reads one unsigned integer (32 Bit) of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be read.</param>
        /// <returns> Returns the parameter result with one unsigned integer and the appropriate parameter id.</returns>
        IResult<ParameterId, uint> ReadUInt(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Reads one string of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be read.</param>
        /// <returns> Returns the parameter result with one string and the appropriate parameter id.</returns>
        IResult<ParameterId, string> ReadString(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Reads one byte array (8 Bit) of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be read.</param>
        /// <returns> Returns the parameter result with one byte array and the appropriate parameter id.</returns>
        IResult<ParameterId, byte[]> ReadByteArray(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Writes one byte of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be written.</param>
        /// <returns> Returns the parameter result.</returns>
        IResult<ParameterId, bool> WriteByte(IDevice device, ParameterId parameterId, byte value);

        /// <summary>
        /// Writes one unsigned short (16 Bit) of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be written.</param>
        /// <returns> Returns the parameter result.</returns>
        IResult<ParameterId, bool> WriteUShort(IDevice device, ParameterId parameterId, ushort value);

        /// <summary>
        /// Writes one unsigned integer (32 Bit) of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be written.</param>
        /// <returns> Returns the parameter result.</returns>
        IResult<ParameterId, bool> WriteUInt(IDevice device, ParameterId parameterId, uint value);

        /// <summary>
        /// Writes one string of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be written.</param>
        /// <returns> Returns the parameter result.</returns>
        IResult<ParameterId, bool> WriteString(IDevice device, ParameterId parameterId, string value);

        /// <summary>
        /// Writes one byte array (8 Bit) of the specified parameter.
        /// </summary>
        /// <param name="device"> An reference to a device is choosen.</param>
        /// <param name="parameterId"> Specifies the parameter, of which should be written.</param>
        /// <returns> Returns the parameter result.</returns>
        IResult<ParameterId, bool> WriteByteArray(IDevice device, ParameterId parameterId, byte[] value);
    }
}
