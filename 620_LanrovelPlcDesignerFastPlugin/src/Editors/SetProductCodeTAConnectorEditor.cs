/*
 * Builds a connector editor that adds a SetProductCodeTACtrl page only when the LES adapter finds
 * a device for the device object's GUID, that device is a controller, and its custom items enable
 * the product-code editor. Save passes the commit flag to each such page.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    class SetProductCodeTAConnectorEditor : IConnectorEditor
    {
        private IEditorPage[] _pages;
        private HideParameterDelegate _paramFilter;

        internal SetProductCodeTAConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            List<IEditorPage> pages = new List<IEditorPage>();

            ILesDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(((IObject)deviceObject).MetaObject.ObjectGuid);
            // When no device is found, the constructor returns before _pages is assigned. Pages
            // then returns null, and Save falls back to an empty array.
            if(lesControllerDevice == null)
            {
                return;
            }

            ILesControllerDevice lesController = lesControllerDevice as ILesControllerDevice;
            if (lesController != null && ((ILesDevice)lesController).DevDescCustomItems.ProductCodeTAEditor.ShowEditor)
            {
                pages.Add(new SetProductCodeTACtrl(this));
            }
            // When the device is not a controller or the editor flag is off, _pages is an empty
            // array rather than null.
            _pages = pages.ToArray();
        }

        public void Reload()
        {
            
        }

        public void Save(bool bCommit)
        {
            foreach (IEditorPage page in Pages ?? new IEditorPage[0])
            {
                SetProductCodeTACtrl lemEditor = page as SetProductCodeTACtrl;
                if (lemEditor != null) lemEditor.Save(bCommit);
            }
        }

        public bool HideGenericEditor
        {
            get { return true; }
        }

        public IEditorPage[] Pages
        {
            get { return _pages; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        public int ConnectorId { get; set; }
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
    }
}
