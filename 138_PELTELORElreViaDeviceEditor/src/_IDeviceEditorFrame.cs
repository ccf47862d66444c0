using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataBuffer;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Interface for device editor frame base.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface IDeviceEditorFrame : IEditorView, IParameterSetEditorFrame
	{
		/// <summary>
		/// bToModify requests the device object for writing rather than read only access.
		/// </summary>
		IDeviceObject GetDeviceObject(bool bToModify);
		/// <summary>
		/// Raised when the device goes online or offline.
		/// </summary>
		event EventHandler OnlineStateChanged;
	}

	/// <summary>
	/// Interface for device editor frame base.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface IDeviceEditorFrame2 : IDeviceEditorFrame
	{
    /// <summary>
    /// Lists every base device editor hosted by this frame.
    /// </summary>
    System.Collections.Generic.List<IBaseDeviceEditor> BaseDeviceEditors {get;}
    
  }
}
