using CodeMeter;
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// Every CmAccess in this library is created here, so all accesses report the same runtime
    /// version.
    /// </summary>
    public static class CodeMeterHelper
    {
        /// <summary>
        /// Passed to Api.CmSetVersion for each new access object.
        /// </summary>
        public static readonly Version VERSION_7_10a = new Version(7, 10, 4196);

        /// <summary>
        /// The firm code of the licences that the licence manager (575) borrows and returns: the
        /// universal firm code that every container also gets.
        /// </summary>
        public const uint FirmCode = 6000437u;

        public static CmAccess CreateSecureCmAccess()
        {
            return new CmAccess()
            {
                UsedRuntimeVersion = Api.CmSetVersion(VERSION_7_10a)
            };
        }

        public static CmAccess2 CreateSecureCmAccess2()
        {
            return new CmAccess2()
            {
                UsedRuntimeVersion = Api.CmSetVersion(VERSION_7_10a)
            };
        }
    }
}
