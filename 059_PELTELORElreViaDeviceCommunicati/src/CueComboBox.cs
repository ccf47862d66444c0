using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Shows a grey hint text while the drop-down is empty, using the native cue banner message of
	/// the Windows combo box.
	/// </summary>
	public class CueComboBox :ComboBox
	{
		private string _stCue;
		const int CB_SETCUEBANNER = 0x1703;

		//unicode char type
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, string lp);

		// Cue [Property]
		// gets or sets the text(cue part), to be displayed while the combo box is not focused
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
		} // end prop: Cue


		//-------------------------------------
		// private: UpdateCue
		//-------------------------------------
		private void UpdateCue()
		{
			// The message needs a live window, so a cue set before the handle exists is only
			// stored here and sent later from OnHandleCreated.
			if (this.IsHandleCreated && _stCue != null)
			{
				// update control now
				// cue text is only sent, if the control window and text is valid
				// otherwise the cue text is send, when the handle is created
				SendMessage(this.Handle, (int)CB_SETCUEBANNER, (IntPtr)0, _stCue);

			} // end if
		} // end meth: UpdateCue

		/// <summary>
		/// Handles are recreated when some window styles change, so the cue is sent again on every
		/// new handle.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateCue();
		} // end meth: OnHandleCreated

	} // end class: CueComboBox
}
