using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Optional editor pages are created explicitly by the user in the device editor's command menu.
	/// </summary>
	[ReleasedInterface]
	public interface IOptionalEditorPage : IEditorPage
	{
    /// <summary>
    /// Called after the user creates the page, handing it the frame and user management
    /// configuration.
    /// </summary>
    void Initialize(IDeviceEditorFrame deviceEditorFrame, IDeviceUserManagementConfigurator userMgmtConfigurator);
  }
}
