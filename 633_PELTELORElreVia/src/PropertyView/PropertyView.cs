using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView2;
using System.Linq;

namespace PELTELOR.ElreVia.PropertyView
{
    #region class PropertyView

    /// <summary>
    /// Property view control.
    /// </summary>
    [TypeGuid("{509BF48E-49C9-456b-9FDD-6768E4C20B1D}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_view_element_properties.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/element_properties_editor.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Designer generated winforms code and required interfaces lead to high coupling by design")]
    public class PropertyView : UserControl, IView, IPropertyViewEx5, IPropertyViewEx4,IPropertyViewEx3, IPropertyViewEx2, IPropertyViewEx, IPropertyView, PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget, PELTELOR.ElreVia.PropertyView.Controls.IPropertyModelProvider4, PELTELOR.ElreVia.PropertyView.Controls.IPropertyModelProvider3, PELTELOR.ElreVia.PropertyView.Controls.IPropertyModelProvider2, PELTELOR.ElreVia.PropertyView.Controls.IPropertyModelProvider, IHasAssociatedOnlineHelpTopic, ISaveEditorWhenFocusedConditionally
    {
        #region class PropertyViewXmlConstants

        /// <summary>
        /// Contains constants used to name TAGs or keys used in a PropertyView XML document.
        /// </summary>
        public static class PropertyViewXmlConstants
        {
            /// <summary>
            /// Name of the TAG identifying the document's root element.
            /// </summary>
            public const string TAG_INPUT = "Input";
            /// <summary>
            /// Name of the TAG identifying <see cref="TAG_PERSISTENCEGUID">PersistenceGuid</see> element's value.
            /// </summary>
            public const string TAG_VALUE = "Value";

            /// <summary>
            /// Name of the TAG identifying the string list element.
            /// </summary>
            public const string TAG_STRINGLIST = "StringList";
            /// <summary>
            /// Name of the TAG identifying a string element.
            /// </summary>
            public const string TAG_STRING = "String";

            /// <summary>
            /// Name of the TAG identifying a persistence guid element.
            /// </summary>
            public const string TAG_PERSISTENCEGUID = "PersistenceGuid";
            /// <summary>
            /// Name of the TAG identifying an element containing node expansion information.
            /// </summary>
            public const string TAG_EXPANDEDNODES = "ExpandedNodes";
            internal const string TAG_TOPMOSTNODE = "TopmostNode";
        }

        #endregion

        /// <summary>
        /// The property model shown in the property control.
        /// </summary>
        private readonly PropertyViewModel _model;

        /// <summary>
        /// The current property model provider.
        /// </summary>
        private IPropertyViewModelProvider _modelProvider;

        /// <summary>
        /// Specifies the current active pane.
        /// </summary>
        private Control _activePane;

        #region class OnlineHelpCheckDelegate

        /// <summary>
        /// Delegate type used as a callback and returning an online help reference.
        /// </summary>
        private delegate string OnlineHelpCheckDelegate(IPropertyViewItem2 item);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyView"/> class.
        /// </summary>
        public PropertyView()
        {
            this.InitializeComponent();

            _model = new PropertyViewModel();
            // Set the model provider
            this._propertyControl.PropertyModelProvider = this;
            // Register for changed column widths
            this._propertyControl.ColumnWidthsChanged += new EventHandler(this.OnColumnWidthsChanged);
            // Register changed events
            _model.ChangedProperties += new PropertyModelEventHandler(this.OnPropertiesChanged);
            _model.DialogClosed += new PropertyModelEventHandler(this.OnDialogClosed);
            _propertyControl.SizeChanged += new EventHandler(this.OnSizeChanged);

            _propertyControl.DoubleClicked += new PropertyControlMouseEventHandler(this.OnMouseDoubleClicked);
            _propertyControl.RightClicked += new PropertyControlMouseEventHandler(this.OnMouseClicked);

            // Register login and logout
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(this.OnAfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(this.OnAfterApplicationLogout);

            IPerspectiveManager pm = (APEnvironment.Engine.Frame as IFrame9)?.PerspectiveMgr;
            if (pm != null)
            {
                pm.PerspectiveActivated += new EventHandler<PerspectiveActivatedEventArgs>(this.OnPerspectiveActivated);
            }
        }

        private void OnMouseDoubleClicked(object sender, PropertyControlMouseEventArgs args)
        {
            if (_ehDoubleClicked != null)
            {
                IPropertyViewNode[] nodeRes = this.GetSelectedNodes();
                if (nodeRes != null && nodeRes.Length == 1)
                {
                    PropertyViewMouseEventArgs e = new PropertyViewMouseEventArgs(nodeRes[0], args.Position);
                    _ehDoubleClicked.Invoke(new object[] { this, e });
                }
            }
        }

        private void OnMouseClicked(object sender, PropertyControlMouseEventArgs args)
        {
            if (_ehRightClicked != null)
            {
                IPropertyViewNode[] nodeRes = GetSelectedNodes();
                if (nodeRes != null && nodeRes.Length == 1)
                {
                    PropertyViewMouseEventArgs e = new PropertyViewMouseEventArgs(nodeRes[0],args.Position);
                    _ehRightClicked.Invoke(new object[] { this, e });
                }
            }
        }

        /// <summary>
        /// Set when the online mode changed, so that the next column width change is not stored.
        /// </summary>
        private bool _bOnlineModeChangedOnColumnWidthsChanged;

        /// <summary>
        /// Set when the online mode changed, so that the next size change is ignored.
        /// </summary>
        private bool _bOnlineModeChangedOnSizeChanged;

        private void OnPerspectiveActivated(object sender, PerspectiveActivatedEventArgs e)
        {
            // A perspective switch clears both suppression flags, so a pending login or logout no
            // longer swallows the next real user change.
            if (_bOnlineModeChangedOnColumnWidthsChanged)
            {
                _bOnlineModeChangedOnColumnWidthsChanged = false;
            }
            if (_bOnlineModeChangedOnSizeChanged)
            {
                _bOnlineModeChangedOnSizeChanged = false;
            }
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            if (_bOnlineModeChangedOnSizeChanged)
            {
                _bOnlineModeChangedOnSizeChanged = false;
                return;
            }

            // The stored widths are fetched here only to check that two columns are configured;
            // the values themselves are overwritten below, not applied.
            int[] widths = OptionsHelper.GetColumnWidths(_online);

            // if online mode changed no save options anymore
            if (_modelProvider != null)
            {
                // Only repairs widths when the control is wider than 80 pixels and either column
                // has shrunk below 40, so a narrow panel is left alone rather than split into
                // unusable halves.
                if (_propertyControl.Bounds.Width > 80 && widths.Length == 2)
                {
                    if (_propertyControl.ColumnWidths[0] < 40 || _propertyControl.ColumnWidths[1] < 40)
                    {
                        int width = _propertyControl.Bounds.Width;
                        // Splits the width evenly, giving any odd pixel to the second column: a
                        // width of 301 yields 150 and 151.
                        widths[0] = width / 2;
                        widths[1] = width - widths[0];

                        _propertyControl.ColumnWidths[0] = widths[0];
                        _propertyControl.ColumnWidths[1] = widths[1];

                        // Pushes the new column widths into the control's model so the repaired
                        // layout is drawn at once.
                        _propertyControl.UpdateModel();
                    }
                }
            }
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // Both flags are raised before the new widths are applied, so the column-width and
            // size events caused by the switch are not stored as user choices for the new mode.
            _bOnlineModeChangedOnColumnWidthsChanged = true;
            _bOnlineModeChangedOnSizeChanged = true;
            _online = true;
            // Loads the widths stored for online mode, or seeds that storage from the current
            // widths if none are stored yet.
            SetColumnConfiguration(true);
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            _bOnlineModeChangedOnColumnWidthsChanged = true;
            _bOnlineModeChangedOnSizeChanged = true;
            _online = false;
            SetColumnConfiguration(false);
        }

        private void SetColumnConfiguration(bool online)
        {
            int[] widths = OptionsHelper.GetColumnWidths(online);
            // A missing or malformed entry is replaced by the widths currently shown, so each mode
            // gets stored widths the first time it is entered.
            if (widths == null || widths.Length != 2)
            {
                OptionsHelper.SetColumnWidths(online, _propertyControl.ColumnWidths);
            }
            else
            {
                _propertyControl.ColumnWidths = widths;
            }
        }

        /// <summary>
        /// This handler is used to react to column width changes
        /// Save the column widths to the options storage.
        /// </summary>
        private void OnColumnWidthsChanged(object sender, EventArgs e)
        {
            // Skips exactly one change after a login or logout, because that change came from
            // loading the other mode's widths and must not overwrite the stored values.
            if (_bOnlineModeChangedOnColumnWidthsChanged)
            {
                _bOnlineModeChangedOnColumnWidthsChanged = false;
                return;
            }

            // if online mode changed no save options anymore
            if (this._modelProvider != null)
            {
                OptionsHelper.SetColumnWidths(_online, _propertyControl.ColumnWidths);
            }
        }

        /// <summary>
        /// This handler is used to react to property changes of the model.
        /// </summary>
        public void OnPropertiesChanged(object sender, PropertyModelEventArgs e)
        {
            if (this._ehChanged != null)
            {
                // Get the changed property nodes
                IPropertyNode[] changedNodes = e.PropertyNodes;
                // Copies the nodes into an array of the view's node type; CopyTo casts each
                // element and throws if a node does not implement that interface.
                IPropertyViewNode[] res = new IPropertyViewNode[changedNodes.Length];
                changedNodes.CopyTo(res, 0);
                PropertyViewModelEventArgs pvme = new PropertyViewModelEventArgs(res, e.Values);

                // ITreeTableViewEditor3 for updateing property modelchanging
                ITreeTableViewEditor tbe = _model.GetColumnEditor(1);
                // The editor of the value column decides whether the change should update the
                // model immediately; other editors use the event arguments built above.
                if (tbe is ITreeTableViewEditor3)
                {
                    ITreeTableViewEditor3 tbe3 = tbe as ITreeTableViewEditor3;
                    bool bUpdateModelChange = tbe3.ImmediateUpdate;
                    if (tbe is ITreeTableViewEditor4)
                    {
                        ITreeTableViewEditor4 tbe4 = tbe as ITreeTableViewEditor4;
                        // When the change came from ending an edit, the old value is written back
                        // to the single changed node and the immediate update is turned off, so
                        // the handler receives the change without the model already showing it.
                        if (tbe4.FromEndEdit)
                        {
                            tbe4.FromEndEdit = false;
                            // variable is needed because IndexerPropertyItem returns copy
                            object oldvalue = tbe4.OldValue;
                            // The old value is restored only for a single changed node; with
                            // several nodes there is no one value to put back.
                            if (changedNodes.Length == 1)
                            {
                                changedNodes[0].PropertyItem.DataObject = oldvalue;
                            }
                            bUpdateModelChange = false;
                        }
                    }
                    pvme = new PropertyViewModelEventArgs(res, e.Values, bUpdateModelChange);
                }

                // Invoke the event
                _ehChanged.Invoke(new object[] { this, pvme });
            }
        }
        /// <summary>
        /// Called when a dialog is closed.
        /// </summary>
        public void OnDialogClosed(object sender, PELTELOR.ElreVia.PropertyView.Controls.PropertyModelEventArgs e)
        {
            // Builds a throwaway color editor only to read its custom colors and store them in the
            // options under this view's option key.
            ColorTreeTableViewEditor colorEditor = new ColorTreeTableViewEditor(false, false, true);
            if (colorEditor.CustomColors != null)
            {
                OptionsHelper.SetColorEditorCustomColors(OPTION_GUID, colorEditor.CustomColors);
            }
        }

        /// <summary>
        /// Check if this object equals an another object.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Every property view counts as equal to every other, matching the hash code below,
            // which is the same for all instances of the type.
            return obj is PropertyView;
        }
        /// <summary>
        /// Get the hash code of this instance.
        /// </summary>
        /// <returns>The hash code of this instance.</returns>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        #region IView Members

        /// <summary>
        /// Returns the internal control that is shown when the view is activated.
        /// </summary>
        public Control Control
        {
            get { return(this); }
        }

        /// <summary>
        /// Returns all internal controls that must be handled by the frames dock manager
        /// to manage activation and deactivation of the view..
        /// </summary>
        public Control[] Panes
        {
            get { return(new Control[] { _propertyControl }); }
        }

        /// <summary>
        /// Returns the display name for the view
        /// </summary>
        public string Caption
        {
            get { return(Strings.PropertyView_Name); }
        }

        /// <summary>
        /// Returns the description of the container page.
        /// </summary>
        public string Description
        {
            get { return(Caption); }
        }

        /// <summary>
        /// Returns the small 16x16 icon.
        /// </summary>
        public Icon SmallIcon
        {
            get { return (Strings.PropertyViewSmall); }
        }

        /// <summary>
        /// Returns the large 32x32 icon.
        /// </summary>
        public Icon LargeIcon
        {
            get { return(SmallIcon); }
        }

        #region Standard Command Members

        private static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        private static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        private static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        private static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
        internal static readonly Guid OPTION_GUID = new Guid("{51F0B2B4-504E-4790-AFD5-A15C12763EF7}");

        /// <summary>
        /// Called before executing a standard command to determine if the command can be
        /// executed.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            IEditorView ev = _modelProvider as IEditorView;

            // Undo and redo are forwarded to the provider when it is an editor view; without one
            // they fall through and return false.
            if (commandGuid == GUID_EDITUNDO || commandGuid == GUID_EDITREDO)
            {
                if (ev != null)
                    return ev.CanExecuteStandardCommand(commandGuid);
            }

            if (commandGuid == GUID_EDITCUT)
                return this.CanCut;
            if (commandGuid == GUID_EDITCOPY)
                return this.CanCopy;
            if (commandGuid == GUID_EDITPASTE)
                return this.CanPaste;
            if (commandGuid == GUID_EDITDELETE)
                return this.CanDelete;
            if (commandGuid == GUID_EDITSELECTALL)
                return this.CanSelectAll;

            return false;
        }

        /// <summary>
        /// Called to execute a standard command.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            IEditorView ev = _modelProvider as IEditorView;

            // Undo and redo do not return after forwarding; they also reach the chain below, which
            // matches none of them.
            if (commandGuid == GUID_EDITUNDO || commandGuid == GUID_EDITREDO)
            {
                if (ev != null)
                    ev.ExecuteStandardCommand(commandGuid);
            }

            if (commandGuid == GUID_EDITCUT)
                this.Cut();
            else if (commandGuid == GUID_EDITCOPY)
                this.Copy();
            else if (commandGuid == GUID_EDITPASTE)
                this.Paste();
            else if (commandGuid == GUID_EDITDELETE)
                this.Delete();
            else if (commandGuid == GUID_EDITSELECTALL)
                this.SelectAll();
        }

        #endregion

        /// <summary>
        /// Returns the default docking position.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return(DockingPosition.Bottom); }
        }

        /// <summary>
        /// Returns the possible docking positions.
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get { return(DockingPosition.All); }
        }

        #endregion

        #region Property Handling

        /// <summary>
        /// Initializes the view control.
        /// </summary>
        public void SetPropertyModelProvider(object propertyModelProvider)
        {
            IPropertyViewModelProvider provider = propertyModelProvider as IPropertyViewModelProvider;
            _modelProvider = provider;

            IPropertyViewModelProvider2 provider2 = provider as IPropertyViewModelProvider2;
            if (provider2 != null)
            {
                _propertyControl.SortByCategory = provider2.CategoryFilter;
                _propertyControl.ShowExpert = provider2.ShowExpert;
            }
        }

        /// <summary>
        /// Updates the model from the external property controls.
        /// </summary>
        public void UpdateModel()
        {
            _propertyControl.UpdateModel();
        }

        /// <summary>
        /// Changes the selection of the property view.
        /// </summary>
        public void ChangeSelection(object[] nodes)
        {
            //Extract property nodes
            IPropertyNode[] propNodes = new IPropertyNode[nodes.Length];
            nodes.CopyTo(propNodes, 0);
            _propertyControl.ChangeSelection(propNodes);
        }

        /// <summary>
        /// Returns the property model provider registered.
        /// </summary>
        /// <returns>The property model provider if any.</returns>
        public object GetPropertyModelProvider()
        {
            return _modelProvider;
        }

        /// <summary>
        /// Changes the selection of the property view.
        /// </summary>
        public void ChangeSelection(IPropertyViewNode[] nodes)
        {
            //Extract property nodes
            IPropertyNode[] propNodes = new IPropertyNode[nodes.Length];
            nodes.CopyTo(propNodes, 0);
            _propertyControl.ChangeSelection(propNodes);
        }

        #region Event Handling

        /// <summary>
        /// Event invoked when a property is changed.
        /// </summary>
        public event PropertyViewModelEventHandler ChangedViewProperties
        {
            add { _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value); }
            remove { _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value); }
        }

        private WeakMulticastDelegate _ehChanged;


        /// <summary>
        /// Event invoked when the property view is double clicked.
        /// </summary>
        public event EventHandler<PropertyViewMouseEventArgs> DoubleClicked
        {
            add { _ehDoubleClicked = WeakMulticastDelegate.CombineUnique(_ehDoubleClicked, value); }
            remove { _ehDoubleClicked = WeakMulticastDelegate.Remove(_ehDoubleClicked, value); }
        }

        private WeakMulticastDelegate _ehDoubleClicked;

        /// <summary>
        /// Event invoked when the right mouse button is clicked inside the property view.
        /// </summary>
        public event EventHandler<PropertyViewMouseEventArgs> RightClicked
        {
            add { _ehRightClicked = WeakMulticastDelegate.CombineUnique(_ehRightClicked, value); }
            remove { _ehRightClicked = WeakMulticastDelegate.Remove(_ehRightClicked, value); }
        }

        private WeakMulticastDelegate _ehRightClicked;
        #endregion

        /// <summary>
        /// Returns the selected nodes from the property view.
        /// </summary>
        public IPropertyViewNode[] GetSelectedNodes()
        {
            // Without a provider there is nothing shown to select, so an empty array is returned
            // instead of the control's selection.
            if (_modelProvider != null)
            {
                IPropertyNode[] nodes = this._propertyControl.GetSelectedNodes();
                IPropertyViewNode[] res = new IPropertyViewNode[nodes.Length];
                nodes.CopyTo(res, 0);
                return(res);
            }
            return(new IPropertyViewNode[0]);
        }

        /// <summary>
        /// Set the edit position offset.
        /// </summary>
        public void SetEditPositionOffset(IPropertyViewNode node, int nIndex, long lPositionOffset, bool bCancelEdit)
        {
            _propertyControl.SetEditPositionOffset((IPropertyNode)node, nIndex, lPositionOffset, bCancelEdit);
        }

        /// <summary>
        /// Returns the edit position offset.
        /// </summary>
        public long GetEditPositionOffset(IPropertyViewNode viewNode, int nIndex)
        {
            return _propertyControl.GetEditPositionOffset((IPropertyNode)viewNode, nIndex);
        }

        /// <summary>
        /// Checks the current editor view in front to update the property grid if there is a changed editor.
        /// </summary>
        public void CheckEditorViewInFront()
        {
            // Runs the same check as the timer tick immediately, instead of waiting up to the 250
            // ms timer interval.
            this.OnTimer(null, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the editor view in front.
        /// </summary>
        public IEditorView ParentEditor
        {
            get { return _editorViewInFront; }
        }

        #endregion

        #region IPropertyModelProvider Members

        /// <summary>
        /// Returns the model provider name.
        /// </summary>
        public string ProviderName
        {
            get
            {
                if (_modelProvider != null)
                {
                    return _modelProvider.ProviderName;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns the property model provided.
        /// </summary>
        public PELTELOR.ElreVia.PropertyView.Controls.IPropertyModel PropertyModel
        {
            get { return(_model); }
        }


        /// <summary>
        /// Returns the property root.
        /// </summary>
        public PELTELOR.ElreVia.PropertyView.Controls.IPropertyNode[] PropertyRootNodes
        {
            get 
            {
                // Providers meant for the other property view are filtered out, so this view shows
                // nothing for them.
                if (_modelProvider != null && CanEditPropertyModel(_modelProvider))
                {
                    IPropertyViewNode[] propNodes = _modelProvider.PropertyRootNodes;
                    // Only the first node's type is checked; the copy below still casts every node
                    // and throws if a later one does not implement the interface.
                    if (propNodes.Length > 0 && propNodes[0] is PELTELOR.ElreVia.PropertyView.Controls.IPropertyNode)
                    {
                        PELTELOR.ElreVia.PropertyView.Controls.IPropertyNode[] res = new PELTELOR.ElreVia.PropertyView.Controls.IPropertyNode[propNodes.Length];
                        propNodes.CopyTo(res, 0);
                        return res;
                    }
                }
                return new PELTELOR.ElreVia.PropertyView.Controls.IPropertyNode[0];
            }
        }


        /// <summary>
        /// Returns a custom property compare function if needed.
        /// </summary>
        public PELTELOR.ElreVia.PropertyView.Controls.IPropertyComparer PropertyComparer
        {
            get { return(null); }
        }


        /// <summary>
        /// Returns a custom property filter function.
        /// </summary>
        public PELTELOR.ElreVia.PropertyView.Controls.IPropertyFilter PropertyFilter
        {
            get { return(null); }
        }

        /// <summary>
        /// Event invoked when a property is changed.
        /// </summary>
        public event PELTELOR.ElreVia.PropertyView.Controls.PropertyModelEventHandler ChangedProperties;

        private void UseChangedProperties()
        {
            if (ChangedProperties != null)
            {
                ChangedProperties(this, null);
            }
        }

        #endregion

        /// <summary>
        /// Returns the node expansion type.
        /// </summary>
        public PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType ExpansionType
        {
            get 
            {
                // Providers implementing the typed interface answer directly; otherwise the value
                // is requested by name through the generic XML call, defaulting to None.
                IPropertyViewModelProvider3 modelProvider3 = _modelProvider as IPropertyViewModelProvider3;
                if (modelProvider3 != null)
                {
                    switch (modelProvider3.ExpansionType)
                    {
                        case PropertyViewNodeExpansionType.EXPAND_ALL:
                            return (PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_ALL);
                        case PropertyViewNodeExpansionType.COLLAPSE_ALL:
                            return (PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.COLLAPSE_ALL);
                        case PropertyViewNodeExpansionType.EXPAND_AS_BEFORE:
                            return (PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_AS_BEFORE);
                        default:
                            return (PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_ALL);
                    }
                }
                else
                {
                    PropertyViewNodeExpansionType expansionType = PropertyViewNodeExpansionType.EXPAND_ALL;
                    if (_modelProvider is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetExpansionType"))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_INPUT));

                        // The reply's root text is read as an integer and cast to the enum;
                        // unknown numbers fall to the default branch and map to None.
                        expansionType = (PropertyViewNodeExpansionType)XmlConvert.ToInt32(((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("GetExpansionType", doc).DocumentElement.InnerText);
                    }
                    switch (expansionType)
                    {
                        case PropertyViewNodeExpansionType.EXPAND_ALL:
                            return (PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_ALL);
                        case PropertyViewNodeExpansionType.COLLAPSE_ALL:
                            return (PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.COLLAPSE_ALL);
                        case PropertyViewNodeExpansionType.EXPAND_AS_BEFORE:
                            return (PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_AS_BEFORE);
                        default:
                            return (PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_ALL);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a persistence guid.
        /// </summary>
        public Guid PersistenceGuid
        {
            get
            {
                IPropertyViewModelProvider3 modelProvider3 = _modelProvider as IPropertyViewModelProvider3;
                if (modelProvider3 != null)
                {
                    return modelProvider3.PersistenceGuid;
                }
                else
                {
                    // Stays empty when the provider offers neither the typed interface nor the
                    // named function.
                    Guid persistenceGuid = Guid.Empty;
                    if (_modelProvider is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetPersistenceGuid"))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_INPUT));

                        persistenceGuid = XmlConvert.ToGuid(((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("GetPersistenceGuid", doc).DocumentElement.InnerText);
                    }
                    return persistenceGuid;
                }
            }
        }
        /// <summary>
        /// Retrieves a list of expanded node identifiers.
        /// </summary>
        /// <param name="persistenceGuid">The persistence guid identifying which node expansions to retrieve.</param>
        public string[] GetExpandedNodes(System.Guid persistenceGuid)
        {
            IPropertyViewModelProvider3 modelProvider3 = _modelProvider as IPropertyViewModelProvider3;
            if (modelProvider3 != null)
            {
                return modelProvider3.GetExpandedNodes(persistenceGuid);
            }
            else
            {
                // Null when no route to the provider exists, unlike the empty array returned from
                // an empty reply list.
                string[] expandedNodes = null;
                if (_modelProvider is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetExpandedNodes"))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_INPUT));
                    doc.DocumentElement.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                    // Request document shape: Input holding a single Value element with the guid
                    // in its text.
                    doc.DocumentElement[PropertyViewXmlConstants.TAG_VALUE].InnerText = XmlConvert.ToString(persistenceGuid);

                    XmlDocument doc1 = ((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("GetExpandedNodes", doc);
                    expandedNodes = ReadStringListFromXmlElement(doc1.DocumentElement);
                }
                return expandedNodes;
            }
        }

        /// <summary>
        /// Sets a list of expanded node identifiers.
        /// </summary>
        /// <param name="persistenceGuid">The persistence guid identifying which node expansions to set.</param>
        /// <param name="expandedNodes">A list of expanded node identifiers.</param>
        public void SetExpandedNodes(System.Guid persistenceGuid, string[] expandedNodes)
        {
            IPropertyViewModelProvider3 modelProvider3 = _modelProvider as IPropertyViewModelProvider3;
            if (modelProvider3 != null)
            {
                modelProvider3.SetExpandedNodes(persistenceGuid, expandedNodes);
            }
            else
            {
                if (_modelProvider is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("SetExpandedNodes"))
                {
                    XmlDocument doc = new XmlDocument();
                    XmlElement input = doc.CreateElement(PropertyViewXmlConstants.TAG_INPUT);
                    XmlElement persistenceGuidElement = doc.CreateElement(PropertyViewXmlConstants.TAG_PERSISTENCEGUID);
                    // The guid is the element's text with an empty Value child appended after it,
                    // so the request layout differs from the one sent by the getters.
                    persistenceGuidElement.InnerText = System.Xml.XmlConvert.ToString(persistenceGuid);
                    persistenceGuidElement.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                    input.AppendChild(persistenceGuidElement);
                    XmlElement expandedNodesElement = doc.CreateElement(PropertyViewXmlConstants.TAG_EXPANDEDNODES);
                    // An expandedNodes of null throws in the loop of AddStringListToXmlElement.
                    AddStringListToXmlElement(doc, expandedNodesElement, expandedNodes);
                    input.AppendChild(expandedNodesElement);
                    doc.AppendChild(input);

                    ((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("SetExpandedNodes", doc);
                }
            }
        }

        /// <summary>
        /// Returns the default category.
        /// </summary>
        public string DefaultCategory
        {
            get { return (_modelProvider as IPropertyViewModelProvider2)?.DefaultCategory ?? ""; }
        }

        #region IPropertyViewEx5 Members
        /// <summary>
        /// Returns the topmost node under path persistenceGuid.
        /// </summary>
        public string GetTopmostNode(Guid persistenceGuid)
        {
            string stUniqueIdentifier = string.Empty;
            IGenericInterfaceExtensionProvider interfaceProvider = _modelProvider as IGenericInterfaceExtensionProvider;
            if (interfaceProvider != null && interfaceProvider.IsFunctionAvailable("GetTopmostNode"))
            {
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_INPUT));
                doc.DocumentElement.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                doc.DocumentElement[PropertyViewXmlConstants.TAG_VALUE].InnerText = XmlConvert.ToString(persistenceGuid);

                XmlDocument doc1 = interfaceProvider.CallFunction("GetTopmostNode", doc);
                // The identifier travels name-encoded and is decoded here, mirroring EncodeName in
                // SetTopmostNode.
                stUniqueIdentifier = XmlConvert.DecodeName(doc1.DocumentElement.InnerText);
            }
            return stUniqueIdentifier;
        }

        /// <summary>
        /// Sets the topmost node under path persistenceGuid.
        /// </summary>
        public void SetTopmostNode(Guid persistenceGuid, string stUniqueIdentifier)
        {
            IGenericInterfaceExtensionProvider interfaceProvider = _modelProvider as IGenericInterfaceExtensionProvider;
            if (interfaceProvider != null && interfaceProvider.IsFunctionAvailable("SetTopmostNode"))
            {
                XmlDocument doc = new XmlDocument();
                XmlElement input = doc.CreateElement(PropertyViewXmlConstants.TAG_INPUT);
                XmlElement persistenceGuidElement = doc.CreateElement(PropertyViewXmlConstants.TAG_PERSISTENCEGUID);
                persistenceGuidElement.InnerText = XmlConvert.ToString(persistenceGuid);
                persistenceGuidElement.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                input.AppendChild(persistenceGuidElement);
                XmlElement topmostNodeElement = doc.CreateElement(PropertyViewXmlConstants.TAG_TOPMOSTNODE);
                // Encoded so any identifier survives as element text in the same form
                // GetTopmostNode decodes.
                topmostNodeElement.InnerText = XmlConvert.EncodeName(stUniqueIdentifier);
                topmostNodeElement.AppendChild(doc.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                input.AppendChild(topmostNodeElement);
                doc.AppendChild(input);

                interfaceProvider.CallFunction("SetTopmostNode", doc);
            }
        }
        #endregion

         
        /// <summary>
        /// Adds a string list to an XML element.
        /// </summary>
        /// <param name="document">The document the element belongs to.</param>
        /// <param name="element">The element to add the string list to.</param>
        /// <param name="strings">The strings to add.</param>
        private void AddStringListToXmlElement(XmlDocument document, XmlElement element, string[] strings)
        {
            XmlElement stringListElement = document.CreateElement(PropertyViewXmlConstants.TAG_STRINGLIST);
            foreach (string stElement in strings)
            {
                XmlElement stringElement = document.CreateElement(PropertyViewXmlConstants.TAG_STRING);
                stringElement.InnerText = stElement;
                stringListElement.AppendChild(stringElement);
            }
            element.AppendChild(stringListElement);
        }

        /// <summary>
        /// Reads a string list from an XML element.
        /// </summary>
        /// <param name="element">The element to read the string list from.</param>
        private string[] ReadStringListFromXmlElement(XmlElement element)
        {
            List<string> strings = new List<string>();
            // Collects String elements at any depth below the given element, in document order; an
            // element with none yields an empty array.
            foreach (XmlElement stringElement in element.GetElementsByTagName(PropertyViewXmlConstants.TAG_STRING))
            {
                strings.Add(stringElement.InnerText);
            }
            return strings.ToArray();
        }

        #region class PropertyView
        /// <summary>
        /// Specifies if the application is online.
        /// </summary>
        bool _online;

        #endregion

        #region private load and save options

        private const int EXPAND_ALL = 0;
        private const int COLLAPSE_ALL = 1;
        private const int EXPAND_AS_BEFORE = 2;

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// The property view control
        /// </summary>
        PELTELOR.ElreVia.PropertyView.Controls.PropertyControl _propertyControl;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyView));
            this._propertyControl = new PELTELOR.ElreVia.PropertyView.Controls.PropertyControl();
            this._timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // _propertyControl
            // 
            this._propertyControl.ColumnWidths = new int[] {
        135,
        15};
            resources.ApplyResources(this._propertyControl, "_propertyControl");
            this._propertyControl.Name = "_propertyControl";
            this._propertyControl.PropertyModelProvider = null;
            this._propertyControl.ShowExpert = false;
            this._propertyControl.SortAscending = true;
            this._propertyControl.SortByCategory = "";
            this._propertyControl.SortByType = true;
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            this._timer.Interval = 250;
            this._timer.Tick += new System.EventHandler(this.OnTimer);
            // 
            // PropertyView
            // 
            this.Controls.Add(this._propertyControl);
            this.Name = "PropertyView";
            this.ResumeLayout(false);

        }

        #endregion



        void OnControlPropertiesChanged(object sender, PropertyModelEventArgs e)
        {
            OnPropertiesChanged(sender, e);
        }

        #region IInputAssistantTarget Members

        bool CanCut
        {
            get { return (_propertyControl.GetSelectedNodes().Length > 0); }
        }

        void Cut()
        {
            // Cutting copies the first selected value to the clipboard and then clears every
            // selected value.
            Copy();
            Delete();
        }

        bool CanCopy
        {
            get { return (_propertyControl.GetSelectedNodes().Length > 0); }
        }

        void Copy()
        {
            string data = string.Empty;
            IPropertyNode[] nodes = _propertyControl.GetSelectedNodes();
            if (nodes.Length > 0)
            {
                // Only the first selected node's value column is copied; a null value leaves an
                // empty string on the clipboard.
                data += ((ITreeTableNode)nodes[0]).GetValue(1)?.ToString();
                // The second argument keeps the data on the clipboard after the application exits.
                System.Windows.Forms.Clipboard.SetDataObject(data, true);
            }
        }

        bool CanPaste
        {
            get
            {
                // Clipboard access can throw, for instance when another process holds it, so any
                // failure just disables paste.
                try
                {
                    System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
                    return (data != null && data.GetDataPresent(System.Windows.Forms.DataFormats.StringFormat));
                }
                catch
                {
                    return false;
                }
            }
        }

        void Paste()
        {
            System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
            if (data != null && data.GetDataPresent(System.Windows.Forms.DataFormats.StringFormat))
            {
                string strData = data.GetData(System.Windows.Forms.DataFormats.StringFormat) as string;
                if (strData != null)
                {
                    // Nodes of other types in the selection are skipped; each remaining node gets
                    // this view's model attached before its value is set so the change goes
                    // through the model.
                    foreach (PropertyViewNode node in _propertyControl.GetSelectedNodes().OfType<PropertyViewNode>())
                    {
                        if (node.Model == null)
                            node.Model = _model;
                        node.SetValue(1, strData);
                    }
                }
            }
        }

        bool CanDelete
        {
            get { return (_propertyControl.GetSelectedNodes().Length > 0); }
        }

        void Delete()
        {
            foreach (PropertyViewNode node in _propertyControl.GetSelectedNodes().OfType<PropertyViewNode>())
            {
                if (node.Model == null)
                    node.Model = _model;
                // Deleting writes an empty string into the value column of each selected node of
                // this view's node type.
                node.SetValue(1, "");
            }
        }

        bool CanSelectAll
        {
            // Select all is offered only when there is more than one node.
            get { return (_propertyControl.GetNodeCount() > 1); }
        }

        void SelectAll()
        {
            _propertyControl.SelectAll();
        }
        #endregion Copy & Paste

        #region class PropertyView

        /// <summary>
        /// The view which is really in front to compare with the active view or visu that the ProvidedPropertyView switches to
        /// </summary>
        IEditorView _editorViewInFront;

        /// <summary>
        /// Handle the timer tick event of the view. This method is used to determine the editor
        /// view in front to update the property grid.
        /// </summary>    
        /// <param name="sender">Contains a reference to the control/object that raised the event.</param>
        /// <param name="e">Contains the event data.</param>
        void OnTimer(object sender, System.EventArgs e)
        {
            IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
            Control activeControl = view?.Panes?.FirstOrDefault(p => p.ContainsFocus);

            // Switches provider when the front editor changes, or when focus moved to a different
            // pane of it; a pane losing focus alone does not trigger a switch.
            if (view != _editorViewInFront || (activeControl != null && _activePane != activeControl))
            {
                UpdatePropertyViewModelProvider(view, activeControl);
            }
        }

        /// <summary>
        /// Called to determine if the control can be accepted as a property model provider.
        /// </summary>
        internal static bool CanEditPropertyModel(object control)
        {
            // A provider supporting the other property view is refused here even if it also
            // implements this view's provider interface.
            return control is IPropertyViewModelProvider && !(control is IPropertyView2Support);
        }

        /// <summary>
        /// Updates the property view model provider by checking if the active control can be updated.
        /// </summary>
        /// <param name="editorViewInFront">The current in front editorview.</param>
        internal void UpdatePropertyViewModelProvider(IEditorView editorViewInFront, Control activePane)
        {
            _editorViewInFront = editorViewInFront;
            _activePane = activePane;
            // The current category filter is handed back to the old provider before it is
            // released, so it can be restored when that provider returns.
            IPropertyViewModelProvider2 modelProviderEx = _modelProvider as IPropertyViewModelProvider2;
            if (modelProviderEx != null)
            {
                modelProviderEx.CategoryFilter = _propertyControl.SortByCategory;
            }
            this._modelProvider = null;
            _propertyControl.ShowExpert = false;
            _propertyControl.SortByCategory = "";

            // A focused pane that can provide properties takes precedence over the editor view
            // itself.
            if (CanEditPropertyModel(_activePane))
            {
                this.SetPropertyModelProvider(_activePane);
            }
            else if (CanEditPropertyModel(editorViewInFront))
            {
                this.SetPropertyModelProvider(editorViewInFront);
            }
            else if (PropertyView2.PropertyView2.CanEditPropertyModel(_activePane) || PropertyView2.PropertyView2.CanEditPropertyModel(editorViewInFront))
            {
                // If only the other property view can edit this selection, the display switches to
                // that view.
                Utilities.SwitchView(this, APEnvironment.Engine.Frame.GetViews().FirstOrDefault(v => v is PropertyView2.PropertyView2));
            }

            if (_modelProvider != null)
            {
                // Reapplies the widths of the current mode, since SetColumnConfiguration is the
                // only place stored widths are loaded.
                this.SetColumnConfiguration(_online);
            }
            UpdateModel();
        }
        #endregion

        #region IInputAssistantTarget Members

        IInputAssistantTarget CurrentEditorAsInputAssistantTarget
        {
            get
            {
                IPropertyNode[] selectedNodes = _propertyControl.GetSelectedNodes();
                if (selectedNodes != null && selectedNodes.Length == 1)
                {
                    IPropertyItem propertyItem = selectedNodes[0].PropertyItem;
                    // An input assistant is offered only for a single selected item without an
                    // object wrapper and with an editor factory; a new editor is created on every
                    // access.
                    if (propertyItem.ObjectWrapper == null && propertyItem.EditorFactory != null)
                    {
                        ITreeTableViewEditor editor = propertyItem.EditorFactory.CreateTreeTableViewEditor(propertyItem.EditorGuid);
                        if (editor is IInputAssistantTarget)
                        {
                            return editor as IInputAssistantTarget;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the formatter to format the input assistant dialog used in function block calls.
        /// </summary>
        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }

                return this.CurrentEditorAsInputAssistantTarget.FunctionBlockArgumentsFormatter;
            }
        }


        /// <summary>
        /// Acquires all input assistant categories registered.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            if (CurrentEditorAsInputAssistantTarget == null)
            {
                return null;
            }

            IInputAssistantTarget inputAssistantTarget = this.CurrentEditorAsInputAssistantTarget;
            return inputAssistantTarget.GetInputAssistantCategories();
        }


        /// <summary>
        /// Called when the input assistant has terminated.
        /// </summary>
        public void InputAssistantCompleted(string stText)
        {
            if (stText != null && CurrentEditorAsInputAssistantTarget != null)
            {
                IPropertyNode[] selectedNodes = _propertyControl.GetSelectedNodes();
                if (selectedNodes.Length == 1 && selectedNodes[0] is PELTELOR.ElreVia.PropertyView2.ITreeTableNode)
                {
                    PELTELOR.ElreVia.PropertyView2.ITreeTableNode selectedNode = (PELTELOR.ElreVia.PropertyView2.ITreeTableNode)selectedNodes[0];
                    // Only writes when the text differs from the shown value, so completing
                    // without a change raises no property change; a null value in the column
                    // counts as differing.
                    if (selectedNode.GetValue(1)?.ToString() != stText && selectedNode is PropertyViewNode)
                    {
                        PropertyViewNode propertyViewNode = (PropertyViewNode)selectedNode;
                        if (propertyViewNode.Model == null)
                            propertyViewNode.Model = _model;
                        selectedNode.SetValue(1, stText);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the formatter to format the input assistant dialog used in action calls.
        /// </summary>
        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return this.CurrentEditorAsInputAssistantTarget.ActionArgumentsFormatter;
            }
        }


        /// <summary>
        /// Returns the formatter to format the input assistant dialog used in program calls.
        /// </summary>
        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return this.CurrentEditorAsInputAssistantTarget.ProgramArgumentsFormatter;
            }
        }


        /// <summary>
        /// Returns if the input assistant is enabled at the moment.
        /// </summary>
        public bool IsEnabled
        {
            get { return CurrentEditorAsInputAssistantTarget != null; }
        }


        /// <summary>
        /// Returns the formatter to format the input assistant dialog used in method calls.
        /// </summary>
        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return this.CurrentEditorAsInputAssistantTarget.MethodArgumentsFormatter;
            }
        }
        /// <summary>
        /// Returns the formatter to format the input assistant dialog used in function calls.
        /// </summary>
        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return this.CurrentEditorAsInputAssistantTarget.FunctionArgumentsFormatter;
            }
        }

        #endregion

        private string FindOnlineHelpOfNodeRecursive(OnlineHelpCheckDelegate callback)
        {
            // The callback is invoked for every item on the path, so it must not be null.
            System.Diagnostics.Debug.Assert(callback != null, "callback != null");

            IPropertyNode[] selectedNode = _propertyControl.GetSelectedNodes();

            // Starts from the first selected node and walks up through its parents until an item
            // returns a non-empty help value.
            if ((selectedNode != null) && (selectedNode.Length != 0))
            {
                IPropertyNode node = selectedNode[0];

                while (node != null)
                {
                    IPropertyViewItem2 item = node.PropertyItem as IPropertyViewItem2;

                    if (item != null)
                    {
                        string s = callback(item);

                        if (!string.IsNullOrEmpty(s))
                        {
                            return s;
                        }
                    }

                    node = node.ParentNode;
                }
            }

            return null;
        }


        private IHasAssociatedOnlineHelpTopic GetParentAsOnlineHelperProviderIf()
        {
            IPropertyViewModelProvider4 modelProvider4 = _modelProvider as IPropertyViewModelProvider4;

            IHasAssociatedOnlineHelpTopic currentModelProvider = _modelProvider as IHasAssociatedOnlineHelpTopic;

            // Use the parent only if its implement the IHasAssociatedOnlineHelpTopic interface and if the parent should use online help
            if (currentModelProvider != null && modelProvider4 != null && modelProvider4.UseProviderOnlineHelp)
            {
                return currentModelProvider;
            }
            return null;
        }


        #region IHasAssociatedOnlineHelpTopic Members


        /// <summary>
        /// Returns the Associated Online Help Keyword.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            string s = FindOnlineHelpOfNodeRecursive(
                delegate(IPropertyViewItem2 item) { return (item.OnlineHelpKeyword); }
                );

            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }

            IHasAssociatedOnlineHelpTopic parentAsOnlineHelper = GetParentAsOnlineHelperProviderIf();
            if (parentAsOnlineHelper != null)
            {
                return parentAsOnlineHelper.GetOnlineHelpKeyword();
            }

            return null;
        }


        /// <summary>
        /// Returns the Associated Online Help URL.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            string s = FindOnlineHelpOfNodeRecursive(
                delegate(IPropertyViewItem2 item) { return (item.OnlineHelpURL); }
                );

            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }

            IHasAssociatedOnlineHelpTopic parentAsOnlineHelper = GetParentAsOnlineHelperProviderIf();
            if (parentAsOnlineHelper != null)
            {
                return parentAsOnlineHelper.GetOnlineHelpUrl();
            }

            return null;
        }

        #endregion

        public bool SaveEditor
        {
            get
            {
                // Saving is the default; a provider implementing the conditional interface can
                // veto it.
                bool saveEditor = true;
                IPropertyViewModelProviderSaveWhenFocusedConditionally modelProviderSaveWhenFocusedConditionally = _modelProvider as IPropertyViewModelProviderSaveWhenFocusedConditionally;
                if (modelProviderSaveWhenFocusedConditionally != null)
                {
                    saveEditor = modelProviderSaveWhenFocusedConditionally.SaveEditor(this);
                }
                return saveEditor;
            }
        }
    }
    #endregion
}
