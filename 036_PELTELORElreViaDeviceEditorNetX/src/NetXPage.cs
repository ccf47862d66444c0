/*
 * An editor page that shows and edits the netX board number, channel number and an auto-init
 * option held in a connector's host parameters. Reload reads each parameter and shows a drop-down
 * for enumerations or a numeric box otherwise. The control change handlers write the user's choice
 * straight back to the connector, guarded by a flag so that Reload's own control updates are not
 * written back. Parameter changes raised by the frame only mark the page stale, and the next Paint
 * performs the reload.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorNetX
{
    [AssociatedOnlineHelpTopicAttribute("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_netx_configuration.htm")]
    partial class NetXPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        public NetXPage()
        {
            InitializeComponent();
        }

        // Ehternet/IP Scanner Editor frame <=> Page connection
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;

        /// <summary>
        /// NetXEditor sets this before calling Reload. Reload and every change handler reach the
        /// connector through this editor's frame and ID, not through this page's own frame and ID
        /// fields.
        /// </summary>
        private NetXEditor _editor;

        #region IEditorPage Members

        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string PageName
        {
            get { return Strings.NetXPageName; }
        }

        public NetXEditor Editor
        {
            get
            {
                return _editor;
            }
            set
            {
                _editor = value;
            }
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            // Passing null detaches the change handler from the current frame. A non-null frame is
            // stored and subscribed, so parameter changes mark the page for reload.
            set
            {
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                }
                else
                {
                    _ParentFrame = value;
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    }
                }
            }
        }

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

        /// <summary>
        /// _bReload is set by parameter-change events and cleared on the next paint. _bReloadActive
        /// is true only while Reload runs, so the change handlers ignore the events raised when
        /// Reload sets control values.
        /// </summary>
        private bool _bReload = false;
        private bool _bReloadActive = false;
        /// <summary>
        /// Each parameter is optional: a missing board or channel parameter leaves its controls as
        /// they were, and a null connector skips all three.
        /// </summary>
        public void Reload()
        {
            _bReloadActive = true;
            var con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
            // BoardNumber
            if (con != null && con.HostParameterSet.Contains(NetXConstants.PARAMETER_BOARD_NUMBER))
            {
                var par = con.HostParameterSet.GetParameter(NetXConstants.PARAMETER_BOARD_NUMBER);
                _lblBoard.Text = par.VisibleName;
                if (par.IsEnumeration)
                {
                    _comboBoardNumber.Visible = true;
                    _numBoardNumber.Visible = false;
                    _comboBoardNumber.Items.Clear();
                    foreach (var ev in (par as IEnumerationDataElement).EnumerationValues)
                    {
                        var i = _comboBoardNumber.Items.Add(ev.VisibleName);
                        // The current value is found by visible name, which is why the drop-down
                        // holds names rather than values. If no name matches, no index is set
                        // here.
                        if (ev.VisibleName == par.EnumerationValue.VisibleName)
                        {
                            _comboBoardNumber.SelectedIndex = i;
                        }
                    }
                }
                else
                {
                    _comboBoardNumber.Visible = false;
                    _numBoardNumber.Visible = true;
                    uint value;
                    // Text that does not parse as a uint becomes 0, so "abc" shows as 0.
                    uint.TryParse(par.Value, out value);
                    // The range is widened before Value is set, because NumericUpDown rejects a
                    // value outside Minimum to Maximum.
                    _numBoardNumber.Minimum = 0;
                    _numBoardNumber.Maximum = UInt32.MaxValue;
                    _numBoardNumber.Value = value;
                }
            }
            // ChannelNumber
            if (con != null && con.HostParameterSet.Contains(NetXConstants.PARAMETER_CHANNEL_NUMBER))
            {
                var par = con.HostParameterSet.GetParameter(NetXConstants.PARAMETER_CHANNEL_NUMBER);
                _lblChannel.Text = par.VisibleName;
                if (par.IsEnumeration)
                {
                    _comboChannelNumber.Visible = true;
                    _numChannelNumber.Visible = false;
                    _comboChannelNumber.Items.Clear();
                    foreach (var ev in (par as IEnumerationDataElement).EnumerationValues)
                    {
                        var i = _comboChannelNumber.Items.Add(ev.VisibleName);
                        if (ev.VisibleName == par.EnumerationValue.VisibleName)
                        {
                            _comboChannelNumber.SelectedIndex = i;
                        }
                    }
                }
                else
                {
                    _comboChannelNumber.Visible = false;
                    _numChannelNumber.Visible = true;
                    uint value;
                    uint.TryParse(par.Value, out value);
                    _numChannelNumber.Minimum = 0;
                    _numChannelNumber.Maximum = UInt32.MaxValue;
                    _numChannelNumber.Value = value;
                }
            }
            // The auto-init parameter is fetched without a Contains check. When the lookup gives
            // null, the check box is disabled and keeps its last state.
            var autoInitPar = con != null ? con.HostParameterSet.GetParameter(2147483650L) : null;           
            autoInitCheckBox.Enabled = autoInitPar != null;
            if (autoInitPar != null)
            {
                bool value;
                bool.TryParse(autoInitPar.Value, out value);
                // The check box shows the inverse of the stored flag: a stored true appears
                // unchecked, and a value that does not parse counts as false and appears checked.
                autoInitCheckBox.Checked = !value;
            }
            _bReloadActive = false;                    
        }

        /// <summary>
        /// Each change handler writes to the connector as soon as the user edits a control, so
        /// committing needs no step here.
        /// </summary>
        public void Save(bool bCommit)
        {
            // Nothing to do here
            return;
        }
        #endregion

        /// <summary>
        /// This only marks the page stale, and reloading waits for the next paint, so several
        /// changes before one repaint cause a single reload.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        private void NetXPage_Paint(object sender, PaintEventArgs e)
        {
            if (_bReload)
            {
                // The flag is cleared before Reload runs, so a change arriving during Reload is
                // not lost but waits for a later paint.
                _bReload = false;
                Reload();
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "NetXPage";
            }
        }

        /// <summary>
        /// Detaches the handler from the editor's frame when the window handle goes away, so a
        /// destroyed page stops receiving change notifications.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (_editor != null)
            {
                _editor.ConnectorEditorFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
            }

            base.OnHandleDestroyed(e);
        }

        private void _numBoardNumber_ValueChanged(object sender, EventArgs e)
        {
            // The decimal Value is written as text, so 5 is stored as "5".
            if (!_bReloadActive)
            {
                IConnector con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                if ((con != null) && con.HostParameterSet.Contains(NetXConstants.PARAMETER_BOARD_NUMBER))
                {
                    (con.HostParameterSet.GetParameter(NetXConstants.PARAMETER_BOARD_NUMBER)).Value = _numBoardNumber.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Works like the board handler, applied to the channel parameter.
        /// </summary>
        private void _numChannelNumber_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                if ((con != null) && con.HostParameterSet.Contains(NetXConstants.PARAMETER_CHANNEL_NUMBER))
                {
                    (con.HostParameterSet.GetParameter(NetXConstants.PARAMETER_CHANNEL_NUMBER)).Value = _numChannelNumber.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Maps the selected visible name back to its enumeration value. If two values share a
        /// name, the first one wins, and a non-enumeration parameter is left untouched.
        /// </summary>
        private void _comboBoardNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                if ((con != null) && con.HostParameterSet.Contains(NetXConstants.PARAMETER_BOARD_NUMBER))
                {
                    IDataElement param = con.HostParameterSet.GetParameter(NetXConstants.PARAMETER_BOARD_NUMBER);
                    if (param != null && param.IsEnumeration)
                    {
                        foreach (var ev in (param as IEnumerationDataElement).EnumerationValues)
                        {
                            if (ev.VisibleName == _comboBoardNumber.SelectedItem.ToString())
                            {
                                param.EnumerationValue = ev;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the board drop-down handler for the channel parameter.
        /// </summary>
        private void _comboChannelNumber_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                if ((con != null) && con.HostParameterSet.Contains(NetXConstants.PARAMETER_CHANNEL_NUMBER))
                {
                    IDataElement param = con.HostParameterSet.GetParameter(NetXConstants.PARAMETER_CHANNEL_NUMBER);
                    if ((param != null) && param.IsEnumeration)
                    {
                        foreach (var ev in (param as IEnumerationDataElement).EnumerationValues)
                        {
                            if (ev.VisibleName == _comboChannelNumber.SelectedItem.ToString())
                            {
                                param.EnumerationValue = ev;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the inverse of the check box, matching the inversion in Reload: checked stores
        /// "FALSE" and unchecked stores "TRUE". Reload's bool.TryParse reads either back regardless
        /// of case.
        /// </summary>
        private void autoInitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                IConnector con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
                if (con != null)
                {
                    var autoInitPar = con.HostParameterSet.GetParameter(2147483650L);
                    if (autoInitPar != null)
                    {
                        if (autoInitCheckBox.Checked)
                        {
                            autoInitPar.Value = "FALSE";
                        }
                        else
                        {
                            autoInitPar.Value = "TRUE";
                        }
                    }
                }
            }
        }

    }
}
