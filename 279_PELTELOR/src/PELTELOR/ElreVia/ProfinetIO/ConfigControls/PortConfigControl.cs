/*
 * Edits one port's peer link and port options in a WinForms control backed by a PortViewModel.
 * Register binds the combo boxes to the model's lists and subscribes to its PropertyChanged.
 * Reload refills the model from a connector and DisplayData copies model values into the controls.
 * The change handlers write user edits back into the model, and peer, port and cable changes also
 * call editor.SaveData. The shared applyValues flag mutes those handlers while the code sets
 * control values itself, and GetControl maps validation positions to controls for focusing and
 * error icons.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using System.Linq;
using System.ComponentModel;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    public class PortConfigControl : UserControl
    {
        public PortConfigControl()
        {
            InitializeComponent();

            // Gives portModel a value before Register replaces it with the model shared with the
            // editor.
            portModel = new PortViewModel();
        }

        /// <summary>
        /// Set only by Register; the peer station, port and cable handlers call SaveData on it, so
        /// Register must run before a user edit reaches them.
        /// </summary>
        PNIOMasterConfigConnectorEditorBase editor;
        internal PortViewModel portModel
        {
            get;
            private set;
        }

        /// <summary>
        /// True while code is writing into controls; every change handler tests it and returns
        /// without touching the model, so programmatic updates never feed back into the model or
        /// trigger SaveData.
        /// </summary>
        bool applyValues;

        private IContainer components;
        private Label PortNameLabel;
        private Label PeerLabel;
        private ComboBox _PeerStationComboBox;
        private ComboBox _PortComboBox;
        private Label label1;
        private ComboBox CableLengthComboBox;
        private ComboBox MAUTypeComboBox;
        private Label label2;
        private ErrorProvider errorProvider;
        private CheckBox PTP_BoundaryCheckBox;
        private CheckBox DCP_BoundaryCheckBox;
        private CheckBox DisableAutoNegCheckBox;
        private CheckBox DeactivatePortCheckBox;

        internal void Register( PortViewModel portModel, PNIOMasterConfigConnectorEditorBase editor )
        {
            this.editor = editor;
            this.portModel = portModel;

            // Setting DataSource fires SelectedValueChanged; the raised flag stops those events
            // from overwriting the model with the first list item.
            applyValues = true;
            this.CableLengthComboBox.Enabled = portModel.IsCableLengthEnabled;
            this.CableLengthComboBox.DataSource = portModel.Cables;
            CableLengthComboBox.DisplayMember = "DisplayText";
            this.MAUTypeComboBox.Enabled = portModel.IsCheckMAUTypeEnabled;
            this.MAUTypeComboBox.DataSource = portModel.MauTypes;
            MAUTypeComboBox.DisplayMember = "DisplayText";

            // Unsorted lists keep the model's own order, which the selection code relies on when
            // it searches and picks items.
            this._PeerStationComboBox.Sorted = false;
            this._PeerStationComboBox.DataSource = portModel.PeerStations;
            _PeerStationComboBox.DisplayMember = "VisibleStationName";

            
            this._PortComboBox.Sorted = false;
            this._PortComboBox.DataSource = portModel.PeerPorts;
            _PortComboBox.DisplayMember = "Port";

            applyValues = false;

            // Subscribed after binding, so the binding above raises no refresh.
            this.portModel.PropertyChanged += new PropertyChangedEventHandler(portModel_PropertyChanged);

        }

        /// <summary>
        /// Re-reads the four check boxes' enabled and checked states from the model whenever it
        /// reports a change, unless the control is already applying values. The flag is raised so
        /// the Checked setters do not write back, and it is cleared on exit whether or not it was
        /// set here.
        /// </summary>
        void portModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!applyValues)
            {
                applyValues = true;

                this.DeactivatePortCheckBox.Enabled = portModel.IsPortPortDeactivationSupported;
                this.DisableAutoNegCheckBox.Enabled = portModel.IsAdjustMAUTypeEnabled;
                this.DCP_BoundaryCheckBox.Enabled = portModel.IsDCP_BoundarySupported;
                this.PTP_BoundaryCheckBox.Enabled = portModel.IsPTP_BoundarySupported;

                this.DeactivatePortCheckBox.Checked = portModel.PortDisabled;
                this.DisableAutoNegCheckBox.Checked = portModel.AutoNegDisabled;
                // Boundary values are bytes; any non-zero value shows as checked.
                this.DCP_BoundaryCheckBox.Checked = portModel.DCP_Boundary > 0;
                this.PTP_BoundaryCheckBox.Checked = portModel.PeerToPeer_Boundary > 0;
            }
            applyValues = false;

        }

        /// <summary>
        /// Turns the model's EnableEvents off while it reloads from the connector and the controls
        /// are refilled, then back on.
        /// </summary>
        internal void Reload(IConnector con)
        {
            portModel.EnableEvents = false;

            portModel.Reload( con );
            
            DisplayData();

            portModel.EnableEvents = true;
        }


        internal void DisplayData( )
        {
            this.applyValues = true;
            // Pads the port number to three digits, e.g. PortNr 5 gives "Port-005".
            this.PortNameLabel.Text = string.Format("Port-{0:000}", portModel.portData.PortNr);


            TopologyConfigUtil configUtil = new TopologyConfigUtil();
            configUtil.ChangeSelectedStation( _PeerStationComboBox, portModel.PeerStation);
            configUtil.ChangeSelectedPort(_PortComboBox, portModel.PeerPort);


            CableLengthAdapter selAdapter = null;
            if (!String.IsNullOrEmpty(portModel.PeerStation))
            {
                // Converts the stored delay to a length by dividing by 6 and truncating, e.g.
                // CableDelay 305 gives 50; the first adapter in list order with Length at least 50
                // is chosen. With no peer station or no match, DefaultCable is shown.
                int length = (int) (portModel.CableDelay / 6);
                foreach( CableLengthAdapter adapter in portModel.Cables)
                {
                    if( adapter.Length >= length)
                    {
                        selAdapter = adapter;
                        break;
                    }
                }
                // Lengths above 100 always select the last list entry, even if the loop found
                // another.
                if (length > 100)
                {
                    selAdapter = portModel.Cables[portModel.Cables.Count-1];
                }
            }
            if (selAdapter != null)
            {
                this.CableLengthComboBox.SelectedItem = selAdapter;
            }
            else
            {
                this.CableLengthComboBox.SelectedItem = portModel.DefaultCable;
            }


            MAUTypeAdapter selMauAdapter = null;
            // Selects the adapter whose MAUType equals the model's, falling back to DefaultMAUType
            // when none matches.
            foreach(MAUTypeAdapter adapter in portModel.MauTypes)
            {
                if (adapter.MAUType == portModel.MAUType)
                {
                    selMauAdapter = adapter;
                    break;
                }
            }

            if (selMauAdapter != null)
            {
                this.MAUTypeComboBox.SelectedItem = selMauAdapter;
            }
            else
            {
                this.MAUTypeComboBox.SelectedItem = portModel.DefaultMAUType;
            }

            this.DeactivatePortCheckBox.Enabled = portModel.IsPortPortDeactivationSupported;
            this.DisableAutoNegCheckBox.Enabled = portModel.IsAdjustMAUTypeEnabled;
            this.DCP_BoundaryCheckBox.Enabled = portModel.IsDCP_BoundarySupported;
            this.PTP_BoundaryCheckBox.Enabled = portModel.IsPTP_BoundarySupported;

            this.DeactivatePortCheckBox.Checked = portModel.PortDisabled;
            this.DisableAutoNegCheckBox.Checked = portModel.AutoNegDisabled;
            this.DCP_BoundaryCheckBox.Checked = portModel.DCP_Boundary > 0;
            this.PTP_BoundaryCheckBox.Checked = portModel.PeerToPeer_Boundary > 0;

            this.applyValues = false;
        }

        /// <summary>
        /// Writes the station only when it differs from the model's, so reselecting the same entry
        /// causes no save.
        /// </summary>
        private void _PeerStationComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            PeerStationAdapter adapter = _PeerStationComboBox.SelectedItem as PeerStationAdapter;
            if (adapter != null && !applyValues)
            {
                if( portModel.PeerStation != adapter.StationName )
                {
                    portModel.PeerStation = adapter.StationName;

                    editor.SaveData(this);
                }
            }
        }

        private void _PortComboBox_SelectedValueChanged(object sender, EventArgs e)
        {


            PortAdapter adapter = _PortComboBox.SelectedItem as PortAdapter;
            if (adapter != null && !applyValues)
            {
                if( portModel.PeerPort != adapter.PortNr)
                {
                    // Copies number, slot and name length together so the model's peer port fields
                    // stay consistent with one adapter.
                    portModel.PeerPort = adapter.PortNr;
                    portModel.PeerPortSlot = adapter.PortSlot;
                    portModel.PeerPortNameLen = adapter.PortNameLength;

                    editor.SaveData(this);
                }
            }
        }
        private void CableLengthComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            CableLengthAdapter adapter = CableLengthComboBox.SelectedItem as CableLengthAdapter;
            if( adapter != null && !applyValues)
            {
                // Inverse of the DisplayData conversion: a 50 m adapter stores 300, which reads
                // back as length 50.
                portModel.CableDelay = adapter.Length*6;

                editor.SaveData(this);
            }
        }

        private void MAUTypeComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            MAUTypeAdapter adapter = MAUTypeComboBox.SelectedItem as MAUTypeAdapter;
            if (adapter != null && !applyValues)
            {
                // Unlike the peer and cable handlers, this writes only to the model and does not
                // call editor.SaveData.
                portModel.MAUType = adapter.MAUType;
            }
        }

        /// <summary>
        /// Casts the position to ValidationPos and focuses the matching control; returns true only
        /// when one was found.
        /// </summary>
        internal bool TrySelect( long lPosition, int nLength )
        {
            ValidationPos position = (ValidationPos) lPosition;

            Control ctrl = GetControl(position);
            if (ctrl != null)
            {
                ctrl.Focus();
                return true;
            }

            return false;
        }

        internal Control GetControl(ValidationPos position)
        {
            // Bits 12 to 19 carry a submodule number, e.g. 0x05000 gives 5; positions for other
            // submodules map to no control.
            int submodNr = ((int)position & 0xff000) >> 12;
            if( submodNr == portModel.portData.portSubmoduleNr)
            {
                // Clears bits 12 to 19 (and any above bit 51) so the remaining value can be
                // compared with the plain enum members.
                ValidationPos pos = position & (ValidationPos) 0xFFFFFFFF00FFFL;

                switch (pos)
                {
                    case ValidationPos.CableDelay:
                        return CableLengthComboBox;
                     case ValidationPos.PeerStation:
                        return _PeerStationComboBox;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets each hit control's error text, writing only when it differs, then clears the error
        /// on any of the three combo boxes no result hit. GetControl never returns _PortComboBox,
        /// so its error is always cleared here.
        /// </summary>
        internal void ApplyValidation(List<ValidationResult> results)
        {
            List<Control> errors = new List<Control>();
            foreach( ValidationResult result in results)
            {
                Control ctrl = GetControl(result.position);
                if( ctrl != null )
                {
                    errors.Add( ctrl );
                    if( errorProvider.GetError(ctrl) != result.message)
                    {
                        errorProvider.SetError( ctrl, result.message );
                    }
                }
            }

            Control [] checkCtrls = new Control[] { _PeerStationComboBox, _PortComboBox, CableLengthComboBox };
            foreach( Control chkCtrl in checkCtrls)
            {
                if (!errors.Contains(chkCtrl))
                {
                    errorProvider.SetError(chkCtrl, string.Empty);
                }
            }
        }


        internal void SaveData(IConnector con)
        {
            portModel.SaveData( con );
        }

        private void DisableAutoNegCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if( !applyValues)
            {
                portModel.AutoNegDisabled = this.DisableAutoNegCheckBox.Checked;
            }
        }

        private void DCP_BoundaryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!applyValues)
            {
                bool blocks = this.DCP_BoundaryCheckBox.Checked;
                
                // Stores 3 when checked and 0 when not; display treats any non-zero value as
                // checked.
                portModel.DCP_Boundary = (byte) (blocks ? 3 : 0);
            }
        }

        private void PTP_BoundaryCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!applyValues)
            {
                bool blocks = this.PTP_BoundaryCheckBox.Checked;

                // Builds a bit set from what the port supports: checked with both gives 3, with
                // only PTCP gives 2. Checked with neither gives 0, so the next refresh shows the
                // box unchecked.
                byte ptp = 0;
                if( blocks && this.portModel.IsLLDPSupported)
                {
                    ptp += 1;
                }
                if (blocks && this.portModel.IsPTCPSupported)
                {
                    ptp += 2;
                }
                portModel.PeerToPeer_Boundary = ptp;
            }
        }

        private void DeactivatePortCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!applyValues)
            {
                portModel.PortDisabled = this.DeactivatePortCheckBox.Checked;
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns the ErrorProvider, before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: text and layout come from the resources, and the change handlers are
        /// wired here, which is why data binding in Register already fires them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PortConfigControl));
            this.PortNameLabel = new Label();
            this.PeerLabel = new Label();
            this._PeerStationComboBox = new ComboBox();
            this._PortComboBox = new ComboBox();
            this.label1 = new Label();
            this.CableLengthComboBox = new ComboBox();
            this.MAUTypeComboBox = new ComboBox();
            this.label2 = new Label();
            this.errorProvider = new ErrorProvider(this.components);
            this.DeactivatePortCheckBox = new CheckBox();
            this.DisableAutoNegCheckBox = new CheckBox();
            this.DCP_BoundaryCheckBox = new CheckBox();
            this.PTP_BoundaryCheckBox = new CheckBox();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.PortNameLabel, "PortNameLabel");
            this.PortNameLabel.Name = "PortNameLabel";

            resources.ApplyResources(this.PeerLabel, "PeerLabel");
            this.PeerLabel.Name = "PeerLabel";

            this._PeerStationComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._PeerStationComboBox, "_PeerStationComboBox");
            this._PeerStationComboBox.Name = "_PeerStationComboBox";
            this._PeerStationComboBox.SelectedValueChanged += new EventHandler(this._PeerStationComboBox_SelectedValueChanged);

            this._PortComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._PortComboBox, "_PortComboBox");
            this._PortComboBox.Name = "_PortComboBox";
            this._PortComboBox.SelectedValueChanged += new EventHandler(this._PortComboBox_SelectedValueChanged);

            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";

            this.CableLengthComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.CableLengthComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.CableLengthComboBox, "CableLengthComboBox");
            this.CableLengthComboBox.Name = "CableLengthComboBox";
            this.CableLengthComboBox.SelectedValueChanged += new EventHandler(this.CableLengthComboBox_SelectedValueChanged);

            this.MAUTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.MAUTypeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.MAUTypeComboBox, "MAUTypeComboBox");
            this.MAUTypeComboBox.Name = "MAUTypeComboBox";
            this.MAUTypeComboBox.SelectedValueChanged += new EventHandler(this.MAUTypeComboBox_SelectedValueChanged);

            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";

            this.errorProvider.ContainerControl = this;

            resources.ApplyResources(this.DeactivatePortCheckBox, "DeactivatePortCheckBox");
            this.DeactivatePortCheckBox.Name = "DeactivatePortCheckBox";
            this.DeactivatePortCheckBox.UseVisualStyleBackColor = true;
            this.DeactivatePortCheckBox.CheckedChanged += new EventHandler(this.DeactivatePortCheckBox_CheckedChanged);

            resources.ApplyResources(this.DisableAutoNegCheckBox, "DisableAutoNegCheckBox");
            this.DisableAutoNegCheckBox.Name = "DisableAutoNegCheckBox";
            this.DisableAutoNegCheckBox.UseVisualStyleBackColor = true;
            this.DisableAutoNegCheckBox.CheckedChanged += new EventHandler(this.DisableAutoNegCheckBox_CheckedChanged);

            resources.ApplyResources(this.DCP_BoundaryCheckBox, "DCP_BoundaryCheckBox");
            this.DCP_BoundaryCheckBox.Name = "DCP_BoundaryCheckBox";
            this.DCP_BoundaryCheckBox.UseVisualStyleBackColor = true;
            this.DCP_BoundaryCheckBox.CheckedChanged += new EventHandler(this.DCP_BoundaryCheckBox_CheckedChanged);

            resources.ApplyResources(this.PTP_BoundaryCheckBox, "PTP_BoundaryCheckBox");
            this.PTP_BoundaryCheckBox.Name = "PTP_BoundaryCheckBox";
            this.PTP_BoundaryCheckBox.UseVisualStyleBackColor = true;
            this.PTP_BoundaryCheckBox.CheckedChanged += new EventHandler(this.PTP_BoundaryCheckBox_CheckedChanged);

            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.PTP_BoundaryCheckBox);
            this.Controls.Add(this.DCP_BoundaryCheckBox);
            this.Controls.Add(this.DisableAutoNegCheckBox);
            this.Controls.Add(this.DeactivatePortCheckBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.MAUTypeComboBox);
            this.Controls.Add(this.CableLengthComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._PortComboBox);
            this.Controls.Add(this._PeerStationComboBox);
            this.Controls.Add(this.PeerLabel);
            this.Controls.Add(this.PortNameLabel);
            this.Name = "PortConfigControl";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }

    /// <summary>
    /// List item for the cable length combo box; DisplayText is its DisplayMember, and Length is
    /// read and written by the delay conversions.
    /// </summary>
    internal class CableLengthAdapter
    {
        internal CableLengthAdapter( uint len )
	    {
            Length = len;
	    }

        internal uint Length
        { get; set; }

        public string DisplayText
        {
            get
            {
                // A zero length shows as empty text; 50 shows as "< 50 m".
                if( Length != 0)
                {
                    return "< " + Length.ToString() + " m";
                }
                return string.Empty;
            }
        }
    }
}
