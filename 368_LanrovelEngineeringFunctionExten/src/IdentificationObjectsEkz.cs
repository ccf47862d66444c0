/*
 * Derives the firmware version from an identification string. The text of code 200 is preferred;
 * when that read fails or is empty, the string is rebuilt from four integer sub-codes of code 202.
 * Major and minor are then taken from two fixed character positions.
 */
namespace Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects
{
    using System;
    using System.Text;
    using Gui.FunctionExtensions;
    using Parameter.Contracts.Model;

    public class IdentificationObjectsEkz : IdentificationObjectsBase
    {
        public override IResult<Version> ReadFirmwareVersion(ParameterValueDataSource? dataSource)
        {
            try
            {
                // if there is an issue with o200 try to calculate on the individual codes o202.1 .. o202.4
                string fwEkzStringValue;
                var result = this.ReadParameterValue(new CodeId(200, 0), dataSource);
                if (result.HasError || result.ResultObject == null || string.IsNullOrEmpty(result.ResultObject.ToString()))
                    fwEkzStringValue = this.GetStringValueFromIntegerSubCodes(202, 1, 4, dataSource);
                else
                    fwEkzStringValue = result.ResultObject.ToString();

                var graceTime = GetVersionFromEkz(fwEkzStringValue);
                return new Result<Version>(graceTime, null);
            }
            catch (Exception ex)
            {
                return new Result<Version>(null, ex.Message);
            }
        }

        /// <summary>
        /// Each sub-code contributes its four bytes as ASCII characters, so sub-codes 1 to 4 give
        /// up to 16 characters. One failed read makes the whole result null.
        /// </summary>
        private string GetStringValueFromIntegerSubCodes(int code, int startSubCode, int endSubCode, ParameterValueDataSource? dataSource)
        {
            var vString = "";
            System.Text.ASCIIEncoding asen = new System.Text.ASCIIEncoding();

            for (int subCode = startSubCode; subCode <= endSubCode; subCode++)
            {
                CodeId cid = new CodeId(code, subCode);
                var result = this.ReadParameterValue(cid, dataSource);
                if (result.HasError)
                    return null;
                // Example: 0x34333231 yields bytes 31 32 33 34, which decode to "1234".
                var bytes = BitConverter.GetBytes(Convert.ToInt32(result.ResultObject));  // ordered LSB -> MSB
                vString += asen.GetString(bytes);
            }

            // remove trailing '\0' style characters
            while (vString.EndsWith("\0", StringComparison.OrdinalIgnoreCase))
                vString = vString.Remove(vString.Length - 1);

            return vString;
        }

        /// <summary>
        /// Takes the single characters at zero-based positions 9 and 10 as the major and minor
        /// digits, so a string with '3' and '1' there gives 3.1.0.0. A string shorter than eleven
        /// characters makes Substring throw, and the caller's catch turns that into an error
        /// result.
        /// </summary>
        private static Version GetVersionFromEkz(string ekzOnlineValue)
        {
            var stringMajor = ekzOnlineValue.Substring(9, 1);
            var stringMinor = ekzOnlineValue.Substring(10, 1);

            int major;
            if (!int.TryParse(stringMajor, out major))
                return null;

            int minor;
            if (!int.TryParse(stringMinor, out minor))
                return null;

            return new Version(major, minor, 0, 0);
        }
    }
}
