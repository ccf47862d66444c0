using System.Text;
using System.Runtime.InteropServices;

namespace Lanrovel.Implementations.Firmware
{
	/// <summary>
	/// Native methods
	/// </summary>
	internal class NativeMethods
	{
		#region Methods

		/// <summary>
		/// Copies a string into the specified section of an initialization file
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <param name="val"></param>
		/// <param name="filePath"></param>
		/// <returns><see cref="int"/> that specifies the result</returns>
		[DllImport("kernel32", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
		internal static extern int WritePrivateProfileString([MarshalAs(UnmanagedType.LPStr)] string section, [MarshalAs(UnmanagedType.LPStr)] string key, [MarshalAs(UnmanagedType.LPStr)] string val, [MarshalAs(UnmanagedType.LPStr)] string filePath);

		/// <summary>
		/// Retrieves a string from the specified section in an initialization file
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <param name="def"></param>
		/// <param name="retVal"></param>
		/// <param name="size"></param>
		/// <param name="filePath"></param>
		/// <returns><see cref="int"/> that specifies the number of characters copied to the buffer, not including the terminating null character.</returns>
		[DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
		internal static extern int GetPrivateProfileString([MarshalAs(UnmanagedType.LPStr)] string section, [MarshalAs(UnmanagedType.LPStr)] string key, [MarshalAs(UnmanagedType.LPStr)] string def, StringBuilder retVal, int size, [MarshalAs(UnmanagedType.LPStr)] string filePath);

		#endregion
	}
}
