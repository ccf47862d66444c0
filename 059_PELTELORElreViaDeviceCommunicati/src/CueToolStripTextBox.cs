/*
 * Tool strip text box that pushes its Cue string to the native text control with SendMessage. It
 * does this when Cue is set and again once the control handle exists, because there is no window
 * to receive it earlier.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class CueToolStripTextBox : ToolStripTextBox
	{
		string _stCue;

		public string Cue
		{
			get
			{
				return _stCue;
			}

			set
			{
				_stCue = value;
				UpdateCue();
			}
		}

		private void UpdateCue()
		{
			// Nothing is sent before the handle exists; OnHandleCreated repeats the call at that
			// point.
			if (TextBox.IsHandleCreated && _stCue != null)
			{
				SendMessage(TextBox.Handle, TB_SETCUEBANNER, (IntPtr)0, _stCue);
			}
		}

		const int TB_SETCUEBANNER = 0x1501;
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, string lp);

		public CueToolStripTextBox()
			: base()
		{
			TextBox.HandleCreated += new EventHandler(OnHandleCreated);	
		}

		private void OnHandleCreated(object sender, EventArgs e)
		{
			UpdateCue();
		}
	}
}
