/*
 * Reads the firmware version from a text parameter at index 0x2000, sub-index 4. A leading V and
 * any trailing words are trimmed before the text is parsed as a version.
 */
namespace Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects
{
    using System;
    using Gui.FunctionExtensions;
    using Parameter.Contracts.Model;

    public class IdentificationObjectsIndex2000 : IdentificationObjectsBase
    {
        public override IResult<Version> ReadFirmwareVersion(ParameterValueDataSource? dataSource)
        {
            try
            {
                var result = this.ReadParameterValue(new IndexId(8192, 4), dataSource);  // 0x2000.4
                if (result.HasError)
                    return new Result<Version>(null, result.ErrorObject);

                Version version;
                if (!Version.TryParse(PrepareOnlineVersionString(result.ResultObject.ToString()), out version))
                    return new Result<Version>(null, "Invalid version value");

                return new Result<Version>(version, null);
            }
            catch (Exception ex)
            {
                return new Result<Version>(null, ex.Message);
            }
        }

        /// <summary>
        /// Example: " V1.2.3 build 7" is trimmed, loses its V and is cut at the first space,
        /// leaving "1.2.3" for Version.TryParse.
        /// </summary>
        private string PrepareOnlineVersionString(string rawValue)
        {
            string version = rawValue.Trim();
            if (version.StartsWith("V", StringComparison.OrdinalIgnoreCase))
                version = version.Substring(1).Trim();
            // The Trim calls above remove spaces before the first token, so element 0 of the split
            // is the version text itself.
            return version.Split(new char[] { ' ' })[0].Trim();
        }
    }
}
