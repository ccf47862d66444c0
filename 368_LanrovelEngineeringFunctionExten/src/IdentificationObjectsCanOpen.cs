/*
 * Reads a CAN open device's firmware version from one integer parameter and splits it into 16-bit
 * major and minor halves.
 */
namespace Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects
{
    using System;
    using Gui.FunctionExtensions;
    using Parameter.Contracts.Model;

    public class IdentificationObjectsCanOpen : IdentificationObjectsBase
    {
        public override IResult<Version> ReadFirmwareVersion(ParameterValueDataSource? dataSource)
        {
            try
            {
                var result = this.ReadParameterValue(new IndexId(4120, 3), dataSource);
                if (result.HasError)
                    return new Result<Version>(null, result.ErrorObject);

                // CAN open: integer value with upper 16 bits major, lower 16 bits minor firmware version
                var bytes = BitConverter.GetBytes(Convert.ToUInt32(result.ResultObject));      // ordered LSB -> MSB
                // Example: 0x00020005 gives bytes 05 00 02 00, so major 2 and minor 5 make version
                // 2.5.0.0. A half of 0x8000 or more reads as negative, Version then throws, and
                // the catch returns its message.
                var major = BitConverter.ToInt16(bytes, 2);
                var minor = BitConverter.ToInt16(bytes, 0);
                return new Result<Version>(new Version(major, minor, 0, 0), null);
            }
            catch (Exception ex)
            {
                return new Result<Version>(null, ex.Message);
            }
        }
    }
}
