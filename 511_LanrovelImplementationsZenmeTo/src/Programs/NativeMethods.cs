using System.Runtime.InteropServices;
using System.Text;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
	/// <summary>
	/// WinINet connection-state flags, combined bitwise in the value that
	/// InternetGetConnectedStateEx returns through its out parameter.
	/// </summary>
	internal static class NativeMethods
	{
		public const int InternetConnectionModem = 0x1;  // Local system uses a modem to access the Internet. 
		public const int InternetConnectionLan = 0x2;  // Local system uses a local area network to access the Internet. 
		public const int InternetConnectionProxy = 0x4;  // Local system uses a proxy server to access the Internet. 
		public const int InternetRasInstalled = 0x10;  // Local system has RAS installed. 
		public const int InternetConnectionOffline = 0x20;  // Local system is in offline mode. 
		public const int InternetConnectionConfigured = 0x40;  // Local system has a valid connection to the Internet, but it might or might not be currently connected. 

		/// <summary>
		/// Returns nonzero when a connection is reported; the connection name is written into the
		/// buffer, whose size is passed as dwNameLen, and dwReserved must be 0.
		/// </summary>
		[DllImport("wininet.dll", CharSet = CharSet.Unicode)]
		public static extern int InternetGetConnectedStateEx(out int lpdwFlags, StringBuilder lpszConnectionName, int dwNameLen, int dwReserved);
	}
}
