/*
 * Presents a single MissingDeviceDescritionCtrl page built from the given LES device and reports
 * HideGenericEditor as true. The frame and connector id are stored exactly as assigned. Reload and
 * Save are empty, so this editor never loads or writes any data.
 */
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    public class LES_MissingDeviceDescription : PELTELOR.ElreVia.DeviceEditor.IConnectorEditor, PELTELOR.ElreVia.DeviceEditor.IBaseDeviceEditor
    {
        PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame _edFrame;
        int _iConnId;
        PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate _paramFilter;
        PELTELOR.ElreVia.DeviceEditor.IEditorPage[] _pages;

        /// <summary>
        /// The device is passed only to the page, and the editor keeps no reference to it.
        /// </summary>
        public LES_MissingDeviceDescription(LesDevice lesDevice, PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;

            _pages = new PELTELOR.ElreVia.DeviceEditor.IEditorPage[] { new MissingDeviceDescritionCtrl(lesDevice) };
        }

        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _edFrame; }
            set { _edFrame = value; }
        }

        public int ConnectorId
        {
            get { return _iConnId; }
            set { _iConnId = value; }
        }

        public PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        public bool HideGenericEditor { get { return true; } }

        public PELTELOR.ElreVia.DeviceEditor.IEditorPage[] Pages
        {
            get { return _pages; }
        }

        public void Reload()
        {
            
        }

        /// <summary>
        /// bCommit is ignored because this editor holds nothing to persist.
        /// </summary>
        public void Save(bool bCommit)
        {
            
        }




    }
}
