using System.Windows.Forms;

namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// A check box for one bit of its parameter. The dialogs lock it under write protection and mark it
	/// as a search hit.
	/// </summary>
	public class BitCheckboxControl : UserControl
	{
		private readonly CheckBox checkBox = new CheckBox { Dock = DockStyle.Fill };

		public BitCheckboxControl()
		{
			this.Controls.Add(this.checkBox);
		}

		public string ParameterId { get; set; }

		public bool HighlightControl { get; set; }

		/// <summary>While protected, a click does not change the bit.</summary>
		public void SetWriteProtection(bool isProtected)
		{
			this.checkBox.AutoCheck = !isProtected;
		}
	}
}
