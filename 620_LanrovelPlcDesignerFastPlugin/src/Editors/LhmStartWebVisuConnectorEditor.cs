/*
 * Builds a connector editor with a single LmhStartWebVisuCtrl page bound to the given connector,
 * and returns the parameter filter it was constructed with. Save walks the pages and passes the
 * commit flag to each page that implements ILemEitor. Reload does nothing.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    internal class LhmStartWebVisuConnectorEditor : IConnectorEditor
    {
        private readonly HideParameterDelegate paramFilter;
        private readonly IEditorPage[] pages;

        public LhmStartWebVisuConnectorEditor(IConnector connector, HideParameterDelegate paramFilter)
        {
            this.paramFilter = paramFilter;
            pages = new IEditorPage[] { new LmhStartWebVisuCtrl(this, connector) };
        }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public HideParameterDelegate GetParameterFilter()
        {
            return paramFilter;
        }

        public bool HideGenericEditor
        {
            // Returning true hides the generic parameter editor so that only this editor's own
            // page is shown.
            get { return true; }
        }

        public IEditorPage[] Pages
        {
            get { return pages; }
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
            foreach (IEditorPage page in Pages)
            {
                ILemEitor lemEitor = page as ILemEitor;
                if (lemEitor != null) lemEitor.Save(bCommit);
            }
        }
    }
}
