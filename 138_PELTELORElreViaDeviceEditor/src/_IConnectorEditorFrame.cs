/*
 * Declares the frame hosting connector editors. It combines an editor view with parameter change
 * events, returns connectors by id and the associated device object, and raises
 * OnlineStateChanged.
 */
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
	/// Interface for connector editor frame base.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface IConnectorEditorFrame : IEditorView, IParameterSetEditorFrame
	{
		IConnector GetConnector(int nConnectorId, bool bToModify);
		IDeviceObject GetAssociatedDeviceObject(bool bToModify);
		event EventHandler OnlineStateChanged;
	}

	/// <summary>
	/// Interface for connector editor frame base.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface IConnectorEditorFrame2 : IConnectorEditorFrame
	{
    /// <summary>
    /// IConnectorEditorFrame2 adds caption setters, one for a single page and one for the frame
    /// itself.
    /// </summary>
    void SetPageCaption(IEditorPage page, string stCaption);
    void SetCaption(string stCaption);
  }

}
