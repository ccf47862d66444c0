using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    /// <summary>
    /// Connector editor shown when a device has no description file; it offers a single
    /// MissingDeviceDescritionCtrl page and nothing to load or save.
    /// </summary>
    public class LES_MissingDeviceDescription : _3S.ElreVia.DeviceEditor.IConnectorEditor, _3S.ElreVia.DeviceEditor.IBaseDeviceEditor
    {
        _3S.ElreVia.DeviceEditor.IConnectorEditorFrame _edFrame;
        int _iConnId;
        _3S.ElreVia.DeviceEditor.HideParameterDelegate _paramFilter;
        _3S.ElreVia.DeviceEditor.IEditorPage[] _pages;

        public LES_MissingDeviceDescription(LesDevice lesDevice, _3S.ElreVia.DeviceEditor.HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;

            _pages = new _3S.ElreVia.DeviceEditor.IEditorPage[] { new MissingDeviceDescritionCtrl(lesDevice) };
        }

        public _3S.ElreVia.DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _edFrame; }
            set { _edFrame = value; }
        }

        public int ConnectorId
        {
            get { return _iConnId; }
            set { _iConnId = value; }
        }

        public _3S.ElreVia.DeviceEditor.HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        /// <summary>
        /// Always true, so only the placeholder page is shown instead of the generic parameter
        /// editor.
        /// </summary>
        public bool HideGenericEditor { get { return true; } }

        public _3S.ElreVia.DeviceEditor.IEditorPage[] Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Reload and Save do nothing because the placeholder page holds no editable parameter
        /// data.
        /// </summary>
        public void Reload()
        {
            
        }

        public void Save(bool bCommit)
        {
            
        }




    }
}
