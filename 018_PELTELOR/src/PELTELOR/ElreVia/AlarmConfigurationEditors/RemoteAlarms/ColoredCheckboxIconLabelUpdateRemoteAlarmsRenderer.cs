using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using ImageConverterHelper = PELTELOR.ElreVia.UtilitiesContrib.ImageConverterHelper;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
	#region ColoredCheckboxIconLabelUpdateRemoteAlarmsRenderer

	/// <summary>
	/// TreeTableNodeRenderer to show the Update of Remote Alarms state.
	/// </summary>
	internal class ColoredCheckboxIconLabelUpdateRemoteAlarmsRenderer : ITreeTableViewRenderer3
	{
		#region [public] Instance

		/// <summary>
		/// Will be instantiated.
		/// </summary>
		internal static readonly ColoredCheckboxIconLabelUpdateRemoteAlarmsRenderer Singleton = new ColoredCheckboxIconLabelUpdateRemoteAlarmsRenderer();

		#endregion

		#region [private] Resources
		/// <summary>
		/// All three checkbox images are loaded once per type initialisation; layout code uses the
		/// width of the checked image for every state, so the three images are expected to share
		/// one size.
		/// </summary>
		private static readonly Image Checkbox_Checked = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(ColoredCheckboxIconLabelUpdateRemoteAlarmsRenderer), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.Checkbox_Checked.png");
		private static readonly Image Checkbox_Unchecked = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(ColoredCheckboxIconLabelUpdateRemoteAlarmsRenderer), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.Checkbox_Unchecked.png");
		private static readonly Image Checkbox_Indeterminate = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(ColoredCheckboxIconLabelUpdateRemoteAlarmsRenderer), "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.Checkbox_Indeterminate.png");

		/// <summary>
		/// NoWrap with EllipsisCharacter keeps the label on one line and cuts it with an ellipsis;
		/// MeasureTrailingSpaces makes trailing blanks count towards the measured width.
		/// </summary>
		private static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericDefault)
		{
			Alignment = StringAlignment.Near,
			FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
			HotkeyPrefix = HotkeyPrefix.None,
			LineAlignment = StringAlignment.Center,
			Trimming = StringTrimming.EllipsisCharacter,
		};

		#endregion

		#region ITreeTableViewRenderer3 implementation

		/// <summary>
		/// Gets the width, the cell needs according to the stuff it want to show.
		/// </summary>
		/// <param name="node">The node to show in the <paramref name="nColumnIndex"/>-th column.</param>
		/// <param name="nColumnIndex"><paramref name="node"/>'s column index.</param>
		/// <param name="g">Graphics device.</param>
		/// <returns>cell's width.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> or <paramref name="g"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">The node is not associated with a view.</exception>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");
			TreeTableView v = node.View;
			if (v == null) throw new ArgumentException("The node is not associated with a view.");
			// A cell value of any other type gives width 0 and is not drawn at all.
			ColoredCheckboxIconLabelData data = node.CellValues[nColumnIndex] as ColoredCheckboxIconLabelData;
			int nWidth = 0;
			if (data != null)
			{
				// Example: a 16 px checkbox, a 16 px icon and 60 px of text give 16 + 20 + 60 =
				// 96.
				nWidth += Checkbox_Checked.Width;
				if (data.Icon != null)
				{
					nWidth += data.Icon.Width + 4;
				}
				using (Font f = new Font(v.Font, FontStyle.Regular))
				{
					// MeasureString returns a float; the cast truncates, e.g. 59.8 becomes 59.
					nWidth += (int)g.MeasureString(data.Text, f, -1, STRING_FORMAT).Width;
				}
			}
			return nWidth;
		}

		/// <summary>
		/// Gets exact area where we can edit.
		/// </summary>
		/// <param name="node">The node to edit in the <paramref name="nColumnIndex"/>-th column.</param>
		/// <param name="nColumnIndex"><paramref name="node"/>'s column index.</param>
		/// <param name="g">Graphics device.</param>
		/// <returns>Editable area.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> is <c>null</c>.</exception>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			ColoredCheckboxIconLabelData data = node.CellValues[nColumnIndex] as ColoredCheckboxIconLabelData;
			Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
			if (data != null)
			{
				// The editable area starts to the right of the checkbox and the optional icon, so
				// only the text part is editable.
				if (data.Icon != null)
				{
					r.X += data.Icon.Width + 4;
					r.Width -= data.Icon.Width + 4;
				}
				r.X += Checkbox_Checked.Width;
				r.Width -= Checkbox_Checked.Width;
			}
			return r;
		}

		/// <summary>
		/// Draws the node in the given column.
		/// </summary>
		/// <param name="node">The node to show in the <paramref name="nColumnIndex"/>-th column.</param>
		/// <param name="nColumnIndex"><paramref name="node"/>'s column index.</param>
		/// <param name="g">Graphics device.</param>
		/// <exception cref="ArgumentNullException"><paramref name="node"/> or <paramref name="g"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">The node is not associated with a view.</exception>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");
			TreeTableView v = node.View;
			if (v == null) throw new ArgumentException("The node is not associated with a view.");
			ColoredCheckboxIconLabelData data = node.CellValues[nColumnIndex] as ColoredCheckboxIconLabelData;
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
			if (data != null)
			{
				Image checkBoxImage = GetImageForCheckState(data.CheckState);
				// Centres the checkbox vertically; e.g. a 20 px row with a 16 px image puts its
				// top at bounds.Top + 2.
				Rectangle r = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - checkBoxImage.Height) / 2, checkBoxImage.Width, checkBoxImage.Height);
				g.DrawImageUnscaled(checkBoxImage, r);
				bounds.X += checkBoxImage.Width;
				bounds.Width -= checkBoxImage.Width;
				if (data.Icon != null)
				{
					// The icon is drawn 3 px right of the checkbox and centred vertically like the
					// checkbox.
					r = new Rectangle(bounds.Left + 3, bounds.Top + (bounds.Height - data.Icon.Height) / 2, data.Icon.Width, data.Icon.Height);
					g.DrawIcon(data.Icon, r);
					// Advances by icon width plus 6, i.e. the 3 px gap before the icon and 3 px
					// after it.
					bounds.X += data.Icon.Width + 6;
					bounds.Width -= data.Icon.Width + 6;
				}
				using (Brush brush = new SolidBrush(data.ForeColor))
				{
					// Text is drawn in the view font itself, while GetPreferredWidth measures with
					// a regular-style copy of it.
					g.DrawString(data.Text, v.Font, brush, bounds, STRING_FORMAT);
				}
			}
		}

		/// <summary>
		/// Gets a simple, readable string representation of the data stored in the
		/// <paramref name="nColumnIndex"/>-th column of the <paramref name="node"/>.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="nColumnIndex">column index.</param>
		/// <returns>Simple, readable text string representation of the data stored in the
		/// <paramref name="nColumnIndex"/>-th column of the <paramref name="node"/>.</returns>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null) throw new ArgumentNullException("node");
			ColoredCheckboxIconLabelData data = node.CellValues[nColumnIndex] as ColoredCheckboxIconLabelData;
			if (data == null)
			{
				return string.Empty;
			}
			return data.Text;
		}

		/// <summary>
		/// Tells whether a node in the specified column would need a tooltip or not.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="nColumnIndex">The <paramref name="node"/>'s column index.</param>
		/// <returns><c>true</c> if the node would need a tooltip; <c>false</c> otherwise.</returns>
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			// This renderer never asks for a tooltip, whatever the cell holds.
			return false;
		}

		#endregion

		#region ITreeTableViewRenderer3 implementation

		/// <summary>
		/// Gets the type of the renderer.
		/// </summary>
		/// <value>Renderer type.</value>
		/// <remarks>
		/// <para>
		/// This is the type by which the tree table view will look up the renderer in
		/// its internal registry. Every renderer, serializable or not, must have one.
		/// For serializable renderers, this name will also be stored in the persistence
		/// representation in order to be able to reproduce the renderers configuration.
		/// </para>
		/// </remarks>
		public string RendererType
		{
			get
			{
				// The view looks the renderer up by this key and stores it with serialized
				// configurations, so changing it stops stored data from finding this renderer.
				return "RemoteAlarmsColoredCheckboxIconLabel";
			}
		}

		/// <summary>
		/// Gets a serialized representation of the cell (i.e., the <paramref name="nColumnIndex"/>-th column content of 
		/// the <paramref name="node"/>).
		/// </summary>
		/// <param name="node">The node to get the representation from.</param>
		/// <param name="nColumnIndex">column index (i.e., which column to get the representation for).</param>
		/// <returns>
		/// Serialized representation.
		/// The key denotes the package variable name and the value is the package variable's value.
		/// </returns>
		public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			Dictionary<string,string> dictionary = new Dictionary<string,string>();
			ColoredCheckboxIconLabelData data = node.CellValues[nColumnIndex] as ColoredCheckboxIconLabelData;
			if (data != null)
			{
				dictionary["Label"] = data.Text;
				// The mask drops the alpha byte; e.g. opaque red, ARGB FFFF0000, is written as
				// "#FF0000".
				dictionary["ForeColor"] = string.Format("#{0:X6}", data.ForeColor.ToArgb() & 0xffffff);
				dictionary["CheckState"] = data.CheckState.ToString();
				if (data.Icon != null)
				{
					// The "Icon" key is present only when the cell has an icon.
					dictionary["Icon"] = ImageConverterHelper.ImageToBase64Sting(data.Icon.ToBitmap());
				}
			}
			return dictionary;
		}

		#endregion

		/// <summary>
		/// Only the three defined CheckState values have an image; any other value yields null.
		/// </summary>
		private static Image GetImageForCheckState(CheckState checkState)
		{
			switch (checkState)
			{
				case CheckState.Checked: return Checkbox_Checked;
				case CheckState.Unchecked: return Checkbox_Unchecked;
				case CheckState.Indeterminate: return Checkbox_Indeterminate;
				default: return null;
			}
		}
	}

	#endregion

	#region ColoredCheckboxIconLabelData

	/// <summary>
	/// Data object class to be stored in a <see cref="TreeTableViewNode"/>.
	/// </summary>
	internal class ColoredCheckboxIconLabelData
	{
		#region [package] construction

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="node">Remote alarms node.</param>
		internal ColoredCheckboxIconLabelData(AbstractUpdateRemoteAlarmsTreeTableNode node)
		{
			// Captures the node's values when the data object is created; later changes to the
			// node show only once a new data object is built.
			Text = node.Name;
			CheckState = node.CheckState;
			Icon = node.Icon;
			ForeColor = node.Color;
		}

		#endregion

		#region [public] properties

		/// <summary>Gets the icon to show right of the checkbox (optionally).</summary>
		/// <value>
		/// The icon of a cell located right of the checkbox. May be <c>null</c>.
		/// </value>
		internal Icon Icon
		{
			get;
			private set;
		}

		/// <summary>Gets the text.</summary>
		/// <value>The text in the label of the node concerned or <c>null</c>.</value>
		internal string Text
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the text color.
		/// </summary>
		/// <value>Text color.</value>
		internal Color ForeColor
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the checkbox state.
		/// Three state checkboxes are supported so that also Indeterminate is a valid value.
		/// </summary>
		/// <value> The <see cref="CheckState"/> of the node.</value>
		internal CheckState CheckState
		{
			get;
			private set;
		}
		#endregion [public] properties

		/// <summary>
		/// Returns the text of the cell.
		/// </summary>
		/// <returns>The name of the node.</returns>
		public override string ToString()
		{
			return Text;
		}
	}

	#endregion
}
