/*
 * Builds the status page as a WinForms control: a state label, a tree of the module and submodules
 * with their diagnosis messages, an alarm table and an acknowledge button. A DiagController
 * created in the constructor pushes the device state, diagnosis, alarms and errors into the page
 * through its internal methods. The page keeps the last diagnosis list and rebuilds the whole
 * module tree from it on each change. Watching starts only once the connector editor frame is set.
 * Diagnosis records become rows through a DiagMessageFactory built lazily from the device's GSDML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// The status page of a controller, device, module or submodule connector (every variant but the device page):
    /// the device state, the module and submodule states with their diagnosis, and the alarms the device sent, with
    /// a button that acknowledges them. The DiagController reads the device and drives the page.
    /// </summary>
    internal class StatusPageControl : UserControl, IStatusPageAdditionalControl
    {
        private readonly DiagController controller;
        private readonly IDeviceObject deviceObject;
        private readonly Label stateLabel = new Label();
        private readonly TreeTableView diagView = new TreeTableView();
        private readonly TreeTableView alarmView = new TreeTableView();
        private readonly Button ackButton = new Button();
        private readonly DefaultTreeTableModel diagModel = new DefaultTreeTableModel();
        private readonly DefaultTreeTableModel alarmModel = new DefaultTreeTableModel();
        /// <summary>
        /// Null until the host sets ConnectorEditorFrame, which DiagFactory needs.
        /// </summary>
        private IConnectorEditorFrame connectorEditorFrame;
        private DiagMessageFactory diagFactory;
        /// <summary>
        /// The last diagnosis list shown; null means none. Each rebuild of the module tree attaches
        /// messages from it again.
        /// </summary>
        private List<DiagnosisData> diagnosis;

        internal StatusPageControl(IDeviceObject deviceObject, IConnector connector, StatusPageControlFactory.StatusDialogVariant variant)
        {
            this.deviceObject = deviceObject;

            stateLabel.Dock = DockStyle.Top;
            ackButton.Dock = DockStyle.Bottom;
            ackButton.Text = "Acknowledge";
            // The handler reads controller only when clicked, so assigning it later in the
            // constructor works.
            ackButton.Click += delegate { controller.ClearAlarms(); };
            diagView.Dock = DockStyle.Top;
            diagView.Height = 200;
            alarmView.Dock = DockStyle.Fill;
            // Unlike the alarm columns, the module column uses IconLabelTreeTableViewRenderer; its
            // rows return IconLabelTreeTableViewCellData for column 0.
            diagModel.AddColumn(DiagRes.ColumnModule, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            diagView.Model = diagModel;
            // Seven alarm columns in this order; the indexes 0-6 in AlarmRowNode.GetValue refer to
            // it.
            foreach (string column in new[] { Strings.DiagColumn_Time, Strings.DiagColumn_AlarmType, Strings.DiagColumn_Subslot, Strings.DiagColumn_Channel,
                Strings.DiagColumn_Severity, Strings.DiagColumn_Sequence, Strings.DiagColumn_Message })
            {
                alarmModel.AddColumn(column, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            alarmView.Model = alarmModel;
            // The Fill-docked alarm view is added before the top and bottom controls so that it
            // takes the space they leave.
            Controls.Add(alarmView);
            Controls.Add(diagView);
            Controls.Add(stateLabel);
            Controls.Add(ackButton);

            controller = new DiagController(this);
            controller.Register(deviceObject, connector);
        }

        public int ConnectorId { get; set; }

        /// <summary>Setting the frame starts watching the device (the controller needs the frame's connectors).</summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return connectorEditorFrame; }
            set
            {
                connectorEditorFrame = value;
                // Each assignment registers the watchpoints again.
                controller.RegisterWatchpoints();
            }
        }

        public UserControl GetControl()
        {
            return this;
        }

        internal void Unregister()
        {
            controller.Unregister();
        }

        /// <summary>Built from the device's GSDML on first use.</summary>
        private DiagMessageFactory DiagFactory
        {
            get
            {
                // Precondition: ConnectorEditorFrame is set and is an IEditorView, whose Editor is
                // passed to GsdmlBuffer along with the device.
                if (diagFactory == null)
                    diagFactory = new DiagMessageFactory(GsdmlBuffer.GetGsdml(((IEditorView)ConnectorEditorFrame).Editor, deviceObject));
                return diagFactory;
            }
        }

        internal void ChangeDeviceState(DiagController.DeviceStates deviceState, bool moduleStatesUpdated)
        {
            stateLabel.Text = deviceState.ToString();
            // Off greys the module tree and drops the diagnosis; otherwise the tree is rebuilt
            // only when the controller reports new module states.
            diagView.BackColor = deviceState == DiagController.DeviceStates.Off ? SystemColors.Control : SystemColors.Window;
            if (deviceState == DiagController.DeviceStates.Off)
                ClearDiag(true);
            else if (moduleStatesUpdated)
                RefreshModuleStates();
        }

        /// <summary>Clears the diagnosis; with resetModules the module and submodule rows are drawn again without it.</summary>
        internal void ClearDiag(bool resetModules)
        {
            diagnosis = null;
            // Without resetModules the tree is emptied entirely, module rows included.
            if (resetModules)
                RefreshModuleStates();
            else
                Fill(diagModel, diagView, new List<ITreeTableNode>());
        }

        internal void DisplayDiag(List<DiagnosisData> diagList)
        {
            diagnosis = diagList;
            RefreshModuleStates();
        }

        /// <summary>The module state, then each submodule with the messages of the diagnosis read for its slot and subslot.</summary>
        internal void RefreshModuleStates()
        {
            var nodes = new List<ITreeTableNode>();
            // A ModuleState of ushort.MaxValue adds no module row.
            if (controller.ModuleState != ushort.MaxValue)
                nodes.Add(new ModuleStatusNode(controller.ModuleState));
            // Submodule nodes are created anew on each refresh, so messages added to earlier nodes
            // are not carried over.
            foreach (SubmoduleNode submoduleNode in controller.CreateSubmoduleNodes())
            {
                if (diagnosis != null)
                {
                    foreach (DiagnosisData data in diagnosis)
                    {
                        // Records match on slot and subslot only; the api is not compared here,
                        // and null records are skipped.
                        if (data == null || data.slot != submoduleNode.Slot || data.sublsot != submoduleNode.Submodule.subslotNumber)
                            continue;
                        foreach (DiagMessage message in CreateMessages(data))
                            AddMessage(submoduleNode, message);
                    }
                }
                nodes.Add(submoduleNode);
            }
            Fill(diagModel, diagView, nodes);
        }

        private IEnumerable<DiagMessage> CreateMessages(DiagnosisData data)
        {
            // Identifiers up to 0x7FFF are treated as manufacturer data and give one Fault
            // message; higher ones are read as channel diagnosis items.
            if (data.usi <= 0x7FFF)
            {
                DiagMessage message = new DiagMessage();
                message.message = DiagFactory.GetManufacturerSpecificDiag(data.api, data.usi, data.manfacturerDiag);
                message.severity = DiagnosisSeverity.Fault;
                yield return message;
                yield break;
            }
            foreach (ChannelDiagnosisData channelDiag in data.channelDiagItems)
            {
                // Extended records pass as they are; a plain one is copied into an extended record
                // whose extended error type stays 0, which GetDiagMessage treats as no extended
                // diagnosis.
                ExtChannelDiagnosisData ext = channelDiag as ExtChannelDiagnosisData ?? new ExtChannelDiagnosisData
                {
                    channelNumber = channelDiag.channelNumber,
                    channelProperties = channelDiag.channelProperties,
                    channelErrorType = channelDiag.channelErrorType
                };
                DiagMessage message = DiagFactory.GetDiagMessage(data.api, ext);
                // Severity is taken again from the original record, because a copy made above
                // carries no qualifier.
                message.severity = DiagMessageFactory.GetSeverity(channelDiag);
                yield return message;
            }
        }

        private static void AddMessage(DiagNodeBase parent, DiagMessage message)
        {
            string text = message.message ?? string.Empty;
            // Example: channel 3 gets the DiagChannelNr text for 3 before the message, while
            // channel 0x8000 keeps the bare message.
            if (message.channelDiag != null && message.channelDiag.channelNumber != 0x8000)
                text = string.Format(Strings.DiagChannelNr, message.channelDiag.channelNumber) + " " + text;
            // The extended text is joined with " - ", as in "Line break - Extended error type
            // 0x0002, value 0x00000010".
            if (message.hasExtDiag && !string.IsNullOrEmpty(message.extMessage))
                text += " - " + message.extMessage;
            parent.AddChild(new ChannelDiagNode { MessageType = ChannelDiagNode.Type.ErrorText, MessageText = text, Severity = message.severity });
            if (message.help != null)
                parent.AddChild(new ChannelDiagNode { MessageType = ChannelDiagNode.Type.ErrorHelp, MessageText = message.help });
        }

        internal void DisplayAlarms(List<AlarmNotification> alarms)
        {
            // Each call replaces all alarm rows with the given list.
            var nodes = new List<ITreeTableNode>();
            foreach (AlarmNotification alarm in alarms)
                nodes.Add(new AlarmRowNode(alarm));
            Fill(alarmModel, alarmView, nodes);
        }

        internal void ClearAlarms()
        {
            Fill(alarmModel, alarmView, new List<ITreeTableNode>());
        }

        /// <summary>Replaces the module tree with a single error row.</summary>
        internal void ShowError(string message)
        {
            // The error row replaces everything, module rows included, until the next refresh.
            Fill(diagModel, diagView, new List<ITreeTableNode> { new ErrorMessageNode(message) });
        }

        private static void Fill(DefaultTreeTableModel model, TreeTableView view, List<ITreeTableNode> nodes)
        {
            // Repainting is held back while rows are swapped; EndUpdate in finally keeps the view
            // from staying suspended if adding a node throws.
            view.BeginUpdate();
            try
            {
                model.ClearRootNodes();
                foreach (ITreeTableNode node in nodes)
                    model.AddRootNode(node);
                view.ExpandAll();
                // Widths are set after ExpandAll, so the sizing runs with all rows expanded.
                for (int i = 0; i < view.Columns.Count; i++)
                    view.AdjustColumnWidth(i, true);
            }
            finally
            {
                view.EndUpdate();
            }
        }

        /// <summary>An alarm of the device: time, type, subslot, the sequence number of its specifier, its user structure.</summary>
        private sealed class AlarmRowNode : DiagNodeBase
        {
            private readonly AlarmNotification alarm;

            internal AlarmRowNode(AlarmNotification alarm)
            {
                this.alarm = alarm;
            }

            public override object GetValue(int nColumnIndex)
            {
                switch (nColumnIndex)
                {
                    case 0:
                        // The time uses the local culture; the numbers below use invariant hex or
                        // decimal.
                        return alarm.AlarmTime.ToString(CultureInfo.CurrentCulture);
                    case 1:
                        return alarm.AlarmType.ToString();
                    case 2:
                        return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}", alarm.Subslot);
                    case 5:
                        // Only the sequence number of the specifier is shown, in decimal.
                        return new AlarmSpecifier(alarm.AlarmSpecifier).SequenceNumber.ToString(CultureInfo.InvariantCulture);
                    case 6:
                        return string.Format(CultureInfo.InvariantCulture, "USI 0x{0:X4}", alarm.UserStructIdentifier);
                    // Columns 3 and 4, channel and severity, fall here and stay empty.
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
