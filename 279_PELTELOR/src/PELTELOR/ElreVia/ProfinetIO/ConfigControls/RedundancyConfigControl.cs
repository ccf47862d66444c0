/*
 * Edits the controller's system redundancy settings: a second station name and, when the topology
 * panel is enabled, the ports of each pdev. register creates a RedundancyConfigModel with an
 * UpdateHandler and one PortConfigControl per port. A station name edit is encoded into the model,
 * and a port model change is forwarded as a model change. Both then lead to DisplayModelValues and
 * ValidateInput. Reload re-initialises the port controls by position, reloads the model and shows
 * the decoded name. Save gives the model the port controls, so its SaveData writes the station
 * name and every port to the connector.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Configcontrol for the system redundancy of the PNIO-Master (Stationname and ports)
    /// </summary>
    public partial class RedundancyConfigControl : UserControl, IEditorPage, IEditorPageAppearance
    {
        PNIOMasterConfigConnectorEditorBase _editor;
        UpdateHandler updateHandler;

        /// <summary>
        /// The station name as shown to the user; configModel holds the encoded form.
        /// </summary>
        internal string visibleStationName = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public RedundancyConfigControl()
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
            get { return "System Redundancy"; }
        }

        public string PageIdentifier
        {
            get
            {
                return "SystemRedundancy";
            }
        }

        #endregion

        RedundancyConfigModel configModel;

        /// <summary>
        /// One control per port, in the order register created them; Reload matches ports to them
        /// by that order, and Save hands the list to configModel.
        /// </summary>
        internal List<PortConfigControl> portControls = new List<PortConfigControl>();

        

        /// <summary>
        /// Without pdevs, or with the topology panel disabled, no port controls are made and the
        /// port label and panel are hidden.
        /// </summary>
        internal void register(PNIOMasterConnectorEditor editor)
        {
            _editor = editor;

            PNIOConfig pn = _editor.GetPNConfig();

            configModel = new RedundancyConfigModel();

            updateHandler = new UpdateHandler(editor, configModel);
            configModel.PropertyChanged += (a, b) =>
            {
                DisplayModelValues();
                ValidateInput();
            };



            if (pn != null)
            {
                // pdevs
                if (pn.pdevs != null && pn.pdevs.Count > 0 && ProfinetCustomization.IsTopologyConfigPanelVisible)
                {
                    foreach (PDevConfig pdev in pn.pdevs)
                    {
                        foreach (var port in pdev.ports)
                        {
                            PortViewModel pmodel = new PortViewModel();
                            pmodel.Init(pn, pn, pdev, port, null, true);
                            PortConfigControl ctrlPort = new PortConfigControl();
                            ctrlPort.Register(pmodel, _editor);
                            portControls.Add(ctrlPort);

                            ctrlPort.portModel.PropertyChanged += new PropertyChangedEventHandler(PortModel_PropertyChanged);
                            _PortFlowLayoutPanel.Controls.Add(ctrlPort);
                        }
                    }
                }
                else
                {
                    _PortDataLabel.Visible = false;
                    _PortFlowLayoutPanel.Visible = false;
                }
            }

            
            

            InitEvents();

            APEnvironment.ConfigController.PNConfigReloaded += new EventHandler<EventArgs>(ProjectChanged);
        }

        private void ProjectChanged(object sender, EventArgs e)
        {
            // If the editor's object no longer exists in the project, the reload is skipped so
            // nothing is read for it.
            if (_editor != null && !APEnvironment.ObjectMgr.ExistsObject(_editor.projectHandle, _editor.objectGuid))
            {
                return;
            }

            Reload();
        }

        void PortModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A port change is passed on as a model change only while events are on, so the port
            // re-initialisation done by Reload does not trigger the display and validation
            // handler.
            if (configModel.EnableEvents)
            {
                configModel.FireChange();
            }
        }

        /// <summary>
        /// True while DisplayModelValues writes into the controls, so the TextChanged handler does
        /// not write the shown text back into the model.
        /// </summary>
        bool updateGui = false;

        private void DisplayModelValues()
        {
            updateGui = true;

            _tbStationName.Text = visibleStationName;

            foreach (PortConfigControl ctrlPort in portControls)
            {
                ctrlPort.DisplayData();
            }

            updateGui = false;
        }

        /// <summary>
        /// Validates the redundancy station name first, then the IRT or topology rules chosen by
        /// IsIRT, and keeps only results for this editor's object.
        /// </summary>
        private void ValidateInput()
        {
            PNIOConfig pnioConfig = _editor.GetPNConfig();

            if (pnioConfig != null)
            {
                List<ValidationResult> allResults = new List<ValidationResult>();

                ControllerSRValidator vSN = new ControllerSRValidator(_editor.objectGuid, pnioConfig);
                vSN.Validate(configModel.StationName, allResults);

                if (pnioConfig.IsIRT)
                {
                    IRTConfigValidator vR = new IRTConfigValidator();
                    vR.Validate(pnioConfig, allResults);
                }
                else
                {
                    TopologyValidator vT = new TopologyValidator();
                    vT.Validate(pnioConfig, allResults);
                }

                List<ValidationResult> results = allResults.FindAll(v => v.objectGuid == _editor.objectGuid);
                ApplyValidation(results);
            }
        }

        /// <summary>
        /// Each result's message goes onto its control; when two results point at the same control,
        /// the later one wins.
        /// </summary>
        internal void ApplyValidation(List<ValidationResult> results)
        {
            List<Control> found = new List<Control>();
            foreach (ValidationResult result in results)
            {
                Control c = GetControl(result.position);
                if (c != null)
                {
                    found.Add(c);
                    // SetError is skipped when the control already shows the same message.
                    if (this.errorProvider.GetError(c) != result.message)
                    {
                        this.errorProvider.SetError(c, result.message);
                    }
                }
            }

            // Clears the station name error when no result points at that box.
            foreach (Control c in new Control[] { _tbStationName })
            {
                if (!found.Contains(c))
                {
                    this.errorProvider.SetError(c, String.Empty);
                }
            }

            foreach (PortConfigControl ctrlPort in portControls)
            {
                // Every port control gets the full result list and picks out its own.
                ctrlPort.ApplyValidation(results);
            }

        }

        /// <summary>
        /// The position is first matched to this page's own control; otherwise each port control is
        /// asked in order, and the first that accepts ends the search.
        /// </summary>
        internal bool TrySelect(long lPosition, int nLength)
        {
            ValidationPos position = (ValidationPos)lPosition;
            Control c = GetControl(position);
            if (c != null)
            {
                c.Focus();
                return true;
            }

            foreach (PortConfigControl ctrlPort in portControls)
            {
                if (ctrlPort.TrySelect(lPosition, nLength))
                {
                    return true;
                }
            }

            return false;
        }

        internal Control GetControl(ValidationPos position)
        {
            // Only the StationNameR position maps to a control here; port positions are left to
            // the port controls.
            if (position == ValidationPos.StationNameR)
            {
                return _tbStationName;
            }

            return null;
        }

        private void InitEvents()
        {

            // Edits outside DisplayModelValues keep the visible text and store its encoded form in
            // the model, whose setter raises PropertyChanged and so redisplays and revalidates.
            _tbStationName.TextChanged += delegate(object a, EventArgs b)
            {
                if (!updateGui)
                {
                    visibleStationName = _tbStationName.Text;
                    configModel.StationName = FormatUtil.EncodeStationname(visibleStationName);
                }
            };
        }


        internal void unregister(PNIOMasterConnectorEditor editor)
        {
            updateHandler.Dispose();
            // A new delegate for the same method and target removes the one added in register.
            APEnvironment.ConfigController.PNConfigReloaded -= new EventHandler<EventArgs>(ProjectChanged);
        }

        public void Reload()
        {
            // Events stay off while port models are re-initialised and the handler reloads. The
            // station name is decoded only after that, and the page is then shown and validated
            // once.
            configModel.EnableEvents = false;

            IConnector hostConnector = updateHandler.GetConnector(false);

            PNIOConfig pn = _editor.GetPNConfig();
            if (pn != null)
            {
                // The index runs on across all pdevs in pdevsR, so ports are matched to controls by
                // their position in the flat list that register builds. Ports beyond the control
                // count are skipped.
                int index = 0;
                foreach (PDevConfig pdev in pn.pdevsR)
                {
                    foreach (PortData port in pdev.ports)
                    {
                        if (index < portControls.Count)
                        {
                            PortConfigControl ctrlPort = portControls[index];
                            ctrlPort.portModel.Init(pn, pn, pdev, port, null, true);
                            ctrlPort.Reload(hostConnector);
                        }

                        index++;
                    }
                }
            }

            updateHandler.Reload();

            configModel.EnableEvents = true;

            visibleStationName = FormatUtil.DecodeStationname(configModel.StationName);

            DisplayModelValues();

            ValidateInput();
        }

        public void Save(bool bCommit)
        {
            // The current port controls are handed to the model first, because its SaveData writes
            // each of them along with the station name.
            configModel.portControls = portControls;
            updateHandler.Save(bCommit);
        }




        /// <summary>
        /// View model for the redundancy station name; it reloads only for the StationNameR
        /// parameter and, on save, also writes every port control that Save handed over.
        /// </summary>
        class RedundancyConfigModel : AbstractViewModel
        {
            string stationName;
            public string StationName
            {
                get { return stationName; }
                set
                {
                    stationName = value;
                    NotifyPropertyChanged("StationName");
                }
            }

            public override bool CheckReload(object sender, ParameterChangedEventArgs e)
            {
                long id = e.Parameter.Id;

                return id == ProfinetMasterConstants.StationNameR;
            }

            public override void LoadData(IConnector con)
            {
                // The name is read through an adapter over the host parameter set, and the
                // StationName setter raises a change notification.
                ParameterSetAdapter a = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

                StationName = (string)a.ReadString(ProfinetMasterConstants.StationNameR);
            }

            public override void SaveData(IConnector con)
            {
                ParameterSetAdapter a = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

                a.Write(ProfinetMasterConstants.StationNameR, StationName);

                // Each port control saves into the same connector after the station name.
                foreach (PortConfigControl ctrlPort in portControls)
                {
                    ctrlPort.SaveData(con);
                }
            }

            internal List<PortConfigControl> portControls = new List<PortConfigControl>();

            /// <summary>
            /// Raises a "Change" notification so a port edit reaches the same PropertyChanged
            /// handler as a station name edit.
            /// </summary>
            public void FireChange()
            {
                NotifyPropertyChanged("Change");
            }


        }
    }
}
