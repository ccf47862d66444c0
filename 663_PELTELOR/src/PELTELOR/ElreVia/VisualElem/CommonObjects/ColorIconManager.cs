/*
 * Creates square icons filled with one colour and caches them by colour and size behind a
 * process-wide singleton. The first access to Singleton runs the constructor, which starts a
 * Windows Forms timer that empties the shared static cache every five seconds, so repeated
 * requests return the same Icon instance only until the next tick.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.VisualElem.CommonObjects
{
	public class ColorIconManager
	{
		#region internal constructor for avoiding multiple instances
		internal ColorIconManager()
		{
			if (s_singleton != null)
				throw new InvalidOperationException(
					"This constructor is for internal use only. Please use the ColorIconManager.Singleton property instead.");

			// Clear cache every couple of seconds.
			_tmClearCache          = new Timer();
			// 5000 ms, so a cached icon lives at most about five seconds.
			_tmClearCache.Interval = 5000;
			_tmClearCache.Tick    += new EventHandler(OnClearIconCache);
			_tmClearCache.Start();
		}
		#endregion

		/// <summary>
		/// Callback method for clearing the icon cache
		/// </summary>
		private void OnClearIconCache(object sender, EventArgs e)
		{
			_htIconCache.Clear();
		}

		#region singleton impl
		public static ColorIconManager Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new ColorIconManager();
				}
				return s_singleton;
			}
		}

		static ColorIconManager s_singleton = null;
		#endregion
		
		/// <summary>
		/// Helper method for creating an icon that is completely filled with a specified color.
		/// </summary>
		/// <param name="color">Color for filling</param>
		/// <param name="iSize">Size of icon in pixels</param>
		/// <returns>Filled icon.</returns>
		private static Icon MakeCompletelyFilledIcon(Color color, int iSize)
		{
			Icon pValue = null;
			using (Bitmap bmp = new Bitmap(iSize, iSize))
			{
				using (Graphics gfx = Graphics.FromImage(bmp))
				{
					#region Draw bitmap
					gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					using (Brush b = new SolidBrush(color))
					{
						gfx.FillRectangle(b, 0, 0, iSize, iSize);
					}
					using (Pen cPen = new Pen(Color.Black))
					{
						// The outline ends at iSize - 1 so the one-pixel black border lies inside
						// the bitmap on all four sides.
						gfx.DrawRectangle(cPen, 0, 0, iSize - 1, iSize - 1);
					}
					gfx.Flush();
					#endregion
				}
				IntPtr hIcon = bmp.GetHicon();
				if (hIcon != IntPtr.Zero)
				{
					// Icon.FromHandle does not own the handle, so the icon is cloned before the
					// native handle is released with DestroyIcon and the temporary wrapper is
					// disposed.
					Icon iconTmp = Icon.FromHandle(hIcon);
					pValue = (Icon)(iconTmp.Clone());
					User32.DestroyIcon(hIcon);
					iconTmp.Dispose();
				}
			}
			return pValue;
		}
		public Icon GetIconFromColor(System.Drawing.Color color, int iSize)
		{
			string stKeyColor = string.Empty;
			// Example key: Color.Red at 16 pixels gives "Color [Red]_16".
			stKeyColor = color.ToString() + "_" + iSize.ToString();

			// A null icon from a failed GetHicon is cached too and returned until the next clear.
			if (!_htIconCache.ContainsKey(stKeyColor))
			{
				Icon iconFromColor = ColorIconManager.MakeCompletelyFilledIcon(color, iSize);

				_htIconCache.Add(stKeyColor, iconFromColor);
			}
			return _htIconCache[stKeyColor] as Icon;
		}

		private static Hashtable _htIconCache = new Hashtable();

	   private static Timer _tmClearCache;
	}
}
