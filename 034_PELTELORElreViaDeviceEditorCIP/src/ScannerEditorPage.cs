/*
 * Editor page that shows, loads and saves a scanner's address settings for one connector of the
 * parent frame. Reload builds an address control on first use, an EtherNet/IP one for module type
 * 100 or a DeviceNet one for module type 48, and fills it from the connector. Changes in that
 * control mark the page dirty, and Save writes them back only on commit. A parameter change
 * reported by the frame only sets a flag, and the page reloads the next time it is made visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.UndoManager;
using PELTELOR.ElreVia.UndoManager.Contrib;
using PELTELOR.ElreVia.HardwareInformation;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP.CANopen;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    [AssociatedOnlineHelpTopicAttribute("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_scanner_general.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_EthernetIP_Configuration_Editor.chm::/EtherNet/IP_scanner.htm")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/ethernetip_scanner.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.DeviceEditorEthernetIP.Editor.chm::/ethernetip_scanner.htm")]
    public partial class ScannerEditorPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3
    {
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// The page starts hidden, so the first show runs the IsHidden setter's visible branch.
        /// </summary>
        private bool _bIsHidden = true;
        /// <summary>
        /// Set by the frame's ParameterChanged event and consumed by the IsHidden setter, which
        /// defers reloading until the page is shown.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True only while Reload runs; SetProjectChange ignores any settings-changed event raised
        /// while values are being loaded into the control.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Dirty flag set by SetProjectChange and cleared by Save.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// Created once by Reload; it stays null for module types other than 100 and 48, so nothing
        /// is loaded or saved for those types.
        /// </summary>
        private IControlGroup _addressctrl;

        public ScannerEditorPage()
        {
            InitializeComponent();
        }

        #region IEditorPage Members

        public Control Control
        {
            get { return this; }
        }
        public Icon Icon
        {
            get { return null; }
        }
        public string PageName
        {
            get { return Strings.ScannerPageName; }
        }

        public CIPScannerEditorBase Editor { get; set; }
        #endregion

        #region IConnectorEditPage Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // Passing null while a frame is set only detaches the handler and returns.
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= _ehParameterChanged;
                    return;
                }

                _ParentFrame = value;
                if (_ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged += _ehParameterChanged;
                }
            }
        }

        public int ConnectorId { get; set; }

        public void Reload()
        {
            _bReloadActive = true;
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

            if (connector != null)
            {
                if (_addressctrl == null)
                {
                    ControlGroupBase screen = null;
                    // The TCPFlags migration below runs only when the address control is first
                    // created and the old parameter exists.
                    if (connector.ModuleType == 100)
                    {
                        if (connector.HostParameterSet.Contains((long)CipParameterId.TCPFlags))
                        {
                            BitArray bi = new BitArray(32);
                            int TCPFlags = 0;
                            string value = (connector.HostParameterSet.GetParameter((long)CipParameterId.TCPFlags) as IDataElement).Value;
                            // An empty, null or unparsable value leaves TCPFlags at 0, so the case
                            // 0 branch is taken.
                            if (value != null && value != string.Empty)
                                int.TryParse(value, out TCPFlags);

                            // Each known value sets one or two bits: 0 sets bit 10, 2 bit 11, 3
                            // bit 12, 4 bits 11 and 12; any other value, such as 1, sets none of
                            // them.
                            switch (TCPFlags)
                            {
                                case 0:
                                    bi.Set(10, true);
                                    break;
                                case 2:
                                    bi.Set(11, true);
                                    break;
                                case 3:
                                    bi.Set(12, true);
                                    break;
                                case 4:
                                    bi.Set(12, true);
                                    bi.Set(11, true);
                                    break;
                            }
                            // Bits 0 to 2 are set in every case, so the packed result is at least
                            // 7; TCPFlags 3 gives 4096 + 7 = 4103, and an unlisted value gives 7.
                            bi.Set(0, true);
                            bi.Set(1, true);
                            bi.Set(2, true);

                            IConnector conn = null;
                            try
                            {
                                conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                                if (conn != null)
                                {
                                    // The old parameter is removed even when TCPFlags2 already
                                    // exists, and in that case the existing TCPFlags2 value is
                                    // left as it is.
                                    conn.HostParameterSet.RemoveParameter((long)CipParameterId.TCPFlags);
                                    if (!conn.HostParameterSet.Contains((long)CipParameterId.TCPFlags2))
                                    {
                                        IParameter param = conn.HostParameterSet.AddParameter((long)CipParameterId.TCPFlags2, "TCPFlags", AccessRight.ReadWrite, AccessRight.ReadWrite
                                            , ChannelType.None, "std:DWORD");
                                        int[] retValue = new int[1];
                                        // BitArray.CopyTo packs bit 0 into the lowest bit of the
                                        // int, so the stored decimal string equals the sum of 2 to
                                        // the power of each set bit index.
                                        bi.CopyTo(retValue, 0);
                                        param.Value = retValue[0].ToString();
                                    }
                                }
                            }
                            catch{ }
                        }
                        screen = new EtherNetIP.EthernetIPScannerAddressCtrl();
                    }
                    else if (connector.ModuleType == 48)
                    {
                        screen = new DeviceNet.DeviceNetScannerAddressCtrl();
                    }

                    // The handler is attached before any load, which is why _bReloadActive must be
                    // set while LoadParameter runs.
                    if (screen != null)
                    {
                        _pnScanner.Controls.Add(screen as Control);
                        screen.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                        screen.OnSettingsChanged += _adressctrl_OnSettingsChanged;
                        _addressctrl = screen as IControlGroup;
                    }
                }
                if (_addressctrl != null)
                    _addressctrl.LoadParameter(connector);
            }
            _bReloadActive = false; 
        }

        public void Save(bool bCommit)
        {
            // Nothing is written unless the call commits and a change is pending.
            if(bCommit && _bChanged)
            {
                // The flag is cleared before the connector is fetched, so a null connector drops
                // the pending change instead of keeping it for a later Save.
                _bChanged = false;
                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (connector == null)
                    return;
                if (_addressctrl != null)
                    _addressctrl.SaveParameter(connector);
            }
        }

        #endregion

        #region Event

        void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        void _adressctrl_OnSettingsChanged(object sender, EventArgs e)
        {
            SetProjectChange();
        }
        /// <summary>
        /// Turns a settings change in the address control into a pending save, except while Reload
        /// is loading values.
        /// </summary>
        private void SetProjectChange()
        {
            if (!_bReloadActive)
            {
                IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                // When no connector is returned, the control is reloaded from the stored values
                // instead of being marked dirty.
                if (con == null)
                {
                    Reload();
                    return;
                }
                _bChanged = true;
            }
        }
        #endregion
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                _bIsHidden = value;
                // Showing the page reloads it only if the frame reported a parameter change since
                // the last reload; hiding it does nothing.
                if (!_bIsHidden)
                {
                    if (_bReload)
                    {
                        _bReload = false;
                        Reload();
                    }
                }
            }
        }

        public IList<Control> OnlineModeExcludeList
        {
            // A new empty list is returned on each call, so no controls are excluded in online
            // mode.
            get { return new List<Control>(); }
        }

        public bool IsOnline
        {
            get;
            set;
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }

        public string PageIdentifier
        {
            get { return "ScannerEditorPage"; }
        }
    }
}
