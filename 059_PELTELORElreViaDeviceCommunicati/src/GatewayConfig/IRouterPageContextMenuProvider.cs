namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	using TD.SandBar;

	// Classes that implement this interface provide a MenuBarItem which replaces the standard
	// context menu for a RouterPage.
	internal interface IRouterPageContextMenuProvider
	{
		// Returns a MenuBarItem that can be set as context menu for a RouterPage
		MenuBarItem CreateContextMenu(RouterPage menuContext);
	}
}
