/*
 * A panel that shows at most one child control at a time. Every added control starts hidden.
 * Activate hides the current control and shows the chosen one, and passing null hides them all.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TaskEditor {
	public class SwitchPanel : System.Windows.Forms.Panel {
		public void Activate(Control control) {
			// Only controls already inside this panel may be activated.
			if(control != null && !Controls.Contains(control))
				throw new ArgumentException("The control is not part of the panels controls", "control");

			if(control == _enabledControl)
				return;

			if(_enabledControl != null)
				_enabledControl.Hide();
			if(control != null)
				control.Show();
			_enabledControl = control;
		}

		protected override void OnControlAdded(ControlEventArgs e) {
			base.OnControlAdded (e);
			e.Control.Hide();
		}

		private Control _enabledControl;
	}
}
