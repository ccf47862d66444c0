/*
 * Caches whether the machine reports an internet connection, using the Windows
 * InternetGetConnectedState call. The check starts on a background task once all system instances
 * are available. Callers that ask before it completes run the check themselves, synchronously. Any
 * exception from the native call counts as offline, and after the first check the cached value is
 * returned.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
    [SystemInterface("PELTELOR.ElreVia.LibManObject.InternetConnectivityChecker")]
    [TypeGuid("{99999999-48f2-4c37-8487-8d82141d8e6a}")]
    public class InternetConnectivityChecker : ISystemInstanceRequiresInitialization
    {
	    public void OnAllSystemInstancesAvailable()
	    {
		    Task.Run(new Action(CheckForInternetConnection));
	    }

        private static bool s_bInternetConnectionAvailable;
        private static bool s_bCheckPerformed;

        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

		internal static bool IsInternetConnectionAvailable()
        {
            if (!s_bCheckPerformed)
            {
				CheckForInternetConnection();
            }
            return s_bInternetConnectionAvailable;
        }

        private static void CheckForInternetConnection()
        {
            bool bConnectionStatus;
            try
            {
                // The description output is discarded; only the boolean result is kept.
                bConnectionStatus = InternetGetConnectedState(out var _, 0);
			}
            catch
            {
                bConnectionStatus = false;
            }

            s_bInternetConnectionAvailable = bConnectionStatus;
            s_bCheckPerformed = true;
        }
    }
}
