using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Provides an interface to communicate with communication editors.
	/// </summary>
	[ReleasedInterface]
	public interface ICommunicationEditor : IBaseDeviceEditor
	{
    /// <summary>
    /// Set by the host so the editor can reach its frame.
    /// </summary>
    IDeviceEditorFrame DeviceEditorFrame { get; set; }
	}
}
