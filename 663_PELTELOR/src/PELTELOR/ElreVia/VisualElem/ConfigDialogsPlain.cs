// Written from their callers (vel6): the plainest working form of the trace and trace appearance configuration
// dialogs that the element's editors open (TraceTreeTableViewEditor, TraceAppearanceTreeTableViewEditor) and of the
// trace dialog controller's packet copy (TraceMgrPacket.GetDeepCopy). Their full forms (TraceConfigDialog.cs,
// TraceConfigDialogController.cs, AppearanceSettingsDialog.Designer.cs) stay out: they need the plot control and the
// trend recording objects, which no part holds. (The XY chart's full dialog, XYChartConfigDialog.cs, is in: vel13.)
// Each dialog edits a copy of the packet in a property grid; OK hands the copy back.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>A dialog that edits a copy of a packet in a property grid, with OK and Cancel.</summary>
    internal class PacketPropertiesDialog : Form
    {
        internal PacketPropertiesDialog(object workingCopy, string stTitle)
        {
            Text = stTitle;
            Width = 480;
            Height = 560;
            StartPosition = FormStartPosition.CenterParent;
            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = workingCopy };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public DialogResult ShowDialogAndStorePosition()
        {
            return ShowDialogAndStorePosition(null);
        }

        public DialogResult ShowDialogAndStorePosition(IWin32Window owner)
        {
            return ShowDialog(owner);
        }
    }
}

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    /// <summary>The trace configuration dialog: the packet's settings and variables.</summary>
    internal class TraceConfigDialog : PacketPropertiesDialog
    {
        private readonly ITraceMgrPacket _workingCopy;

        public TraceConfigDialog(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, IVisualElem element, DataSourcesObject.IDataSourceObject dataSource)
            : this(Objects.TraceMgrPacket.CreateInstance(), traceMgrPacket)
        {
        }

        private TraceConfigDialog(Objects.TraceMgrPacket workingCopy, ITraceMgrPacket traceMgrPacket)
            : base(workingCopy, traceMgrPacket.PacketName)
        {
            TraceConfigDialogController.CopyTo(traceMgrPacket, workingCopy);
            _workingCopy = workingCopy;
        }

        /// <summary>The packet as the dialog left it.</summary>
        public ITraceMgrPacket ModifiedPacket
        {
            get { return _workingCopy; }
        }
    }

    internal static class TraceConfigDialogController
    {
        /// <summary>Copies the packet's settings, its appearance and copies of its variables to the target.</summary>
        internal static void CopyTo(ITraceMgrPacket source, ITraceMgrPacket target)
        {
            if (source.Appearance is ICloneable appearance)
                target.Appearance = (IAppearanceSettings)appearance.Clone();
            target.BufferEntries = source.BufferEntries;
            target.BufferPerVariable = source.BufferPerVariable;
            target.Comment = source.Comment;
            target.Condition = source.Condition;
            target.EveryNCycles = source.EveryNCycles;
            target.PacketFlags = source.PacketFlags;
            target.PacketName = source.PacketName;
            target.PostTriggerSamples = source.PostTriggerSamples;
            target.TaskName = source.TaskName;
            target.TriggerEdge = source.TriggerEdge;
            target.TriggerLevel = source.TriggerLevel;
            target.TriggerVariable = source.TriggerVariable;

            ITraceMgrVariable[] sourceVariables = source.Variables;
            ITraceMgrVariable[] targetVariables = new ITraceMgrVariable[sourceVariables.Length];
            for (int i = 0; i < sourceVariables.Length; i++)
                targetVariables[i] = sourceVariables[i] is ICloneable variable ? (ITraceMgrVariable)variable.Clone() : sourceVariables[i];
            target.Variables = targetVariables;

            ITraceMgrPacket2 sourcePacket2 = source as ITraceMgrPacket2;
            ITraceMgrPacket2 targetPacket2 = target as ITraceMgrPacket2;
            if (sourcePacket2 != null && targetPacket2 != null)
                targetPacket2.AdditionalRuntimeBufferForNMilliseconds = sourcePacket2.AdditionalRuntimeBufferForNMilliseconds;
        }
    }
}

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>The trace appearance dialog: the packet's appearance, edited in place.</summary>
    internal sealed class AppearanceSettingsDialog : PacketPropertiesDialog
    {
        private readonly ITraceMgrPacket _packet;

        public AppearanceSettingsDialog(ITraceMgrPacket traceMgrPacketWorkingCopy, ulong? ulTaskCycleTimeMicros, int iProjectHandle,
            Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, IVisualElem trendVisuElem)
            : base(traceMgrPacketWorkingCopy.Appearance, traceMgrPacketWorkingCopy.PacketName)
        {
            _packet = traceMgrPacketWorkingCopy;
        }

        public ITraceMgrPacket ModifiedPacket
        {
            get { return _packet; }
        }
    }
}

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The input configuration dialog of an element's input event in its plainest form (its full form,
    /// InputConfigurationEditor.cs, stays out: it fills tree-table views node by node, which the host's view stand-in,
    /// showing a model's nodes only, does not offer): the available input actions, those configured for the event, Add
    /// (a new action of the chosen kind) and Remove; OK commits the configured list.
    /// </summary>
    internal class InputConfigurationEditor : PacketPropertiesDialog
    {
        private readonly ListBox _lbAvailable = new ListBox { Dock = DockStyle.Left, Width = 200 };
        private readonly ListBox _lbSelected = new ListBox { Dock = DockStyle.Fill };
        private IInputActionFactory[] _factories = new IInputActionFactory[0];
        private IInputAction[] _originalConfiguredActions = new IInputAction[0];
        private readonly System.Collections.Generic.List<IInputAction> _otherConfiguredActions = new System.Collections.Generic.List<IInputAction>();

        public InputConfigurationEditor()
            : base(null, "Input configuration")
        {
            Controls.Clear();
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button add = new Button { Text = "Add" };
            Button remove = new Button { Text = "Remove" };
            add.Click += (sender, e) => AddSelectedKind();
            remove.Click += (sender, e) => { if (_lbSelected.SelectedIndex >= 0) _lbSelected.Items.RemoveAt(_lbSelected.SelectedIndex); };
            buttons.Controls.AddRange(new Control[] { cancel, ok, remove, add });
            Controls.Add(_lbSelected);
            Controls.Add(_lbAvailable);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public IVisualElem ElementToConfigure { get; set; }

        public string ConfigurationEvent { get; set; }

        /// <summary>The kinds of input action the dialog offers (each shown by its name).</summary>
        public IInputActionFactory[] InputActions
        {
            get { return _factories; }
            set
            {
                _factories = value ?? new IInputActionFactory[0];
                _lbAvailable.Items.Clear();
                foreach (IInputActionFactory factory in _factories)
                    _lbAvailable.Items.Add(factory.Name);
            }
        }

        /// <summary>After OK the configured actions as the dialog left them, else the ones passed in.</summary>
        public IInputAction[] ConfiguredInputActions
        {
            get
            {
                if (DialogResult != DialogResult.OK)
                    return _originalConfiguredActions;
                IInputAction[] actions = new IInputAction[_lbSelected.Items.Count];
                for (int i = 0; i < actions.Length; i++)
                    actions[i] = ((ActionItem)_lbSelected.Items[i]).Action;
                return actions;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("ConfiguredInputActions");
                _originalConfiguredActions = (IInputAction[])value.Clone();
                _lbSelected.Items.Clear();
                foreach (IInputAction action in value)
                    _lbSelected.Items.Add(new ActionItem((IInputAction)action.Clone()));
            }
        }

        /// <summary>The actions the element's other input events hold.</summary>
        public void AddOtherConfiguredInputs(IVisualElem ve, string currEventName)
        {
            IVisualElem8 ve8 = ve as IVisualElem8;
            if (ve8 == null)
                return;
            foreach (IInputEvent inputEvent in ve8.InputEvents)
            {
                if (inputEvent.EventName != currEventName)
                    _otherConfiguredActions.AddRange(inputEvent.Actions);
            }
        }

        /// <summary>Adds a new action of the kind chosen in the available list.</summary>
        internal void AddSelectedKind()
        {
            if (_lbAvailable.SelectedIndex < 0)
                return;
            IInputAction action = _factories[_lbAvailable.SelectedIndex].CreateInputAction();
            if (action != null)
                _lbSelected.Items.Add(new ActionItem(action));
        }

        private sealed class ActionItem
        {
            internal ActionItem(IInputAction action)
            {
                Action = action;
            }

            internal IInputAction Action { get; }

            public override string ToString()
            {
                return Action.GetType().Name;
            }
        }
    }
}
