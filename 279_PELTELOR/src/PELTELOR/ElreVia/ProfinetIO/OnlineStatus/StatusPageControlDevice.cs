/*
 * A status-page panel that shows PROFINET diagnosis for a device's submodules as a tree. The
 * constructor sets up the single-column view, creates a controller for the Device variant,
 * registers the device and connector with it, and derives the display flags. DisplayDiag,
 * ShowError and ClearDiag are the internal entry points that redraw the view. DisplayDiag rebuilds
 * the tree from the controller's submodule nodes, matches status and diagnosis entries to them by
 * slot and subslot, and turns those entries into message rows through a lazily created
 * DiagMessageFactory. Every rebuild is wrapped in BeginUpdate/EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;

#region ElreVia specific namespaces
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.GSDML.BinaryData;
#endregion

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    public partial class StatusPageControlDevice : System.Windows.Forms.UserControl, IStatusPageAdditionalControl2

    {
        /// <summary>
        /// Created in the parameterized constructor for the Device variant; the
        /// ConnectorEditorFrame setter, Unregister and the acknowledge button all call it.
        /// </summary>
        IStatusPageController controller;
        IDeviceObject deviceObject;
        IConnector connector;

        IConnectorEditorFrame _ConnectorEditorFrame;
        public int ConnectorId { get; set; }
        public bool ShowOnlyDiagConnector { get; set; } = true;
        
        /// <summary>
        /// Setting the frame re-registers the controller's watchpoints. DiagFactory later reads the
        /// editor from this frame, so the frame must be set before the first diagnosis is
        /// displayed.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get => _ConnectorEditorFrame;
            set
            {
                _ConnectorEditorFrame = value;
                controller.RegisterWatchpoints();
            }
        }

        public System.Windows.Forms.UserControl GetControl()
        {
            return this;
        }

        DeviceStatusData emptyDiag = new DeviceStatusData();

        DefaultTreeTableModel diagModel = new DefaultTreeTableModel();

        DiagMessageFactory _DiagFactory;
        /// <summary>
        /// Built on first use from the device's GSDML, which is fetched through the editor behind
        /// ConnectorEditorFrame; that frame must be an IEditorView. The same factory is reused
        /// afterwards.
        /// </summary>
        internal DiagMessageFactory DiagFactory
        {
            get
            {
                if (_DiagFactory == null)
                {
                    GSDML.ISO15745Profile gsdml = GsdmlBuffer.GetGsdml(((IEditorView)ConnectorEditorFrame).Editor, deviceObject);
                    _DiagFactory = new DiagMessageFactory(gsdml);
                }
                return _DiagFactory;
            }
        }
        /// <summary>
        /// Set in the constructor from the connector's parameters and the controller's module type.
        /// </summary>
        public bool ShowOnlyAdditionalControl { get; set; }
        public bool HideDiagParameter { get; set; }
        public bool HideDiagAckParameter { get; set; }

        public StatusPageControlDevice()
        {
            InitializeComponent();
        }

        internal StatusPageControlDevice(IDeviceObject deviceObject, IConnector connector, StatusPageControlFactory.StatusDialogVariant type)
            : this()
        {
            this.deviceObject = deviceObject;
            this.connector = connector;

            // Uses one column for the module text, with plus/minus signs and root lines turned
            // off; DisplayDiag expands all nodes after each rebuild.
            diagModel.AddColumn(DiagRes.ColumnModule, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            diagView.Model = diagModel;
            diagView.ShowPlusMinus = false;
            diagView.ShowRootLines = false;

            AdjustColumnWidths(diagView as PELTELOR.ElreVia.Controls.Controls.TreeTableView);

            if (type == StatusPageControlFactory.StatusDialogVariant.Device)
            {
                controller = new StatusPageControllerDevice(this);
            }

            controller.Register(deviceObject, connector);
            // bDiag becomes true if any host parameter of the connector is an IParameter2 with
            // DiagType.Component. Without such a parameter, only the additional control is shown
            // and both diagnosis parameter groups are hidden.
            bool bDiag = false;
            foreach (var element in connector.HostParameterSet)
            {
                if (element is IParameter2)
                {
                    if (((IParameter2)element).DiagType == DiagType.Component)
                        bDiag = true;
                }
            }
            ShowOnlyAdditionalControl = !bDiag;
            ShowOnlyDiagConnector = true;
            HideDiagParameter = !bDiag;
            HideDiagAckParameter = !bDiag;

            // For module type 0x53 on a non-CIFX controller, or 0x50 on a CIFX controller, the
            // full page is shown, ShowOnlyDiagConnector is cleared and diagnosis parameters are
            // unhidden regardless of bDiag; HideDiagAckParameter keeps its bDiag-based value.
            if ((!controller.IsCIFX && controller.ModuleType == 0x53) || (controller.IsCIFX && controller.ModuleType == 0x50))
            {
                ShowOnlyAdditionalControl = false;
                ShowOnlyDiagConnector = false;
                HideDiagParameter = false;
            }
        }

        internal void Unregister()
        {
             controller.Unregister();
        }

        void ackButton_Click(object sender, EventArgs e)
        {
            controller.ClearAlarms();
        }

        internal void ClearAlarms()
        {
        }

        /// <summary>
        /// Called after each rebuild so the column widths follow the new content.
        /// </summary>
        public void AdjustColumnWidths(PELTELOR.ElreVia.Controls.Controls.TreeTableView view)
        {
            for (int i = 0; i < view.Columns.Count; i++)
            {
                view.AdjustColumnWidth(i, true);
            }
        }
        /// <summary>
        /// EndUpdate in finally keeps the view from staying frozen if clearing throws.
        /// </summary>
        internal void ClearDiag()
        {
            diagView.BeginUpdate();
            try
            {
                diagModel.ClearRootNodes();
            }
            finally
            {
                diagView.EndUpdate();
            }
        }
        /// <summary>
        /// Off greys the background and clears the tree; Aborted clears the tree and shows a single
        /// error row; every other state builds the full submodule tree on a white background.
        /// </summary>
        internal void DisplayDiag(DiagController.DeviceStates deviceState, DeviceStatusData data)
        {
            Color color = deviceState == DiagController.DeviceStates.Off ? SystemColors.Control : Color.White;
            diagView.BackColor = color;

            switch (deviceState)
            {
                case DiagController.DeviceStates.Off:
                    ClearDiag();
                    return;
                case DiagController.DeviceStates.Aborted:
                    ClearDiag();
                    ShowError(DiagRes.ErrorDeviceNotRunning);
                    return;
            }

            DiagMessageFactory factory = DiagFactory;
            diagView.BeginUpdate();
            try
            {
                diagModel.ClearRootNodes();
                List<SubmoduleNode> submoduleNodes = controller.CreateSubmoduleNodes();

                // With no data, the submodule nodes are shown as returned, without states, status
                // rows or messages.
                if (data != null)
                {
                    foreach (SubmoduleNode submoduleNode in submoduleNodes)
                    {
                        // Entries are matched to a node by slot and by the node's subslot number,
                        // so a node at slot 2, subslot 1 takes only entries whose source is 2/1. A
                        // submodule missing from data keeps the node's current state.
                        DeviceStatusSubmodule foundSubmodule = data.submodules.Find(x => x.slot == submoduleNode.Slot && x.subslot == submoduleNode.Submodule.subslotNumber);
                        if (foundSubmodule != null)
                        {
                            submoduleNode.ChangeState(foundSubmodule.state);
                        }

                        List<DiagEntry> foundDiagEntries = data.entries.FindAll(x => x.source.Slot == submoduleNode.Slot && x.source.Subslot == submoduleNode.Submodule.subslotNumber);

                        // The status row records whether any diagnosis entry was found for this
                        // submodule.
                        if (submoduleNode.CheckNeedStatus())
                        {
                            SubmoduleStatusNode statusNode = new SubmoduleStatusNode(submoduleNode.submoduleState, foundDiagEntries.Count > 0);
                            submoduleNode.AddChild(statusNode);
                        }

                        List<DiagMessage> messages = new List<DiagMessage>();
                        foreach (DiagEntry entry in foundDiagEntries)
                        {
                            // Standard channel diagnosis is translated through the GSDML-based
                            // factory with channel properties forced to 0, and the device's
                            // reported severity replaces whatever the factory set.
                            // Manufacturer-specific (USI) entries get the factory's text and are
                            // always shown as Fault.
                            if (entry.diag != null)
                            {
                                ExtChannelDiagnosisData diagnosisData = new ExtChannelDiagnosisData();
                                diagnosisData.channelNumber = entry.source.ChannelNumber;
                                diagnosisData.channelProperties = 0;
                                diagnosisData.channelErrorType = entry.diag.ChannelErrorType;
                                diagnosisData.extChannelErrorType = entry.diag.ExtChannelErrorType;
                                diagnosisData.extChannelAddValue = entry.diag.ExtChannelAddValue;

                                DiagMessage message = factory.GetDiagMessage(entry.source.API, diagnosisData);
                                message.severity = (DiagnosisSeverity)entry.diag.Severity;
                                messages.Add(message);
                            }
                            else if (entry.diagUSI != null)
                            {
                                string diagMessage = factory.GetManufacturerSpecificDiag(entry.source.API, entry.diagUSI.USI, entry.diagUSI.ManufacturerData);
                                DiagMessage message = new DiagMessage();
                                message.message = diagMessage;
                                message.severity = DiagnosisSeverity.Fault;
                                messages.Add(message);
                            }
                        }

                        // Each message adds its text row plus any help row; when it has extended
                        // diagnosis, it also adds the extended text and help rows. All of these
                        // rows sit as siblings directly under the submodule node.
                        foreach (DiagMessage message in messages)
                        {
                            AddMessage(submoduleNode, message);
                            if (message.hasExtDiag)
                            {
                                AddExtMessage(submoduleNode, message);
                            }
                        }

                        diagModel.AddRootNode(submoduleNode);
                    }
                }
                else
                {
                    foreach (SubmoduleNode submoduleNode in submoduleNodes)
                    {
                        diagModel.AddRootNode(submoduleNode);
                    }
                }

                diagView.ExpandAll();
                AdjustColumnWidths(diagView);
            }
            finally
            {
                diagView.EndUpdate();
            }
        }
        /// <summary>
        /// Builds the error-text row. For channel diagnosis, a prefix built from
        /// Strings.DiagChannelNr goes before the message, except for channel number 0x8000, which
        /// gets no prefix. For example, channel 4 with message M gives the formatted prefix, a
        /// space, then M. The help row is added to the same parent, not under the error row.
        /// </summary>
        private ChannelDiagNode AddMessage(DiagNodeBase parentDiagNode, DiagMessage diagMessage)
        {
            ChannelDiagNode diagNode = new ChannelDiagNode();
            diagNode.Severity = diagMessage.severity;
            diagNode.MessageType = ChannelDiagNode.Type.ErrorText;
            string text = string.Empty;
            if (diagMessage.channelDiag != null)
            {
                ChannelDiagnosisData channelDiag = diagMessage.channelDiag;
                if (channelDiag.channelNumber != 0x8000)
                {
                    text = string.Format(Strings.DiagChannelNr, channelDiag.channelNumber) + " ";
                }
            }
            if (diagMessage.message != null)
            {
                text += diagMessage.message;
            }

            diagNode.MessageText = text;
            parentDiagNode.AddChild(diagNode);

            if (diagMessage.help != null)
            {
                ChannelDiagNode helpDiagNode = new ChannelDiagNode();
                helpDiagNode.MessageType = ChannelDiagNode.Type.ErrorHelp;
                helpDiagNode.MessageText = diagMessage.help;
                parentDiagNode.AddChild(helpDiagNode);
            }
            return diagNode;
        }
        /// <summary>
        /// Extended text is added as an ErrorHelp row rather than an ErrorText row and carries no
        /// severity; extended help follows it as another sibling.
        /// </summary>
        private ChannelDiagNode AddExtMessage(DiagNodeBase parentDiagNode, DiagMessage diagMessage)
        {
            ChannelDiagNode diagNode = new ChannelDiagNode();
            diagNode.MessageType = ChannelDiagNode.Type.ErrorHelp;
            diagNode.MessageText = diagMessage.extMessage;
            parentDiagNode.AddChild(diagNode);

            if (diagMessage.extHelp != null)
            {
                ChannelDiagNode helpDiagNode = new ChannelDiagNode();
                helpDiagNode.MessageType = ChannelDiagNode.Type.ErrorHelp;
                helpDiagNode.MessageText = diagMessage.extHelp;
                parentDiagNode.AddChild(helpDiagNode);
            }
            return diagNode;
        }

        /// <summary>
        /// Replaces the whole tree with one error row; DisplayDiag uses this for the Aborted state.
        /// </summary>
        internal void ShowError(string errorMessage)
        {
            diagView.BeginUpdate();
            try
            {
                diagModel.ClearRootNodes();
                diagModel.AddRootNode(new ErrorMessageNode(errorMessage));
                diagView.ExpandAll();
                AdjustColumnWidths(diagView);
            }
            finally
            {
                diagView.EndUpdate();
            }
        }
    }
}
