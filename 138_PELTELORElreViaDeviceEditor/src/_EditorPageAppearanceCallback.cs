using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	
	/// <summary>
	/// Delegate deciding whether an editor page is shown.
	/// </summary>
	/// <param name="bShowEditor">True, if the page is shown.</param>
	[PELTELOR.ElreVia.Core.Components.ReleasedDelegate]
	public delegate void EditorPageAppearanceCallback(int nProjectHandle, System.Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool bShowEditor);
}
