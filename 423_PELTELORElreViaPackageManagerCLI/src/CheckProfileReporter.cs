/*
 * Records whether a profile check found any problem: every check is switched on, and each problem
 * callback marks the check as failed while returning true to its caller.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.PackageManagerCLI
{
    internal class CheckProfileReporter : ICheckProfileReporter
    {
        public bool CheckMissingPlugInVersions
        {
            get { return true; }
        }

        public bool CheckMissingPlugInKeys
        {
            get { return true; }
        }

        public bool CheckInvalidPlugInKeys
        {
            get { return true; }
        }

        public bool OnPlugInVersionIsMissing(Guid plugInGuid)
        {
            return ReportSuccess(false);
        }

        public bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo)
        {
            return ReportSuccess(false);
        }

        public bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo)
        {
            return ReportSuccess(false);
        }

        /// <summary>
        /// Only false is ever passed here, so once any problem is reported, Successful stays false
        /// from its initial true.
        /// </summary>
        private bool ReportSuccess(bool success)
        {
            Successful = success;
            return true;
        }

        public bool Successful = true;
    }
}
