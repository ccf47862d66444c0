using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DataBuffer;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Factory returning a generic editor for a connector.
	/// </summary>
	[ReleasedInterface]
	public interface IConnectorEditorFactory
	{
    /// <summary>
    /// Returns one of the Match values; the factory with the highest score is expected to create
    /// the editor.
    /// </summary>
    int GetMatch(IDeviceObject deviceObject, IConnector connector);
    /// <summary>
    /// The filter is handed to the created editor to hide parameters.
    /// </summary>
    IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter);
  }
}
