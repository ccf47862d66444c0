using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	///<summary class="publicApi">Used by the symbol configuration editor to ask the user whether
	///a configuration with an implementation different from the one given by the lib manager
	///should be inserted</summary>
	public partial class DontAskAgainControl : UserControl
	{
		///<summary class="publicApi">Creates a new instance of the <see cref="DontAskAgainControl"/> class.</summary>
		public DontAskAgainControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Internal access to the check box, so the provider can hand it out as the control to
		/// select.
		/// </summary>
		internal System.Windows.Forms.CheckBox DontAskAgain { get { return _cbDontAskAgain; } }
	}
}
