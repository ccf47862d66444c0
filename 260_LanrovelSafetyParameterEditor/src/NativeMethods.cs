using System;
using System.Runtime.InteropServices;

namespace Lanrovel.SafetyParameterEditor
{
	/// <summary>
	/// Native system methods needs to be static
	/// </summary>
	public static class NativeMethods
	{
		/// <summary>
		/// Bound to the 32-bit GetWindowLong entry point; values are Int32 whatever the process
		/// bitness.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "GetWindowLong")]
		internal static extern Int32 GetWindowLongPtr(IntPtr hWnd, Int32 nIndex);

		/// <summary>
		/// Bound to SetWindowLong; returns the previous 32-bit value.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "SetWindowLong")]
		internal static extern Int32 SetWindowLongPtr(IntPtr hWnd, int nIndex, int dwNewLong);
	}
}
