using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Provides a device editor the possibility to customize his tabs.
	/// </summary>
	[ReleasedInterface]
	public interface IEditorTabManager
	{
    /// <summary>
    /// Add and remove return whether the tab was changed.
    /// </summary>
    bool AddEditorTab(IBaseDeviceEditor editor, string stPageName);
    bool RemoveEditorTab(IBaseDeviceEditor editor, string stPageName);
    /// <summary>
    /// Selects the tab by page name.
    /// </summary>
    void SelectEditorTab(string stPageName);
    
    /// <summary>
    /// force a device editor to update all tab pages.<br/>
    /// calls AddEditorTab,  RemoveEditorTab, IEditorTabManager.SelectEditorTab
    /// </summary>
    void UpdateEditorTabs(IBaseDeviceEditor editor);
  }
}
