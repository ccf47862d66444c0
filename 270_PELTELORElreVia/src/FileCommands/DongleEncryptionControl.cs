using System.Windows.Forms;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// The encryption page's choice of a licence dongle as the project's key. No dongle is reachable
	/// here, so saving always fails with a message on this control.
	/// </summary>
	public class DongleEncryptionControl : UserControl
	{
		public DongleEncryptionControl()
		{
			Dock = DockStyle.Fill;
		}

		public bool Save(ref string stMessage, ref Control failedControl)
		{
			stMessage = Properties.Resources.NoDongleFound;
			failedControl = this;
			return false;
		}
	}
}
