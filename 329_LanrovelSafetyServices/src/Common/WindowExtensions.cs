using System;
using System.Windows;
using System.Windows.Interop;

namespace Lanrovel.Safety.Common;

/// <summary>
/// Makes the safety dialogs children of the host's main window, whose handle the host hands in.
/// </summary>
public static class WindowExtensions
{
	public static IntPtr OwnerWindowHandle { get; set; }

	public static void SetOwner( this Window window )
	{
		if( window != null && OwnerWindowHandle != IntPtr.Zero )
		{
			new WindowInteropHelper( window ).Owner = OwnerWindowHandle;
		}
	}
}
