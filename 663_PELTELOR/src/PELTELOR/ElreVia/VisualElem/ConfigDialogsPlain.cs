// Written from their callers (vel6): the plainest working form of the input configuration dialog of an element's
// input event, on a dialog that edits a copy in a property grid; OK hands the copy back. (The trace, trace appearance and
// XY chart configuration dialogs are in in their full forms.)
using System;
using System.Windows.Forms;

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
