/*
 * A connector editor that hides the generic parameter editor and offers a single netX page. The
 * host stores the frame and connector ID. Reload then builds a fresh NetXPage, hands it this
 * editor, the frame and the ID, and loads it. Save passes straight to that page, so Reload must
 * run before Pages or Save rely on the page.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
    class NetXEditor : IConnectorEditor, IBaseDeviceEditor
    {
        #region IConnectorEditor Members

        private IConnectorEditorFrame _ParentFrame;
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // A null frame is ignored, so the previous frame stays in place.
                if (value == null)
                {
                    return;
                }
                _ParentFrame = value;
            }
        }

        private int _ConnectorId;
        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public bool HideGenericEditor
        {
            get { return true; }
        }

        private NetXPage _netXPage;
        public IEditorPage[] Pages
        {
            get
            {

                return new IEditorPage[] { _netXPage };
            }
        }

        public void Reload()
        {
            _netXPage = new NetXPage();
            _netXPage.Editor = this;
            _netXPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _netXPage.ConnectorId = ConnectorId;
            _netXPage.Reload();
        }

        public void Save(bool bCommit)
        {
            _netXPage.Save(bCommit);
        }


        #endregion
    }
}
