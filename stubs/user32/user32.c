/*
 * Stand-in for the Windows window manager library user32.dll, for the programs that call it through
 * DllImport("user32") (the online help viewer 446, the motion editor's toolbar 548). Built by user32.targets as libuser32.so, the name
 * Mono looks for. Only the called entry points:
 *
 * SwitchToThisWindow: brings a window to the front. Under X11 the window manager decides what comes
 * to the front; the callers raise and activate their form with WinForms right after this call, so
 * the stand-in leaves the window as it is.
 *
 * SetClipboardViewer: adds a window to the clipboard viewer chain and returns the next window in the
 * chain. X11 has no such chain, so no window is added and there is no next window (NULL).
 */
void SwitchToThisWindow(void *hWnd, int fAltTab)
{
	(void)hWnd;
	(void)fAltTab;
}

void *SetClipboardViewer(void *hWndNewViewer)
{
	(void)hWndNewViewer;
	return 0;
}
