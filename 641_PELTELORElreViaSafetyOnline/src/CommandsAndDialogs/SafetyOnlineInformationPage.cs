/*
 * Editor page built on SafetyOnlineInformation for a single safety online device. The constructor
 * subscribes to the device manager's DeviceAddressChanging event, and the page view is reset
 * whenever the changing object's GUID equals this device's interface GUID. The subscription is
 * removed when the control is disposed. Most editor-page members return fixed values or do
 * nothing.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyOnline.Commands;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs
{
    public class SafetyOnlineInformationPage : SafetyOnlineInformation, IEditorPage3, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Static, so every page instance shares one device manager reference; it is fetched on the
        /// first construction that finds it null.
        /// </summary>
        static IDeviceManager6 s_devman;
        /// <summary>
        /// The exact delegate added to the event is kept here so the Disposed handler can remove
        /// that same instance.
        /// </summary>
        DeviceAddressChangingEventHandler _daceh = null;
        /// <summary>
        /// Interface GUID compared against each address-change event; Guid.Empty when the page was
        /// built without a device.
        /// </summary>
        Guid _sodig = Guid.Empty;

        public SafetyOnlineInformationPage(
            SafetyOnlineDevice safetyOnlineDevice,
            ISafetyPinUtil safetyPinUtil) : 
            // ICommandManager2 nötig wegen Methode TryExecute
            base(safetyOnlineDevice, safetyPinUtil, (ICommandManager2)((IEngine)APEnvironment.Engine).CommandManager)
        {
            _daceh = new DeviceAddressChangingEventHandler(HookDeviceAddressChangeWatchdog);
            // A null device is allowed here and leaves the GUID empty.
            _sodig = (null != safetyOnlineDevice) ? safetyOnlineDevice.SafetyOnlineDeviceInterfaceGuid : Guid.Empty;
            if (null == s_devman)
            {
                s_devman = APEnvironment.DeviceManager;
            }
            if (null != s_devman)
            {
                s_devman.DeviceAddressChanging += _daceh;
                // Unsubscribes on dispose. Without this, the static manager would keep calling
                // into a disposed page.
                Disposed += (o, args) => { s_devman.DeviceAddressChanging -= _daceh; };
            }
        }

        /// <summary>
        /// Zurücksetzen des Pageviews bei Adressänderung des Geräts
        /// </summary>
        public void HookDeviceAddressChangeWatchdog(Object sender, DeviceAddressChangingEventArgs e)
        {
            // Events for other devices are ignored; with no device, only an event carrying
            // Guid.Empty would match.
            if (e.ObjectGuid.Equals(_sodig))
            {
                ResetPageView();
            }
        }

        #region "IEditorPage3"

        /// <summary>
        /// Fixed identifier, the same for every instance of this page.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "SafetyOnlineInformation";
            }
        }

        public bool HasOnlineMode
        {
            get { return true; }
        }

        #endregion

        #region IEditorPage2

        public string PageName
        {
            get { return Strings.PageNameSafetyOnlineInformation; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        #endregion

        #region IEditorPage

        /// <summary>
        /// Reports -1 for position, offset and length, since this page has no selection.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = -1;
            nLength = -1;
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
            return;
        }

        public void UnmarkAll(object tag)
        {
            return;
        }

        public void Select(long nPosition, int nLength)
        {
            return;
        }

        #endregion

        #region IEditorPageAppearance

        /// <summary>
        /// No standard command is enabled on this page, and ExecuteStandardCommand below does
        /// nothing.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion IEditorPageAppearance

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Only a help URL is given; the keyword above is null.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return OnlineHelpTopics.PAGE_SAFETY_INFORMATION;
        }

        #endregion
    }
}
