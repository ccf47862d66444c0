/*
 * Shows and edits the parameters of one port submodule as a device editor page. register binds the
 * page to its connector editor. It loads the GSDML profile, finds the matching port in the PNIO
 * configuration by the editor's object guid, and initialises a PortSubmoduleViewModel that the
 * embedded PortConfigControl displays. An UpdateHandler moves values between that model and the
 * connector. Each model change redisplays and revalidates the page, and each configuration reload
 * from the controller re-runs Reload. register must come before Reload, Save, validation or
 * showing the page, and unregister releases the handler and the reload subscription.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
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
    /// Control for specifying/editing PortParameters on a specific port
    /// </summary>
    public partial class PortSubmoduleControl : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        /// <summary>
        /// Online state is only stored; HasOnlineMode reports false.
        /// </summary>
        bool _IsOnline;
        bool _IsHidden;

        public PortSubmoduleControl()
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
            get { return Strings.PNIOPortSubmodulePage_Name; }
        }

        public string PageIdentifier
        {
            get
            {
                return "PNIOPortSubmodule";
            }
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // A fresh empty list is returned on each call, so no control is excluded in online
                // mode.
                Control[] excludes = new Control[] { 
                    
                };

                return new List<Control>(excludes);
            }
        }

        public bool IsOnline
        {
            get { return _IsOnline; }
            set { _IsOnline = value; }
        }

        public bool IsHidden
        {
            get { return _IsHidden; }
            set
            {
                // Showing the page revalidates it, which reads the editor and so needs register to
                // have run first.
                _IsHidden = value;
                if (!value)
                {
                    ValidateInput();
                }
            }
        }
        #endregion

        PNIOMasterConfigConnectorEditorBase _editor;
        PortSubmoduleViewModel portModel = new PortSubmoduleViewModel();



        /// <summary>
        /// Events stay off while the model is built and loaded, and the change handler is attached
        /// only at the end. The GSDML profile is kept in _gsd so Reload can reuse it.
        /// </summary>
        internal void register(PNIOSubmoduleConnectorEditor editor)
        {
            _editor = editor;

            portModel = new PortSubmoduleViewModel();
            portModel.EnableEvents = false;
            PNIOConfig pn = _editor.GetPNConfig();
            if (pn != null)
            {
                _gsd = GsdmlBuffer.GetGsdml(editor, editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                InitPortModel(pn, _gsd);
                portControl.Register(portModel, _editor);
            }

            // The UpdateHandler is created even without a PNIO configuration, so Reload and Save
            // always have a handler to call after register.
            updateHandler = new UpdateHandler(editor, portModel);
            updateHandler.Reload();

            DisplayModelValues();
            portModel.EnableEvents = true;
            portModel.PropertyChanged += (a, b) =>
            {
                DisplayModelValues();
                ValidateInput();
            };

            APEnvironment.ConfigController.PNConfigReloaded += new EventHandler<EventArgs>(ProjectChanged);

        }

        private void InitPortModel(PNIOConfig pnConfig, ISO15745Profile gsd)
        {
            // Searches every slave's pdev ports for the one whose port submodule guid equals this
            // editor's object guid and initialises the model from the first match; without a match
            // portModel is left as it was.
            foreach (var slave in pnConfig.slaveDevices)
            {
                foreach (SubmoduleConfig submodule in slave.submoduleDevices)
                {
                    foreach (PDevConfig pdev in slave.pdevs)
                    {
                        foreach (PortData port in pdev.ports)
                        {
                            if (port.portSubmodule != null && port.portSubmodule.guid == _editor.objectGuid)
                            {
                                PortSubmoduleItemT item = null;
                                if (gsd != null)
                                {
                                    IModuleIdentification id = port.portSubmodule.deviceID as IModuleIdentification;
                                    if (id != null)
                                    {
                                        String moduleId = id.ModuleId;

                                        // A fixed prefix is removed from the module id before the
                                        // GSDML lookup. item stays null when there is no profile,
                                        // when the device id has no module identification, or when
                                        // the found item is not a port submodule.
                                        if (moduleId.StartsWith("DPL677C478D-F8A4-4285-964D-86D1CFA50C78  "))
                                        {
                                            moduleId = moduleId.Substring("DPL677C478D-F8A4-4285-964D-86D1CFA50C78  ".Length);
                                        }

                                        item = gsd.GetSubmoduleItem(moduleId) as PortSubmoduleItemT;
                                    }
                                }

                                portModel.Init(pnConfig, slave, pdev, port, item, false);
                                return;
                            }
                        }
                    }
                }
            }
        }


        private void ProjectChanged(object sender, EventArgs e)
        {
            Reload();
        }

        private void DisplayModelValues()
        {
            // Events are off while the control writes the model values into its fields, so those
            // writes are not passed to the PropertyChanged handler set in register, which would
            // call this method again.
            portModel.EnableEvents = false;
            portControl.DisplayData();
            portModel.EnableEvents = true;
        }

        /// <summary>
        /// Runs either the IRT validator or the topology validator over the whole configuration,
        /// chosen by IsIRT, and then keeps only the results for this editor's object.
        /// </summary>
        internal void ValidateInput()
        {
            PNIOConfig pnioConfig = _editor.GetPNConfig();

            if (pnioConfig != null)
            {
                List<ValidationResult> allResults = new List<ValidationResult>();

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

        internal void ApplyValidation(List<ValidationResult> results)
        {
            portControl.ApplyValidation(results);
        }

        internal bool TrySelect(long lPosition, int nLength)
        {
            ValidationPos position = (ValidationPos)lPosition;
            // Selection is handed entirely to the port control.
            if (portControl.TrySelect(lPosition, nLength))
            {
                return true;
            }

            return false;
        }

        internal Control GetControl(ValidationPos position)
        {
            return null;
        }

        internal void unregister(PNIOSubmoduleConnectorEditor editor)
        {
            // Call this with the editor passed to register; it disposes the handler and stops
            // listening for configuration reloads.
            updateHandler.Dispose();
            APEnvironment.ConfigController.PNConfigReloaded -= ProjectChanged;
        }

        /// <summary>
        /// Repeats the setup of register for a live page. With events off it reloads the handler,
        /// re-finds the port in the fresh configuration and re-registers and reloads the control
        /// from the host connector; then it turns events on and validates.
        /// </summary>
        public void Reload()
        {
            portModel.EnableEvents = false;

            updateHandler.Reload();
            IConnector hostConnector = updateHandler.GetConnector(false);
            PNIOConfig pnio = _editor.GetPNConfig();

            if (pnio != null)
            {
                InitPortModel(pnio, _gsd);
                portControl.Register(portModel, _editor);
            }

            portControl.Reload(hostConnector);

            portModel.EnableEvents = true;
            ValidateInput();
        }

        UpdateHandler updateHandler;

        ISO15745Profile _gsd;

        public void Save(bool bCommit)
        {
            // Writing is left to the UpdateHandler, which register bound to portModel.
            updateHandler.Save(bCommit);
        }

    }

    /// <summary>
    /// Adapts PortViewModel to IParameterDataModel so UpdateHandler can load and save it. Every
    /// parameter change triggers a reload, loading forwards to Reload, and saving forwards to the
    /// base SaveData.
    /// </summary>
    class PortSubmoduleViewModel : PortViewModel, IParameterDataModel
    {
        public bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            return true;
        }

        public void LoadData(IConnector con)
        {
            Reload(con);
        }

        void IParameterDataModel.SaveData(IConnector con)
        {
            SaveData(con);
        }
    }
}
