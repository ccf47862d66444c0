/*
 * Reads the safety parameter-set version and CRC from a collection of parameter values, both kept
 * at index 8468: subindex 1 holds the version and subindex 2 the CRC. Both public readers share
 * one linear lookup, and each reports a missing value with a sentinel, null for the version and 0
 * for the CRC, rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.AddIn.DeviceI900.FunctionExtensions
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "parameterset")]
    public static class ApplicationSafetyData
    {
        public static Version GetParameterSetVersion(IEnumerable<IParameterValue> parameterValues)
        {
            var versionParameterValue = GetParameterValue(parameterValues, 8468, 1);
            if (versionParameterValue == null)
            {
                return null;
            }

            // A value that Convert.ToInt32 cannot convert throws to the caller; only the CRC
            // reader below catches conversion failures, and it turns them into 0.
            var version = Convert.ToInt32(versionParameterValue.Value);
            if (version == 1003)
            {
                version = 10003; // Override hand made errors for 1003 in device firmware => 1003 interpreted as version 0.1.0.3 which was 10003
            }

            // The last two digits are dropped, the next two become the minor and the rest the
            // major: 20105 gives versionNumber 201, major 2, minor 1, so Version 2.1; the
            // overridden 10003 gives 100, major 1, minor 0.
            int versionNumber = version / 100;
            int major = versionNumber / 100;
            int minor = versionNumber - major * 100;
            return new Version(major, minor);
        }

        public static long GetParameterSetCrc(IEnumerable<IParameterValue> parameterValues)
        {
            var crcParameterValue = GetParameterValue(parameterValues, 8468, 2);
            if (crcParameterValue == null)
            {
                return 0;
            }

            try
            {
                return Convert.ToInt64(crcParameterValue.Value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the first value whose parameter Id is an IndexId with both numbers equal; values
        /// with other identifier types are skipped, and a null collection or no match gives null.
        /// </summary>
        private static IParameterValue GetParameterValue(IEnumerable<IParameterValue> parameterValues, int index, int subIndex)
        {
            if (parameterValues != null)
            {
                foreach (var parameterValue in parameterValues)
                {
                    var parameterIdentifier = parameterValue.Parameter.Id as IndexId;
                    if (parameterIdentifier != null && parameterIdentifier.Index == index && parameterIdentifier.SubIndex == subIndex)
                    {
                        return parameterValue;
                    }
                }
            }

            return null;
        }
    }
}
