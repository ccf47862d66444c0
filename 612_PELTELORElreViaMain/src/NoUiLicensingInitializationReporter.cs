using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using System.Threading;

namespace PELTELOR.ElreVia.Main
{
	/// <summary>
	/// It is used when there is no user interface.
	/// </summary>
	internal class NoUiLicensingInitializationReporter : LicensingInitializationReporter
	{
        // This counter prevents ElreVia exiting immediately to allow the plug-in to be listed in the "Plug-in Infomration" window and shown in the log.
        private static int s_nCounter = 0;
        
		/// <summary>
		/// Displays the "Missing License" dialog for all missing licenses and returns true if the process 
		/// should continue and otherwise false
		/// </summary>
		/// <param name="missingLicenses">the missing licenses to display or an empty list</param>
		/// <returns>true if the process should continue and otherwise false</returns>
		protected override bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
		{
			foreach (RequiredLicenseInfo missingLicenseInfo in missingLicenses)
			{
				Console.Error.WriteLine(missingLicenseInfo.ToString());
			}

            // Each call waits half a second and lets start-up go on; the sixth call (counter
            // already 5) ends the process with exit code 1.
            if (s_nCounter >= 5)
            {
                // Counter is reset before exit; it is static and shared by all instances.
                s_nCounter = 0;
                Environment.Exit(1);
            }
            else
            {
                // Blocks the calling thread for 500 ms on every call below the limit.
                Thread.Sleep(500);
                s_nCounter++;
            }

            return true;
		}
	}

    /// <summary>
    /// It is used when there is no user interface and the license check should not exit the application.
    /// The exitisting ElreVia process still need to do its shutdown.
    /// </summary>
    internal class SkipUnlicensedPluginsLicensingInitializationReporter : LicensingInitializationReporter
    {
        /// <summary>
        /// Displays the "Missing License" dialog for all missing licenses and returns true if the process 
        /// should continue and otherwise false
        /// </summary>
        /// <param name="missingLicenses">the missing licenses to display or an empty list</param>
        /// <returns>true if the process should continue and otherwise false</returns>
        protected override bool ReportMissingLicences(List<RequiredLicenseInfo> missingLicenses)
        {
            // Nothing is printed and false is always returned, so the caller decides how to skip
            // the plug-in; the process is never exited here.
            return false;
        }
    }
}
