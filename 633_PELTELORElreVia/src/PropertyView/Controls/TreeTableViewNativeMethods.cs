using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
#pragma warning disable 1591

	internal static class TreeTableViewNativeMethods
	{
		private const int SB_HORZ = 0;
		private const int SB_VERT = 1;

		private const int SIF_POS = 0x0004;

		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		public static extern bool GetScrollInfo(IntPtr hWnd, int fnBar, SCROLLINFO scrollInfo);

		/// <summary>
		/// Returns the scroll position of a given listview and its horizontal or vertical bar.
		/// </summary>
		/// <param name="lv">The listview whose scroll position is to be retrieved.</param>
		/// <param name="horizontalBar">If true, then the horizontal scroll position is retrieved. Otherwise, the vertical scroll position is retrieved.</param>
		public static int GetScrollPosition(ListView lv, bool horizontalBar)
		{
			// Picks the bar by its constant: horizontal is 0, vertical is 1.
			int scrollBar = horizontalBar ? SB_HORZ : SB_VERT;
			SCROLLINFO scrollInfo = new SCROLLINFO();
			// Only the position is requested, so only nPos is meaningful after the call.
			scrollInfo.fMask = SIF_POS;
			if (GetScrollInfo(lv.Handle, scrollBar, scrollInfo))
			{
				return scrollInfo.nPos;
			}
			// Returns -1 when the call fails, so callers must treat a negative result as no
			// position.
			return -1;
		}

		/// <summary>
		/// Declaration of ref struct for SCROLLINFO to GetScrollPosition.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class SCROLLINFO
		{
			/// <summary>
			/// The size field must hold the size of the whole structure for the native call to
			/// accept it.
			/// </summary>
			public int cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
			public int fMask = 0;
			public int nMin = 0;
			public int nMax = 0;
			public int nPage = 0;
			public int nPos = 0;
			public int nTrackPos = 0;
		}
	}
}
