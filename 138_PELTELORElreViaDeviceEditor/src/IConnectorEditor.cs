using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Provides an interface to communicate with editors.
	/// </summary>
	[ReleasedInterface]
	public interface IConnectorEditor : IBaseDeviceEditor
	{
    /// <summary>
    /// Returns the filter this editor applies to hide parameters.
    /// </summary>
    HideParameterDelegate GetParameterFilter();

		/// <summary>
		/// Identifies which connector of the device this editor edits.
		/// </summary>
		int ConnectorId { get; set; }
		IConnectorEditorFrame ConnectorEditorFrame { get; set; }
	}
}
