/*
 * Connector editor that exposes one EcatSlaveSelectionEditor page for a connector and hands the
 * host's parameter filter back unchanged. The page is told about the frame only when the host
 * assigns a non-null ConnectorEditorFrame, so any setup that needs the frame waits for that
 * assignment.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.EcatSlaveSelection
{
    public class EcatSlaveSelectionTabPageConnectorEditor : IConnectorEditor, IBaseDeviceEditor
    {
        private IConnectorEditorFrame _edFrame;
        private int _iConnId;
        private readonly HideParameterDelegate _paramFilter;
        private readonly IEditorPage[] _pages;

        public EcatSlaveSelectionTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;

            // The array holds exactly one page, and the cast in the frame setter depends on index
            // 0 being an EcatSlaveSelectionEditor.
            _pages = new IEditorPage[]
            {
                new EcatSlaveSelectionEditor(this, connector)
            };
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get => _edFrame;
            set
            {
                _edFrame = value;
                // Assigning null clears the stored frame without notifying the page.
                if (_edFrame != null)
                {
                    ((EcatSlaveSelectionEditor)_pages[0]).ConnectorEditorFrameAssigned();
                }
            }
        }

        public int ConnectorId
        {
            get => _iConnId;
            set => _iConnId = value;
        }

        public HideParameterDelegate GetParameterFilter() => _paramFilter;

        /// <summary>
        /// Returning false keeps the generic editor visible alongside these pages.
        /// </summary>
        public bool HideGenericEditor => false;

        public IEditorPage[] Pages => _pages;

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }
    }
}
