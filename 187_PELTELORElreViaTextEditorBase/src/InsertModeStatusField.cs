/*
 * A status bar field that shows an insert or overwrite label for the focused SynEdControl and
 * toggles the mode through its command on double-click. Text and visibility are worked out again
 * on every read, so the field is empty and hidden when no such control has focus.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TextEditorBase.Properties;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextEditorBase
{
	[TypeGuid("{189E356F-9A56-4e92-BC41-BCC25A7D378E}")]
	public class InsertModeStatusField : ITextStatusField
	{
		#region Construction

		/// <summary>
		/// The labels are read from resources once per type, and every instance of the field shares
		/// one command.
		/// </summary>
		static InsertModeStatusField()
		{
			DOUBLECLICK_COMMAND = new ToggleInsertModeCommand();
			INS = Resources.InsertModeStatusField_Insert;
			OVR = Resources.InsertModeStatusField_Overwrite;
		}

		#endregion

		#region ITextStatusField Members

		public string Text
		{
			get
			{
				object synEdControl = Common.FocusedSynEdControl;
				// The Overwrite flag picks OVR when true and INS when false.
				return synEdControl == null ? string.Empty : (Common.SynEdControl_GetOverwrite(synEdControl) ? OVR : INS);
			}
		}

		public int Width
		{
			get { return 32; }
		}

		public ICommand DoubleClickCommand
		{
			get { return DOUBLECLICK_COMMAND; }
		}

		public Color BackColor
		{
			get { return Color.Transparent; }
		}

		public Color ForeColor
		{
			get { return SystemColors.ControlText; }
		}

		public bool Visible
		{
			get { return Common.FocusedSynEdControl != null; }
		}

		#endregion

		private static readonly string INS;
		private static readonly string OVR;

		private static readonly ICommand DOUBLECLICK_COMMAND;
	}
}
