namespace PELTELOR.ElreVia.VisualEditor
{
	// The window message numbers the editor's online mode puts into its events' tags (EventDescription.dwTag) and
	// the browser online mode synthesizes for the embedded browser: the Windows numbers of these messages.
	// Written from their callers (in no part).

	/// <summary>The mouse messages the editor's event queue posts to the online visualization.</summary>
	internal enum MouseMessages : uint
	{
		WM_MOUSEMOVE = 0x0200,
		WM_LBUTTONDOWN = 0x0201,
		WM_LBUTTONUP = 0x0202,
	}

	/// <summary>The keyboard messages the editor's event queue posts to the online visualization.</summary>
	internal enum KeyboardMessages : uint
	{
		WM_KEYDOWN = 0x0100,
		WM_KEYUP = 0x0101,
		WM_CHAR = 0x0102,
	}

	/// <summary>The keyboard messages the browser online mode sends to the browser's window.</summary>
	internal static class Win32Msg
	{
		public const int WM_KEYDOWN = 0x0100;
		public const int WM_KEYUP = 0x0101;
		public const int WM_CHAR = 0x0102;
		public const int WM_SYSKEYDOWN = 0x0104;
		public const int WM_SYSKEYUP = 0x0105;
		public const int WM_SYSCHAR = 0x0106;
	}
}
