/*
 * A modal Windows Forms dialog that lets the user choose and configure the input actions run by
 * one input event of a visual element. The caller sets ElementToConfigure, then
 * ConfigurationEvent, then InputActions (which offers one node per available, compatible factory
 * in the left list), optionally AddOtherConfiguredInputs, then ConfiguredInputActions (which puts
 * clones of the existing actions in the right list). Two node-keyed hashtables tie every node in
 * either list to its factory and action, and one cached control per factory, shown in the panel,
 * loads and saves the action of the selected right node. OK saves the shown control, validates,
 * and commits; only then does ConfiguredInputActions return the edited array.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// One help-topic attribute is given per associated topic.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_dlg_input_configuration.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/input_configuration.htm")]
    public class InputConfigurationEditor : System.Windows.Forms.Form
	{
		#region Components
        /// <summary>
        /// One node per offered factory; each node holds a template action that Add and
        /// double-click clone.
        /// </summary>
        private TreeTableView _ttvAvailableActions;
        /// <summary>
        /// Holds at most one configurator at a time; SaveCurrentControl reads only Controls[0].
        /// </summary>
        private Panel _pnConfiguration;
        private Label _lblAction;
        /// <summary>
        /// Its text doubles as the ConfigurationEvent value passed to
        /// IInputActionFactory.IsAvailable.
        /// </summary>
        private Label _lblEvent;
        private Button _btnAdd;
        private Button _btnRemove;
        private Button _btnOk;
        private Button _btnCancel;
        /// <summary>
        /// Nodes for the actions configured for this event, in the order
        /// GetAllConfiguredInputActions returns them.
        /// </summary>
        private TreeTableView _ttvSelectedActions;
        private System.ComponentModel.IContainer components;
		#endregion

		#region Variables
        /// <summary>
        /// Please note that this a property of the *element containing the input event*, 
        /// being an *input event* of meaning of the *configuration function*.
        /// </summary>
        private IVisualElem _elemToConf;

        /// <summary>
        /// The array is used as the return value of the <see cref="ConfiguredInputActions"/> property as long 
        /// as the dialog does not return <see cref="System.Windows.Forms.DialogResult.OK"/>. The array is copied 
        /// from the passed original actions. The final configured actions are kept in a separate array, thus 
        /// the changes can be discarded.
        /// </summary>
        private IInputAction[] _originalConfiguredActions = new IInputAction[] { };

        /// <summary>
        /// The array containing actions valid after the OK button has been pushed - if the user has not clicked 
        /// OK, the array is empty.
        /// </summary>
        private IInputAction[] _committedActions = new IInputAction[] { };

        /// <summary>
        /// A list of all configured actions by *any* input event including the modified/added/removed ones.
        /// </summary>
        List<IInputAction> _allCurrentlyConfiguredActions = new List<IInputAction>();

        /// <summary>
        /// Keyed by node reference and filled for nodes of both lists by CreateNodeByFactory;
        /// GetActionByNode throws when a node has no entry.
        /// </summary>
        private Hashtable _htInputActions = new Hashtable(); // TreeTableViewNode --> IInputAction
        /// <summary>
        /// Its values are what the InputActions getter returns.
        /// </summary>
        private Hashtable _htInputActionFactories = new Hashtable(); // TreeTableViewNode --> IInputActionFactory

        /// <summary>
        /// Presence of a key means the factory is currently offered in the left list;
        /// TTVAvailableActionsAdd and TTVAvailableActionsRemove keep it in step with the nodes.
        /// </summary>
        Dictionary<IInputActionFactory, TreeTableViewNode> _availableInputActions = new Dictionary<IInputActionFactory, TreeTableViewNode>();
        /// <summary>
        /// Lets a configured action find its factory, which the dialog needs to show, save,
        /// validate and recheck compatibility.
        /// </summary>
        private FactoryByAction _actionFactoryMap = new FactoryByAction();

        /// <summary>
        /// A restricted cache for Controls returned by IInputActionFactory.CreateControl().
        /// </summary>
        Dictionary<IInputActionFactory, Control> _controls = new Dictionary<IInputActionFactory, Control>();

        /// <summary>
        /// ToolTip for the available input actions
        /// </summary>
        private ToolTip _ToolTip = new ToolTip();

        /// <summary>
        /// An utility class facilitating the access to an IInputActionFactory according to an IInputAction.
        /// </summary>
        class FactoryByAction
        {
            /// <summary>
            /// A later factory whose sample action has the same runtime type replaces the earlier
            /// one.
            /// </summary>
            Hashtable _htContent = new Hashtable(); // IInputAction.GetType() --> IInputActionFactory

            /// <summary>
            /// Creates a sample action only to learn its type; a factory whose CreateInputAction
            /// returns null is not registered, so actions of that factory get no node when
            /// ConfiguredInputActions is set.
            /// </summary>
            public void AddFactory(IInputActionFactory factory)
            {
                if (factory == null)
                    throw new ArgumentNullException("factory");

                IInputAction action = factory.CreateInputAction();

                if (action != null)
                    _htContent[action.GetType()] = factory;
            }
            /// <summary>
            /// Returns null for a null action or an unregistered type, since the Hashtable indexer
            /// yields null for a missing key.
            /// </summary>
            public IInputActionFactory this[IInputAction action]
            {
                get 
                {
                    if (action == null)
                        return null;

                    return _htContent[action.GetType()] as IInputActionFactory;
                }
            }
            /// <summary>
            /// Same lookup as the action indexer, but by a type the caller already has.
            /// </summary>
            public IInputActionFactory this[Type type]
            {
                get 
                {
                    if (type == null)
                        return null;

                    return _htContent[type] as IInputActionFactory;
                }
            }
        }
        #endregion

        /// <summary>
        /// Each list gets one non-editable column that renders an icon and a label, matching the
        /// IconLabelTreeTableViewCellData built in CreateNodeByFactory.
        /// </summary>
        public InputConfigurationEditor()
        {
            InitializeComponent();

            _ttvAvailableActions.Columns.Add(string.Empty, -1, HorizontalAlignment.Left);
            _ttvAvailableActions.SetColumnRenderer(0, IconLabelTreeTableViewRenderer.NormalString);
            _ttvAvailableActions.SetColumnEditable(0, false);
            _ttvAvailableActions.SetColumnEditor(0, IconTextBoxTreeTableViewEditor.TextBox);

            _ttvSelectedActions.Columns.Add(string.Empty, -1, HorizontalAlignment.Left);
            _ttvSelectedActions.SetColumnRenderer(0, IconLabelTreeTableViewRenderer.NormalString);
            _ttvSelectedActions.SetColumnEditable(0, false);
            _ttvSelectedActions.SetColumnEditor(0, IconTextBoxTreeTableViewEditor.TextBox);
        }

        /// <summary>
        /// Must be set before InputActions and ConfiguredInputActions, because both pass it to
        /// IsAvailable.
        /// </summary>
        public string ConfigurationEvent
        {
            get { return _lblEvent.Text; }
            set { _lblEvent.Text = value; }
        }

        /// <summary>
        /// Returns one factory per node that still has an entry, in hashtable order; a factory
        /// shown in the left list and used by a right-list action therefore appears twice.
        /// </summary>
        public IInputActionFactory[] InputActions
        {
            get
            {
                IInputActionFactory[] factories = new IInputActionFactory[_htInputActionFactories.Count];
                _htInputActionFactories.Values.CopyTo(factories, 0);
                return factories;
            }
            set
            {
                // Throws on null and clears both lists before refilling them.
                if (value == null)
                    throw new ArgumentNullException("InputActions");

                _ttvAvailableActions.Nodes.Clear();
                _ttvSelectedActions.Nodes.Clear();

                // A factory is registered in the type map whenever it is available, even if the
                // compatibility check below hides it, so existing actions of its type can still be
                // loaded and the factory can be offered again after a removal.
                foreach (IInputActionFactory factory in value)
                {
                    if (factory.IsAvailable(_elemToConf, ConfigurationEvent))
                    {
                        _actionFactoryMap.AddFactory(factory);
                        // The iterator is lazy: the element's events are walked when
                        // IsCompatibleWith enumerates it, and it yields nothing when the element
                        // is not an IVisualElem8.
                        IEnumerable<IInputAction> allConfiguredActionsFlat = GetAllConfiguredInputActionsFlat(_elemToConf as IVisualElem8);

                        var compatibilityFactory = factory as IInputActionFactory3;
                        // Factories that do not implement IInputActionFactory3 yield null here and
                        // are treated as compatible by the ?? true fallback.
                        var isCompatible = compatibilityFactory?.IsCompatibleWith(allConfiguredActionsFlat) ?? true;
                        if (isCompatible)
                        {
                            TTVAvailableActionsAdd(factory);
                        }
                    }
                }
                if (_ttvAvailableActions.Nodes.Count > 0)
                {
                    //Сhoose first Node in AvailableActions for set ToolTip 
                    _ttvAvailableActions.Nodes[0].Selected = true;
                    // Focusing column 0 matches the column the double-click handlers accept.
                    _ttvAvailableActions.Nodes[0].Focus(0);
                    // Indexing the Hashtable with a node that has no entry gives null, which the
                    // check below skips.
                    var factory = (IInputActionFactory)_htInputActionFactories[_ttvAvailableActions.Nodes[0]];
                    if (factory != null)
                    {
                        _ToolTip.SetToolTip(_ttvAvailableActions, factory.Description);
                    }
                }
            }
        }

        /// <summary>
        /// Yields the actions of every input event of the element, event by event, including the
        /// current event as the element stores it.
        /// </summary>
        IEnumerable<IInputAction> GetAllConfiguredInputActionsFlat(IVisualElem8 ve)
        {
            if (ve == null)
                yield break;

            foreach (IInputEvent inputEvent in ve.InputEvents)
            {
                foreach (IInputAction inputAction in inputEvent.Actions)
                {
                    yield return inputAction;
                }
            }
        }

        /// <summary>
        /// Please note that <see cref="ConfigurationEvent"/> and <see cref="InputActions"/>
        /// properties must be set before assigning the newly configured actions.
        /// </summary>
        public IInputAction[] ConfiguredInputActions
        {
            // Before OK, or after Cancel, the caller gets the originally passed action objects
            // back; the dialog only edits clones of them.
            get 
            {
                if (this.DialogResult == DialogResult.OK)
                    return _committedActions; 
                else 
                    return _originalConfiguredActions; 
            }
            // Copies the array, then gives each action whose factory is registered and available a
            // cloned node in the right list; actions without such a factory get no node and so are
            // not part of what OK commits.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("ConfiguredInputActions");

                _originalConfiguredActions = new IInputAction[value.Length];
                value.CopyTo(_originalConfiguredActions, 0);

                foreach (IInputAction inputAction in value)
                {
                    IInputActionFactory factory = _actionFactoryMap[inputAction];

                    if (factory != null && factory.IsAvailable(_elemToConf, ConfigurationEvent))
                    {
                        // Load and Save act on the clone, so the caller's object is untouched
                        // until the committed array replaces it.
                        IInputAction newInputAction = (IInputAction)inputAction.Clone();
                        // Recorded so later compatibility checks in
                        // UpdateAvailableActionsNodesOnAdd and UpdateAvailableActionsNodeOnRemove
                        // count this action.
                        _allCurrentlyConfiguredActions.Add(newInputAction);
                        // Unlike AddNodeToSelection, this path does not recheck the factory's
                        // compatibility or hide its left node.
                        TreeTableViewNode node = CreateNodeByFactory(factory, newInputAction);
                        Debug.Assert(node != null);
                        _ttvSelectedActions.Nodes.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// Must be set before InputActions, since IsAvailable and the compatibility check read it.
        /// </summary>
        public IVisualElem ElementToConfigure
        {
            get { return _elemToConf; }
            set
            {
                _elemToConf = value;
            }
        }

        /// <summary>
        /// Adds the actions of every other event of the element, as stored there, to the combined
        /// list so compatibility checks see them; events named currEventName are skipped, and
        /// nothing happens for elements that are not IVisualElem8.
        /// </summary>
        public void AddOtherConfiguredInputs(IVisualElem ve, string currEventName)
        {
            IVisualElem8 ve8;
            if ((ve8 = ve as IVisualElem8) != null)
            {
                foreach (IInputEvent ie in ve8.InputEvents.Where(inputEvent => inputEvent.EventName != currEventName))
                {
                    _allCurrentlyConfiguredActions.AddRange(ie.Actions);
                }
            }
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputConfigurationEditor));
            this._ttvAvailableActions = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._ttvSelectedActions = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._pnConfiguration = new System.Windows.Forms.Panel();
            this._lblAction = new System.Windows.Forms.Label();
            this._lblEvent = new System.Windows.Forms.Label();
            this._btnAdd = new System.Windows.Forms.Button();
            this._btnRemove = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _ttvAvailableActions
            // 
            this._ttvAvailableActions.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvAvailableActions, "_ttvAvailableActions");
            this._ttvAvailableActions.AutoRestoreSelection = false;
            this._ttvAvailableActions.BackColor = System.Drawing.SystemColors.Window;
            this._ttvAvailableActions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvAvailableActions.DoNotShrinkColumnsAutomatically = false;
            this._ttvAvailableActions.ForceFocusOnClick = false;
            this._ttvAvailableActions.GridLines = false;
            this._ttvAvailableActions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvAvailableActions.HideSelection = false;
            this._ttvAvailableActions.ImmediateEdit = false;
            this._ttvAvailableActions.Indent = 20;
            this._ttvAvailableActions.KeepColumnWidthsAdjusted = true;
            this._ttvAvailableActions.Model = null;
            this._ttvAvailableActions.MultiSelect = true;
            this._ttvAvailableActions.Name = "_ttvAvailableActions";
            this._ttvAvailableActions.NoSearchStrings = false;
            this._ttvAvailableActions.OnlyWhenFocused = false;
            this._ttvAvailableActions.OpenEditOnDblClk = false;
            this._ttvAvailableActions.ReadOnly = false;
            this._ttvAvailableActions.Scrollable = true;
            this._ttvAvailableActions.ShowLines = false;
            this._ttvAvailableActions.ShowPlusMinus = false;
            this._ttvAvailableActions.ShowRootLines = false;
            this._ttvAvailableActions.ToggleOnDblClk = false;
            this._ttvAvailableActions.SelectionChanged += new System.EventHandler(this._ttvAvailableActions_SelectionChanged);
            this._ttvAvailableActions.DoubleClick += new System.EventHandler(this._ttvAvailableActions_DoubleClick);
            // 
            // _ttvSelectedActions
            // 
            this._ttvSelectedActions.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvSelectedActions, "_ttvSelectedActions");
            this._ttvSelectedActions.AutoRestoreSelection = false;
            this._ttvSelectedActions.BackColor = System.Drawing.SystemColors.Window;
            this._ttvSelectedActions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvSelectedActions.DoNotShrinkColumnsAutomatically = false;
            this._ttvSelectedActions.ForceFocusOnClick = false;
            this._ttvSelectedActions.GridLines = false;
            this._ttvSelectedActions.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvSelectedActions.HideSelection = false;
            this._ttvSelectedActions.ImmediateEdit = false;
            this._ttvSelectedActions.Indent = 20;
            this._ttvSelectedActions.KeepColumnWidthsAdjusted = true;
            this._ttvSelectedActions.Model = null;
            this._ttvSelectedActions.MultiSelect = true;
            this._ttvSelectedActions.Name = "_ttvSelectedActions";
            this._ttvSelectedActions.NoSearchStrings = false;
            this._ttvSelectedActions.OnlyWhenFocused = false;
            this._ttvSelectedActions.OpenEditOnDblClk = false;
            this._ttvSelectedActions.ReadOnly = false;
            this._ttvSelectedActions.Scrollable = true;
            this._ttvSelectedActions.ShowLines = false;
            this._ttvSelectedActions.ShowPlusMinus = false;
            this._ttvSelectedActions.ShowRootLines = false;
            this._ttvSelectedActions.ToggleOnDblClk = false;
            this._ttvSelectedActions.SelectionChanged += new System.EventHandler(this._ttvSelectedActions_SelectionChanged);
            this._ttvSelectedActions.DoubleClick += new System.EventHandler(this._ttvSelectedActions_DoubleClick);
            // 
            // _pnConfiguration
            // 
            resources.ApplyResources(this._pnConfiguration, "_pnConfiguration");
            this._pnConfiguration.Name = "_pnConfiguration";
            // 
            // _lblAction
            // 
            resources.ApplyResources(this._lblAction, "_lblAction");
            this._lblAction.BackColor = System.Drawing.Color.DarkGray;
            this._lblAction.ForeColor = System.Drawing.Color.White;
            this._lblAction.Name = "_lblAction";
            this._lblAction.UseMnemonic = false;
            // 
            // _lblEvent
            // 
            resources.ApplyResources(this._lblEvent, "_lblEvent");
            this._lblEvent.BackColor = System.Drawing.Color.DarkGray;
            this._lblEvent.ForeColor = System.Drawing.Color.White;
            this._lblEvent.Name = "_lblEvent";
            this._lblEvent.UseMnemonic = false;
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
            // 
            // _btnRemove
            // 
            resources.ApplyResources(this._btnRemove, "_btnRemove");
            this._btnRemove.Name = "_btnRemove";
            this._btnRemove.Click += new System.EventHandler(this._btnRemove_Click);
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            // 
            // InputConfigurationEditor
            // 
            this.AcceptButton = this._btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._btnRemove);
            this.Controls.Add(this._btnAdd);
            this.Controls.Add(this._lblEvent);
            this.Controls.Add(this._lblAction);
            this.Controls.Add(this._pnConfiguration);
            this.Controls.Add(this._ttvSelectedActions);
            this.Controls.Add(this._ttvAvailableActions);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputConfigurationEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers for action selection
		/// <summary>
		/// The shown configurator is saved first so its pending values reach its action before the
		/// selection and panel change.
		/// </summary>
		private void _btnAdd_Click(object sender, EventArgs e)
		{
            SaveCurrentControl();

            foreach (TreeTableViewNode availableActionNode in _ttvAvailableActions.SelectedNodes)
            {
                IInputActionFactory factory = GetFactoryByNode(availableActionNode);
                IInputAction orgAction = GetActionByNode(availableActionNode);
                // Every left node got a template action from CreateNodeByFactory; cloning it gives
                // each added action its own object, even when one factory is added several times.
                Debug.Assert(factory != null && orgAction != null);

                // The clone, not the template, goes into the right list.
                AddNodeToSelection(availableActionNode, factory, (IInputAction)orgAction.Clone());
            }
        }

		/// <summary>
		/// Each selected right node is removed together with its hashtable entries.
		/// </summary>
		private void _btnRemove_Click(object sender, EventArgs e)
		{
            foreach (TreeTableViewNode selected in _ttvSelectedActions.SelectedNodes)
            {
                RemoveNodeFromSelection(selected);
            }
        }
        #endregion

        #region Event handlers for showing local configurators according to selected action
        /// <summary>
        /// Once OK has committed a non-empty array, selection changes no longer touch the panel or
        /// the actions.
        /// </summary>
        private void _ttvAvailableActions_SelectionChanged(object sender, EventArgs e)
        {
            if (AfterOkClick)
                return;
            //show ToolTip for the snapshoted Node
            TreeTableViewNode node = null;
            if (_ttvAvailableActions.SelectedNodes.Count > 0)
            {
                node = _ttvAvailableActions.SelectedNodes[0];
                IInputActionFactory factory = (IInputActionFactory)_htInputActionFactories[node];
                Debug.Assert(factory != null);
                // The tooltip belongs to the whole list, so it shows the description of the first
                // selected node's factory.
                _ToolTip.SetToolTip(_ttvAvailableActions, factory.Description);
            }
            // Left nodes hold templates that are never configured, so the outgoing configurator is
            // saved and the panel emptied.
            SaveCurrentControl();
            _pnConfiguration.Controls.Clear();  // we do not want to display any local configurator
            _lblAction.Text = string.Empty;

        }

        /// <summary>
        /// Same effect as Add for the focused node; exceptions are reported through the message
        /// service instead of leaving the event handler.
        /// </summary>
        private void _ttvAvailableActions_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                int nCol = 0; // just to skip which column has been clicked
                TreeTableViewNode node = _ttvAvailableActions.GetFocusedNode(out nCol);

                // A null node, or a click outside column 0, is ignored.
                if (node != null && nCol == 0)
                {
                    SaveCurrentControl();

                    IInputActionFactory factory = GetFactoryByNode(node);
                    IInputAction orgAction = GetActionByNode(node);
                    Debug.Assert(factory != null && orgAction != null);

                    AddNodeToSelection(node, factory, (IInputAction)orgAction.Clone());
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualElem_AvailableActionsDoubleClick_Error"); // neu: message key

            }
        }

        /// <summary>
        /// With nothing selected, node stays null and ShowControlByNode only clears the panel.
        /// </summary>
        private void _ttvSelectedActions_SelectionChanged(object sender, EventArgs e)
        {
            if (AfterOkClick)
                return;
            //show ToolTip for the snapshoted Node
            TreeTableViewNode node = null;
            if (_ttvSelectedActions.SelectedNodes.Count > 0)
            {
                node = _ttvSelectedActions.SelectedNodes[0];
                IInputActionFactory factory = (IInputActionFactory)_htInputActionFactories[node];
                Debug.Assert(factory != null);
                _ToolTip.SetToolTip(_ttvSelectedActions, factory.Description);
            }
            //end of snapshiting
            
            SaveCurrentControl();
            // One control is cached per factory, so two actions of the same factory share it;
            // saving before loading keeps the outgoing action's values from being overwritten by
            // the incoming one.
            ShowControlByNode(node);

            
        }

        /// <summary>
        /// Removes the focused right node; exceptions are reported instead of leaving the handler.
        /// </summary>
        private void _ttvSelectedActions_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                int nCol = 0; // just to skip which column has been clicked
                TreeTableViewNode node = _ttvSelectedActions.GetFocusedNode(out nCol);

                if (node != null && nCol == 0)
                {
                    RemoveNodeFromSelection(node);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualElem_SelectedActionsDoubleClick_Error"); // neu: message key
            }
        }
        #endregion

        /// <summary>
        /// True only once a non-empty array has been committed; committing no actions leaves it
        /// false.
        /// </summary>
        bool AfterOkClick
        {
            get { return _committedActions.Length != 0;  }
        }

		#region Event handler for OK button
		/// <summary>
		/// The button's DialogResult is OK, so the dialog closes unless this handler resets it to
		/// None.
		/// </summary>
		private void _btnOk_Click(object sender, EventArgs e)
		{
            try
            {
                Cursor = Cursors.WaitCursor;

                // the current configurator must be saved first in order to get valid actions
                SaveCurrentControl();
                // Taken after the save so the collected actions hold the values of the
                // configurator shown last.
                IInputAction[] configuredInputActions = GetAllConfiguredInputActions();

                // validate the configuration
                foreach (IInputAction configuredAction in configuredInputActions)
                {
                    if (PELTELOR.ElreVia.Utilities.ReflectionHelper.CheckImplementsInterface(configuredAction,
                        typeof(IValidatableInputAction).FullName)) // as we can't use the typeof(IValidatableInputAction)...
                    {
                        // The name-based check above is what makes this cast valid.
                        IValidatableInputAction action = (IValidatableInputAction)configuredAction;
                        // An action whose factory never created a control in this session returns
                        // null here and is not validated.
                        Control configControl = GetControlByInputAction(configuredAction);
                        if (configControl != null)
                        {
                            string errMsg = null;
                            Control errControl = null;
                            if (!action.Validate(configControl, ref errMsg, ref errControl))
                            {
                                if (!string.IsNullOrEmpty(errMsg)) APEnvironment.MessageService.Error(errMsg, "VisualElem_InputConfigOkValidation_Error"); // neu: message key
                                //show the control with the validation error
                                _pnConfiguration.Controls.Clear();
                                // The failing action is loaded into the panel so the user sees the
                                // field named by errControl.
                                ShowControlByAction(action);
                                //set the focus to the error
                                if (errControl != null) errControl.Focus();
                                // Keeps the dialog open so the user can correct the input.
                                this.DialogResult = DialogResult.None;
                                return;
                            }
                        }
                    }
                }
                // Any earlier return or exception leaves _committedActions unchanged, so
                // ConfiguredInputActions still returns the original actions.
                _committedActions = configuredInputActions; // step must be the last - see also ConfiguredInputActions property
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualElem_InputConfigOk_Error"); // neu: message key
                // An exception also keeps the dialog open rather than closing with partial
                // results.
                this.DialogResult = DialogResult.None;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        #endregion

        #region Node management
        /// <summary>
        /// Does all the work to transfer the binary relation between a factory and action from
        /// the node left tree "Available input events" to the node right tree "Input event actions".
        /// </summary>
        private void AddNodeToSelection(TreeTableViewNode addedAvailableActionNode, IInputActionFactory factory, IInputAction action)
        {
            // Must run first: it records the action in the combined list and may hide the
            // factory's left node when it is no longer compatible.
            UpdateAvailableActionsNodesOnAdd(addedAvailableActionNode, action);

            // Actions that support creation activities are told that a new action begins before
            // they get a node.
            IInputActionSupportsCreationActivities newCreationActionsContainer = action as IInputActionSupportsCreationActivities;
            if (newCreationActionsContainer != null)
                newCreationActionsContainer.StartNewAction();

            TreeTableViewNode selectedNode = CreateNodeByFactory(factory, action);

            // Clearing the old selection leaves only the new node selected after it is added.
            foreach (TreeTableViewNode node in _ttvSelectedActions.SelectedNodes)
            {
                node.Selected = false;
            }

            _ttvSelectedActions.Select();
            _ttvSelectedActions.Nodes.Add(selectedNode);
            selectedNode.Selected = true;
        }

        /// <summary>
        /// Creates a new node containing icon and name.
        /// </summary>
        /// <remarks>
        /// <para>Please note the node creation can not be "encapsulated" in a virtual method which would serve as 
        /// the single choke point since it is used not only for the "selected" column, but also for the"available" column. 
        /// Thus a virtual method override could not make a difference between two cases.</para>
        /// </remarks>
        private TreeTableViewNode CreateNodeByFactory(IInputActionFactory factory, IInputAction optConfAction)
        {
            // The icon handle is turned into a bitmap; a factory without a small icon yields a
            // node with no image.
            Debug.Assert(factory != null);

            Bitmap image = null;
            if (factory.SmallIcon != null)
            {
                image = Bitmap.FromHicon(factory.SmallIcon.Handle);
            }

            TreeTableViewNode node = new TreeTableViewNode();
            node.CellValues.Add(new IconLabelTreeTableViewCellData(image, factory.Name));

            // Every node, left or right, gets both hashtable entries here; GetFactoryByNode and
            // GetActionByNode depend on them.
            _htInputActionFactories[node] = factory;
            // Left-list nodes pass null and receive a fresh template action; right-list nodes
            // carry the action passed in.
            if (optConfAction == null)
                _htInputActions[node] = factory.CreateInputAction(); // instantiate a new action for a new node
            else
                _htInputActions[node] = optConfAction; // attach (cloned from configured actions) action to a new node

            return node; 
        }

        /// <summary>
        /// Panel and label are cleared first, so a null node leaves an empty panel.
        /// </summary>
        private void ShowControlByNode(TreeTableViewNode node)
        {
            _pnConfiguration.Controls.Clear();  // we do not want to display any local configurator
            _lblAction.Text = string.Empty;

            if (node == null)
                return;

            // Throws when the node has no registered action.
            IInputAction action = GetActionByNode(node);
            Debug.Assert(action != null);

            ShowControlByAction(action);
        }

        /// <summary>
        /// Does not clear the panel itself; callers do that before calling.
        /// </summary>
        private void ShowControlByAction(IInputAction action)
        {
            IInputActionFactory factory = _actionFactoryMap[action];
            Debug.Assert(factory != null);

            _lblAction.Text = factory.Name;

            // Controls are created lazily, once per factory, and adapted for DPI once; a null
            // returned by CreateControl is cached too, so that factory then never shows a
            // configurator.
            if (!_controls.ContainsKey(factory))
            {
                _controls[factory] = factory.CreateControl();
                APEnvironment.DpiAdapter.AdaptControl(_controls[factory]);
            }
                
            Control ctrl = _controls[factory];
            if (ctrl != null)
            {
                // The Tag ties the shared control to the action it currently shows;
                // SaveCurrentControl writes back to this action.
                ctrl.Tag = action;
                // IInputAction2.Load needs the project handle
                GenericVisualElem ge = _elemToConf as GenericVisualElem;
                IInputAction2 action2 = action as IInputAction2;
                // A GenericVisualElem supplies the project handle and owning object for
                // IInputAction2.Load; all other cases use the plain Load with the element.
                if(ge != null && action2 != null)
                    action2.Load(ctrl, ge.ProjectHandleFromEditorContext, 
                        ge.OwningObjectGuid, ge);
                else
                    action.Load(ctrl, _elemToConf);

                ctrl.Dock = DockStyle.Fill;
                _pnConfiguration.Controls.Add(ctrl);
            }

        }

        /// <summary>
        /// Writes the shown control back into the action in its Tag; an empty panel, or a control
        /// whose Tag is not an action, is skipped. The panel is not cleared.
        /// </summary>
        private void SaveCurrentControl()
        {
            if (_pnConfiguration.Controls.Count > 0)
            {
                Control ctrl = _pnConfiguration.Controls[0];
                if (ctrl != null
                    && ctrl.Tag is IInputAction
                    )
                {
                    IInputAction action = (IInputAction)ctrl.Tag;
                    Debug.Assert(action != null);
                    action.Save(ctrl);
                }
            }

        }

        /// <summary>
        /// Removes the binary relation between the factory and action from node tree "Input event actions" 
        /// and renders possibility to select a new configuration from tree "Available input events". 
        /// </summary>
        private void RemoveNodeFromSelection(TreeTableViewNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // The entries must still exist here, because UpdateAvailableActionsNodeOnRemove reads
            // the node's action before they are deleted.
            Debug.Assert(_htInputActionFactories.ContainsKey(node) && _htInputActions.ContainsKey(node));

            // Runs before the hashtable removal for the same reason.
            UpdateAvailableActionsNodeOnRemove(node);
            _htInputActionFactories.Remove(node);
            _htInputActions.Remove(node);
            _ttvSelectedActions.Nodes.Remove(node);
        }
        #endregion

        #region Utility methods
        /// <summary>
        /// Retrieves the factory assigned to the passed node.
        /// </summary>
        /// <remarks>
        /// This method cannot be implemented as an indexer because, <see cref="TreeTableViewNode"/> can not be 
        /// used as index since the TreeTableViewNode class does not define its own Object.GetHashCode() and 
        /// Object.Equals() methods. For more details, see: 
        /// http://msdn.microsoft.com/en-us/library/system.collections.ihashcodeprovider.aspx. 
        /// </remarks>
        private IInputActionFactory GetFactoryByNode(TreeTableViewNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");
            
            IInputActionFactory factory = _htInputActionFactories[node] as IInputActionFactory;

            if (factory == null)
                throw new ArgumentOutOfRangeException("node", "No InputActionFactory registered for node");

            return factory;
        }

        /// <summary>
        /// Retrieves the action assigned to the passed node.
        /// </summary>
        /// <remarks>
        /// This method cannot be implemented as an indexer because, <see cref="TreeTableViewNode"/> can not be 
        /// used as index since the TreeTableViewNode class does not define its own Object.GetHashCode() and 
        /// Object.Equals() methods. For more details, see: 
        /// http://msdn.microsoft.com/en-us/library/system.collections.ihashcodeprovider.aspx. 
        /// </remarks>
        private IInputAction GetActionByNode(TreeTableViewNode node)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");

            IInputAction action = _htInputActions[node] as IInputAction;
            
            if (action == null)
                throw new ArgumentOutOfRangeException("node", "No InputAction registered for node");

            return action;
        }

        /// <summary>
        /// Returns the actions in right-list order; an empty list yields an empty array.
        /// </summary>
        private IInputAction[] GetAllConfiguredInputActions()
        {
            ArrayList configuredInputActions = new ArrayList(); 
            foreach (TreeTableViewNode node in _ttvSelectedActions.Nodes)
            {
                configuredInputActions.Add(GetActionByNode(node));
            }
            IInputAction[] resultArray = new IInputAction[configuredInputActions.Count];
            configuredInputActions.CopyTo(resultArray);
            return resultArray;
        }

        /// <summary>
        /// Returns null when the action's type has no factory or when no control has been created
        /// for that factory yet, since TryGetValue leaves ctrl null.
        /// </summary>
        private Control GetControlByInputAction(IInputAction action)
        {
            IInputActionFactory factory = _actionFactoryMap[action];
            if (factory == null)
                return null;

            Control ctrl;
            _controls.TryGetValue(factory, out ctrl);
            return ctrl;
        }
        #endregion


        /// <summary>
        /// The new node is appended at the end of the left list, with a fresh template action.
        /// </summary>
        private void TTVAvailableActionsAdd(IInputActionFactory factory)
        {
            TreeTableViewNode availableActionNode = CreateNodeByFactory(factory, null);
            Debug.Assert(availableActionNode != null);
            _availableInputActions[factory] = availableActionNode;
            _ttvAvailableActions.Nodes.Add(availableActionNode);
        }

        /// <summary>
        /// Should be invoked after the factory had been added into the selected actions.
        /// </summary>
        /// <param name="factory"></param>
        private void TTVAvailableActionsRemove(IInputActionFactory factory)
        {
            TreeTableViewNode newNode = _availableInputActions[factory];

            _ttvAvailableActions.Nodes.Remove(newNode);
            _availableInputActions.Remove(factory);
        }

        /// <summary>
        /// True while the factory has a node in the left list.
        /// </summary>
        private bool TTVAvailableActionsContains(IInputActionFactory factory)
        {
            return _availableInputActions.ContainsKey(factory);
        }

        /// <summary>
        /// Adds the action to the combined list, then asks only that action's own factory whether
        /// it still fits; if a factory's IsCompatibleWith returns false once the list holds one of
        /// its actions, adding one hides its left node.
        /// </summary>
        private void UpdateAvailableActionsNodesOnAdd(TreeTableViewNode addedAvailableActionNode, IInputAction action)
        {
            _allCurrentlyConfiguredActions.Add(action);
            IInputActionFactory factory = _actionFactoryMap[action];

            var compatibilityFactory = factory as IInputActionFactory3;
            var isCompatible = compatibilityFactory?.IsCompatibleWith(_allCurrentlyConfiguredActions) ?? true;
            if (!isCompatible)
            {
                //the actions which are used in the available actions are tied to the corresponding factory
                TTVAvailableActionsRemove(factory);
            }
        }

        /// <summary>
        /// Reverse of the add check: one occurrence of the action leaves the combined list, and its
        /// factory is offered again if it now fits and has no left node; in the example above,
        /// removing that action restores the factory at the end of the list.
        /// </summary>
        private void UpdateAvailableActionsNodeOnRemove(TreeTableViewNode removedSelectedActionNode )
        {
            IInputAction action = GetActionByNode(removedSelectedActionNode);

            _allCurrentlyConfiguredActions.Remove(action);

            IInputActionFactory removedFactory = _actionFactoryMap[action];

            var compatibilityFactory = removedFactory as IInputActionFactory3;
            var isCompatible = compatibilityFactory?.IsCompatibleWith(_allCurrentlyConfiguredActions) ?? true;
            if (isCompatible && !TTVAvailableActionsContains(removedFactory))
            {
                TTVAvailableActionsAdd(removedFactory);
            }
        }
    }
}
