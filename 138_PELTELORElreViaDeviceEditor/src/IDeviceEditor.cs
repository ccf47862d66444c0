using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Provides an interface to communicate with device editors.
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceEditor : IBaseDeviceEditor
	{
    /// <summary>
    /// Returns the parameter filter in use by this device editor.
    /// </summary>
    HideParameterDelegate GetParameterFilter();
    /// <summary>
    /// Assigned by the host so the editor can reach its frame.
    /// </summary>
    IDeviceEditorFrame DeviceEditorFrame { get; set; }
	}
}
