/*
 * Device editor for safety PLC devices that shows a single page, the safety online information
 * page. The constructor resolves the safety online device for the device object and turns any
 * lookup failure into null; the page is created either way. The frame and connector id are plain
 * stored values. Reload and Save do nothing, and no parameter filter is returned.
 */
using System.Diagnostics;
using System.Text; // StringBuilder
using System.Windows.Forms; // UserControl

using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.DeviceIdentification;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SafetyParameterEditor;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyOnline.Helpers;
using PELTELOR.ElreVia.SafetyOnline.Commands;

using System.ComponentModel;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor;


namespace PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs
{
    #region Editor

    internal class SafetySPConnectorEditor : IDeviceEditor
    {
        private IEditorPage[] _pages;
        private IDeviceEditorFrame _frame = null;
        private int _connectorId = 0;

        /// <summary>
        /// The paramFilter argument is not stored; GetParameterFilter always returns null.
        /// </summary>
        internal SafetySPConnectorEditor(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            SafetyOnlineInformationPage pageOnlineInformation = null;
            ISafetyPinUtil safetyPinUtil = APEnvironment.TryCreateSafetyPinUtil();

            SafetyOnlineDevice safetyOnlineDevice = null;
            // Any exception from the lookup is swallowed, so the page is built with a null device,
            // which it accepts.
            try
            {
                safetyOnlineDevice = CommHelper.GetSafetyOnlineDevice(deviceObject.MetaObject.ObjectGuid);
            }
            catch
            {
                safetyOnlineDevice = null;
            }
            pageOnlineInformation = new SafetyOnlineInformationPage(safetyOnlineDevice, safetyPinUtil);
            

            Debug.Assert(pageOnlineInformation != null);

            // Exactly one page, created once per editor and exposed through Pages.
            _pages = new IEditorPage[] { pageOnlineInformation };
        }

        /// <summary>
        /// Stored as set by the caller; starts as null.
        /// </summary>
        public virtual IDeviceEditorFrame DeviceEditorFrame
        {
            get { return _frame; }
            set { _frame = value; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>
        /// Stored as set by the caller; starts at 0.
        /// </summary>
        public int ConnectorId
        {
            get { return _connectorId; }
            set { _connectorId = value; }
        }

        public IEditorPage[] Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// False keeps the generic device editor shown beside this page.
        /// </summary>
        public bool HideGenericEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Reload and Save have no effect, so this editor keeps no state of its own to load or
        /// store.
        /// </summary>
        public virtual void Reload()
        {
        }

        public virtual void Save(bool bCommit)
        {
        }
    }
    #endregion Editor
}
