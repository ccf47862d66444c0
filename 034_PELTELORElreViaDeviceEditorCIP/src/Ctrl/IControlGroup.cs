/*
 * Declares what a control group must do: write its parameters to a device connector and read them
 * back.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
using System.Windows.Forms;
using PELTELOR.WFC.Controls.PropertyView;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
	#region IControlGroup

	/// <summary>
	/// Interface IControlGroup
	/// </summary>
	public interface IControlGroup
	{
		void SaveParameter(IConnector con);
		void LoadParameter(IConnector con);
	}
	#endregion
}
