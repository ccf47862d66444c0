/*
 * Connector editor that wraps one ESDCANbusConfigurator page, created on the first Reload and
 * reused after that.
 */
using PELTELOR.ElreVia.DeviceEditor;

namespace IxteVo
{
    class ESDCANbusConfiguratorBase : IConnectorEditor, IBaseDeviceEditor
    {
        private IConnectorEditorFrame _frame;
        private int _nConnectorId;
        private ESDCANbusConfigurator _edscanbusconfigurator;

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _frame; }
            set { _frame = value; }
        }

        public int ConnectorId
        {
            get { return _nConnectorId; }
            set { _nConnectorId = value; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public bool HideGenericEditor
        {
            get { return false; }
        }

        public IEditorPage[] Pages
        {
            get
            {
                // Before the first Reload the editor offers no pages.
                if (_edscanbusconfigurator != null)
                {
                    return new IEditorPage[] { _edscanbusconfigurator };
                }
                return new IEditorPage[0];
            }
        }

        public void Reload()
        {
            if (_edscanbusconfigurator == null)
            {
                _edscanbusconfigurator = new ESDCANbusConfigurator();
                // ConnectorId is copied only when the page is created, so it must be set before
                // the first Reload; later changes do not reach the page.
                _edscanbusconfigurator.ConnectorId = ConnectorId;
                _edscanbusconfigurator.SetEditor(this);
            }
            _edscanbusconfigurator.Reload();
        }

        public void Save(bool bCommit)
        {
            // Save before any Reload does nothing, since there is no page yet.
            if (_edscanbusconfigurator != null)
            {
                _edscanbusconfigurator.Save(bCommit);
            }
        }
    }
}
