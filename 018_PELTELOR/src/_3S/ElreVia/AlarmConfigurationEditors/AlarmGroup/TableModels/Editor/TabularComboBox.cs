/*
 * Combo box that draws each alarm item as a small table: observation type icon, alarm ID and
 * observation details, separated by gray lines. The ID column width is the widest ID over all
 * items, so every row lines up. DrawAlarm is static so that other code can draw the same layout.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
	internal sealed class TabularComboBox : IconComboBox
	{
		internal const int ICON_WIDTH = 16;

		/// <summary>
		/// Shared gray pen for the separator lines.
		/// </summary>
		private static readonly Pen LINE_PEN = new Pen(new SolidBrush(Color.LightGray));

		/// <summary>
		/// Widest rendered ID in pixels over items tagged with an alarm, or 0 if there are none.
		/// </summary>
		internal int GetMaxWithID(Font font)
		{
			int nWidth = 0;
			for (int i = 0; i < Items.Count; i++)
			{
				IconComboBoxItem item = Items[i] as IconComboBoxItem;
				if (null != item)
				{
					IAlarm alarm = item.Tag as IAlarm;
					if (null != alarm)
					{
						nWidth = Math.Max(nWidth, TextRenderer.MeasureText(alarm.ID, font).Width);
					}
				}
			}
			return nWidth;
		}

		/// <summary>
		/// Same as GetMaxWithID but for the details text. Items whose details throw
		/// IncompleteConfigurationException are skipped.
		/// </summary>
		internal int GetMaxWithDetails(Font font)
		{
			int nWidth = 0;
			for (int i = 0; i < Items.Count; i++)
			{
				IconComboBoxItem item = Items[i] as IconComboBoxItem;
				if (null != item)
				{
					IAlarm alarm = item.Tag as IAlarm;
					if (null != alarm)
					{
						try
						{
							nWidth = Math.Max(nWidth, TextRenderer.MeasureText(((IConfigurable)alarm.ObservationType).Details, font).Width);
						}
						catch (IncompleteConfigurationException)
						{
						}
					}
				}
			}
			return nWidth;
		}

		protected override void OnDrawItem(DrawItemEventArgs ea)
		{
			ea.DrawBackground();
			ea.DrawFocusRectangle();
			Rectangle bounds = ea.Bounds;
			SolidBrush brush = new SolidBrush(ea.ForeColor);
			// Both maxima are measured over all items on every draw call.
			int nMaxLengthID = GetMaxWithID(ea.Font);
			int nMaxLengthDetails = GetMaxWithDetails(ea.Font);
			// Index -1 has no item, so the current Text is drawn.
			if (-1 == ea.Index)
			{
				ea.Graphics.DrawString(Text, ea.Font, brush, bounds.Left, bounds.Top);
				return;
			}
			IconComboBoxItem item = Items[ea.Index] as IconComboBoxItem;
			if (null == item)
			{
				ea.Graphics.DrawString(Items[ea.Index].ToString(), ea.Font, brush, bounds.Left, bounds.Top);
				return;
			}
			if (null == item.Icon)
			{
				ea.Graphics.DrawString(item.Text, ea.Font, brush, bounds.Left, bounds.Top);
				return;
			}
			IAlarm alarm = item.Tag as IAlarm;
			if (null == alarm)
			{
				// A non-alarm tag draws only the text, shifted right by the icon's width.
				ea.Graphics.DrawString(item.Text, ea.Font, brush, bounds.Left + item.Icon.Size.Width, bounds.Top);
				return;
			}
			DrawAlarm(alarm, ea.Graphics, bounds, brush, ea.Font, nMaxLengthID, nMaxLengthDetails);
		}

		/// <summary>
		/// Each further part is drawn only while x stays inside the bounds. Example: left 0, width
		/// 200, max ID width 40 gives the icon at 0, a line at 18, the ID at 20, a line at 62, and
		/// details at 64 with 136 pixels left.
		/// </summary>
		internal static void DrawAlarm(IAlarm alarm, Graphics graphics, Rectangle bounds, Brush brush, Font font, int iMaxLengthID, int iMaxLengthDetails)
		{
			Icon icon = AlarmTreeTableModel.DetermineIcon(alarm.ObservationType);
			if (null != icon)
			{
				graphics.DrawIcon(icon, bounds.Left, bounds.Top);
			}
			int x = bounds.Left + ICON_WIDTH + 2;
			if (x < bounds.Left + bounds.Width)
			{
				graphics.DrawLine(LINE_PEN, x, bounds.Top, x, bounds.Bottom);
				x += 2;
				
				String stText = null;
				graphics.DrawString(alarm.ID, font, brush, x, bounds.Top);
				x += (iMaxLengthID + 2);
				if (x < bounds.Left + bounds.Width)
				{
					graphics.DrawLine(LINE_PEN, x, bounds.Top, x, bounds.Bottom);
					x += 2;
					try
					{
						int nSpanLeft = (bounds.Left + bounds.Width) - x;
						stText = ((IConfigurable)alarm.ObservationType).Details;
						stText = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(stText, nSpanLeft, font);
						// Details are truncated to the remaining span but drawn only when more
						// than 30 pixels remain.
						if (30 < nSpanLeft)
						{
							graphics.DrawString(stText, font, brush, x, bounds.Top);
						}
					}
					catch (IncompleteConfigurationException)
					{
					}
				}
			}
		}
	}
}
