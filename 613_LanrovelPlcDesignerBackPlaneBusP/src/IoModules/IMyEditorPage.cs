/*
 * Editor page contract: Reload, Save with a commit flag, and hooks called when a connector editor
 * frame is assigned or released.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    internal interface IMyEditorPage
    {
        #region Functions from _3S.IElreVia.CoreObject.IEditorPage
        void Reload();
        void Save(bool bCommit);
        #endregion

        void ConnectorEditorFrameAssigned();
        void ConnectorEditorFrameReleased();
    }
}
