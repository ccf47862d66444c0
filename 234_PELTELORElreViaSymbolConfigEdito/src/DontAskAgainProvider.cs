using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	///<summary class="publicApi">Is used by the symbol configuration editor to provide a control to enable a
	///"do not ask again" functionality</summary>
	public class DontAskAgainProvider : ICustomControlProvider
	{
		///<summary class="publicApi">Creates a new instsance of the <see cref="DontAskAgainProvider"/> class.</summary>
		public DontAskAgainProvider()
		{
			// One control per provider, created up front and returned on every access of
			// ControlPanel. Its single sub-control ID is DONT_ASK_AGAIN.
			_control = new DontAskAgainControl();

			_controlIDs.Add(DONT_ASK_AGAIN);
		}

		private readonly DontAskAgainControl _control;

		internal static readonly string DONT_ASK_AGAIN = "DontAskAgain";
		private readonly List<string> _controlIDs = new List<string>();

		#region ICustomControlProvider Members

		///<summary class="publicApi">Inherited from <see cref="ICustomControlProvider"/></summary>
		public Control ControlPanel
		{
			get { return _control; }
		}

		///<summary class="publicApi">Inherited from <see cref="ICustomControlProvider"/></summary>
		public Control ControlToSelect
		{
			// The check box itself, not the surrounding panel, is the control to select.
			get { return _control.DontAskAgain; }
		}

		///<summary class="publicApi">Inherited from <see cref="ICustomControlProvider"/></summary>
		public IList<string> SubControlIDs
		{
			get { return _controlIDs; }
		}

		///<summary class="publicApi">Inherited from <see cref="ICustomControlProvider"/></summary>
		public string GetValue(string stSubControlID, out IList<string> AllowedValues)
		{
			// For every ID the value and the allowed-value list are null, and SetValue ignores its
			// input. The check box state is reachable only through the controls.
			AllowedValues = null;
			return null;
		}

		///<summary class="publicApi">Inherited from <see cref="ICustomControlProvider"/></summary>
		public void SetValue(string stSubControlID, string stValue)
		{
		}

		#endregion
	}
}
