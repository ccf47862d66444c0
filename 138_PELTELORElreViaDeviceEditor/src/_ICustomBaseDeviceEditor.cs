using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Defines properties to customize the base device editor behaviour. Add this interface to the device editor class.
	/// </summary>
	[ReleasedInterface]
	public interface ICustomBaseDeviceEditor
	{
    /// <summary>
    /// When true the base editor skips its reload.
    /// </summary>
    bool SkipReload { get; }
	}
  [ReleasedInterface]
  public interface ICustomBaseDeviceEditor2 : ICustomBaseDeviceEditor
  {
    /// <summary>
    /// Extends the skip option to reloading the editor itself.
    /// </summary>
    bool SkipReloadEditor { get; }
  }
}
