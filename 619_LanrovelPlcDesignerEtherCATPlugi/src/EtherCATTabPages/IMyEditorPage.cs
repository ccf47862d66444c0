/*
 * Editor page contract: reload, save with commit flag, frame assignment notifications.
 */
namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATTabPages;

internal interface IMyEditorPage
{
	void Reload();

	void Save(bool bCommit);

	void ConnectorEditorFrameAssigned();

	void ConnectorEditorFrameReleased();
}
