using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Factory returning a device editor for a device.
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceEditorFactory
	{
    int GetMatch(IDeviceObject deviceObject);
    /// <summary>
    /// paramFilter decides which parameters the created editor hides.
    /// </summary>
    IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter);
  }
}
