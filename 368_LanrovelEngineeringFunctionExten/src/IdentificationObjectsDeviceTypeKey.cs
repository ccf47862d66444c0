/*
 * Reads the firmware version from a code parameter whose value is already text in dotted version
 * form.
 */
namespace Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects
{
    using Gui.FunctionExtensions;
    using Parameter.Contracts.Model;
    using System;

    public class IdentificationObjectsDeviceTypeKey : IdentificationObjectsBase
    {
        public override IResult<Version> ReadFirmwareVersion(ParameterValueDataSource? dataSource)
        {
            try 
            {
                var result = this.ReadParameterValue(new CodeId(99, 0), dataSource);
                if (result.HasError)
                    return new Result<Version>(null, result.ErrorObject);

                Version version;
                // Version.TryParse needs two to four numeric parts, so "1.2" gives 1.2, while "1"
                // or "V1.2" yields the invalid version error.
                if (!Version.TryParse(result.ResultObject.ToString(), out version))
                    return new Result<Version>(null, "Invalid version value");

                return new Result<Version>(version, null);
            }
            catch (Exception ex)
            {
                return new Result<Version>(null, ex.Message);
            }
        }
    }
}
