/*
 * Shows and edits the properties of whichever front editor, or focused pane of it, can act as a
 * property-view model provider, inside a dockable WinForms view. A 250 ms timer compares the
 * frame's front editor and the pane that holds focus with the last ones seen. On a change,
 * UpdatePropertyViewModelProvider swaps the provider and refreshes the embedded PropertyControl,
 * or hands over to the classic PropertyView when only that view can serve the source. The view is
 * itself the control's model provider: it forwards root nodes, expansion type, persistence guid,
 * expanded nodes and topmost node, either through typed provider interfaces or as XML calls
 * through IGenericInterfaceExtensionProvider. Column widths are kept separately for online and
 * offline through OptionsHelper, and property changes, clicks, edit commands and input-assistant
 * results are relayed between the control, its selected nodes and weakly held subscribers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView2
{
    using Controls = PELTELOR.ElreVia.PropertyView.Controls;

    /// <summary>
    /// The type GUID and two help-topic attributes are attached to the view type. IView lets the
    /// frame dock it, and the control's model-provider interface lets the embedded PropertyControl
    /// pull all its data from this instance.
    /// </summary>
    [TypeGuid("{7c4f9f6b-6e1a-4c35-88b3-f6f9714535ad}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_view_element_properties.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/element_properties_editor.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Designer generated winforms code and required interfaces lead to high coupling by design")]
    public sealed class PropertyView2 : UserControl, IView, IPropertyViewEx5, IInputAssistantTarget, IPropertyModelProvider4, IHasAssociatedOnlineHelpTopic, ISaveEditorWhenFocusedConditionally
    {
        #region Fields
        /// <summary>
        /// One model for the lifetime of the view, handed to the control through PropertyModel.
        /// Paste, delete and input-assistant completion attach it to any selected node whose Model
        /// is still null before writing a value.
        /// </summary>
        private readonly PropertyViewModel _model;
        /// <summary>
        /// Current source of property nodes. It is null when neither the focused pane nor the front
        /// editor qualifies; then root nodes and selections are reported empty and column widths
        /// are not saved.
        /// </summary>
        private IPropertyViewModelProvider _modelProvider;
        /// <summary>
        /// Front editor recorded at the last provider switch, compared by reference on every timer
        /// tick and exposed as ParentEditor; it need not be the object that supplies the nodes.
        /// </summary>
        private IEditorView _editorViewInFront;
        /// <summary>
        /// Focused pane recorded at the last switch. OnTimer only treats a different non-null pane
        /// as a change, so focus leaving every pane keeps this value.
        /// </summary>
        private Control _activePane;
        /// <summary>
        /// Subscriber lists for ChangedViewProperties, DoubleClicked and RightClicked; the add
        /// accessors use CombineUnique, so a handler added twice is stored once.
        /// </summary>
        private WeakMulticastDelegate _ehChanged;
        private WeakMulticastDelegate _ehDoubleClicked;
        private WeakMulticastDelegate _ehRightClicked;
        /// <summary>
        /// Set on login and logout; each is cleared by the first matching event or by a perspective
        /// activation, so the width change or resize caused by loading the other mode's widths is
        /// neither saved nor re-split.
        /// </summary>
        private bool _bOnlineModeChangedOnColumnWidthsChanged;
        private bool _bOnlineModeChangedOnSizeChanged;
        /// <summary>
        /// Chooses which of the two stored width sets (online or offline) OnSizeChanged,
        /// OnColumnWidthsChanged and UpdatePropertyViewModelProvider read or write.
        /// </summary>
        private bool _online;
        /// <summary>
        /// Integer codes expected in the text of the XML reply to "GetExpansionType"; ExpansionType
        /// maps them onto the control's enum.
        /// </summary>
        private const int EXPAND_ALL = 0;
        private const int COLLAPSE_ALL = 1;
        private const int EXPAND_AS_BEFORE = 2;
        private PELTELOR.ElreVia.PropertyView.Controls.PropertyControl _propertyControl;
        /// <summary>
        /// Enabled with a 250 ms interval in InitializeComponent, so polling starts as soon as the
        /// view is constructed.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Options key under which OnDialogClosed stores the color editor's custom colors.
        /// </summary>
        internal static readonly Guid OPTION_GUID = new Guid("{51F0B2B4-504E-4790-AFD5-A15C12763EF7}");
        #endregion

        #region Construction and Destruction
        public PropertyView2()
        {
            // Must run first, since every subscription below targets the _propertyControl instance
            // created there.
            InitializeComponent();
            _model = new PropertyViewModel();
            // register event handler at our control
            _propertyControl.PropertyModelProvider = this;
            // Lets user-dragged column widths be persisted per mode in OnColumnWidthsChanged.
            _propertyControl.ColumnWidthsChanged += OnColumnWidthsChanged;
            // register event handler at the _model
            _model.ChangedProperties += OnPropertiesChanged;
            _model.DialogClosed += OnDialogClosed;

            // register event handler at our control
            _propertyControl.SizeChanged += OnSizeChanged;
            _propertyControl.DoubleClicked += OnMouseDoubleClicked;
            _propertyControl.RightClicked += OnMouseClicked;

            // global event handler
            APEnvironment.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
            // The frame may not implement IFrame9 or may have no perspective manager; then
            // perspective activation is simply not observed.
            var perspMgr = (APEnvironment.Engine.Frame as IFrame9)?.PerspectiveMgr;
            if (perspMgr != null)
            {
                perspMgr.PerspectiveActivated += OnPerspectiveActivated;
            }
        }

        private void OnMouseDoubleClicked(object sender, PropertyControlMouseEventArgs args)
        {
            // Fires only when someone subscribed and exactly one node is selected; no selection or
            // a multi-selection raises nothing. With no provider GetSelectedNodes is empty, so
            // nothing fires either.
            if (_ehDoubleClicked != null)
            {
                IPropertyViewNode[] selectedNodes = GetSelectedNodes();
                if (selectedNodes != null && selectedNodes.Length == 1)
                {
                    PropertyViewMouseEventArgs propViewMouseArgs = new PropertyViewMouseEventArgs(selectedNodes[0],
                        args.Position);
                    // The weak delegate takes its arguments as an object array in handler order:
                    // sender, then event args.
                    _ehDoubleClicked.Invoke(new object[] { this, propViewMouseArgs });
                }
            }
        }

        private void OnMouseClicked(object sender, PropertyControlMouseEventArgs args)
        {
            // Same rule as for double clicks: one subscriber list, exactly one selected node, node
            // and click position passed on.
            if (_ehRightClicked != null)
            {
                IPropertyViewNode[] selectedNodes = GetSelectedNodes();
                if (selectedNodes != null && selectedNodes.Length == 1)
                {
                    PropertyViewMouseEventArgs propViewMouseArgs = new PropertyViewMouseEventArgs(selectedNodes[0],
                        args.Position);
                    _ehRightClicked.Invoke(new object[] { this, propViewMouseArgs });
                }
            }
        }

        /// <summary>
        /// Drops any pending suppression, so after a perspective switch the next resize and width
        /// change are handled normally instead of being swallowed.
        /// </summary>
        private void OnPerspectiveActivated(object sender, PerspectiveActivatedEventArgs e)
        {
            if (_bOnlineModeChangedOnColumnWidthsChanged)
            {
                _bOnlineModeChangedOnColumnWidthsChanged = false;
            }
            if (_bOnlineModeChangedOnSizeChanged)
            {
                _bOnlineModeChangedOnSizeChanged = false;
            }
        }

        /// <summary>
        /// Splits the columns evenly when the control is wider than 80 pixels and either column has
        /// fallen below 40. Example: a control 301 wide gets 150 and 151. The first resize after a
        /// login or logout is ignored.
        /// </summary>
        private void OnSizeChanged(object sender, System.EventArgs e)
        {
            if (_bOnlineModeChangedOnSizeChanged)
            {
                _bOnlineModeChangedOnSizeChanged = false;
                return;
            }
            // The stored widths only gate the split by having exactly two entries; their values
            // are overwritten below.
            int[] widths = OptionsHelper.GetColumnWidths(_online);
            if (_modelProvider != null)
            {
                if (_propertyControl.Bounds.Width > 80 && widths.Length == 2)
                {
                    if (_propertyControl.ColumnWidths[0] < 40 ||
                        _propertyControl.ColumnWidths[1] < 40)
                    {
                        int width = _propertyControl.Bounds.Width;
                        // The second column takes the remainder, so the two widths always add up
                        // to the control width even when it is odd.
                        widths[0] = width / 2;
                        widths[1] = width - widths[0];
                        _propertyControl.ColumnWidths[0] = widths[0];
                        _propertyControl.ColumnWidths[1] = widths[1];
                        // Refreshes the control after its width array was written element by
                        // element.
                        _propertyControl.UpdateModel();
                    }
                }
            }
        }

        /// <summary>
        /// The flags are set before SetColumnConfiguration so that the width change and resize
        /// caused by applying the online widths are not written back as user settings.
        /// </summary>
        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            _bOnlineModeChangedOnColumnWidthsChanged = true;
            _bOnlineModeChangedOnSizeChanged = true;
            _online = true;
            SetColumnConfiguration(true);
        }

        /// <summary>
        /// Mirror of login: suppression flags set, offline mode selected, then the offline width
        /// set applied or seeded.
        /// </summary>
        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            _bOnlineModeChangedOnColumnWidthsChanged = true;
            _bOnlineModeChangedOnSizeChanged = true;
            _online = false;
            SetColumnConfiguration(false);
        }

        /// <summary>
        /// Disposing the designer container also disposes the timer, which was created with it as
        /// owner.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IPropertyViewEx2 member
        /// <summary>
        /// Any object is accepted; one that is not an IPropertyViewModelProvider becomes null
        /// through the as-cast and clears the provider. Only version 2 providers restore their
        /// category filter and expert flag; otherwise the control keeps what it had, which
        /// UpdatePropertyViewModelProvider has already reset.
        /// </summary>
        public void SetPropertyModelProvider(Object propertyModelProvider)
        {
            IPropertyViewModelProvider modelProvider = propertyModelProvider as IPropertyViewModelProvider;
            _modelProvider = modelProvider;
            IPropertyViewModelProvider2 modelProvider2 = modelProvider as IPropertyViewModelProvider2;
            if (modelProvider2 != null)
            {
                _propertyControl.SortByCategory = modelProvider2.CategoryFilter;
                _propertyControl.ShowExpert = modelProvider2.ShowExpert;
            }
        }

        /// <summary>
        /// Refreshes the control from the current provider; also called on every provider switch,
        /// including a switch to none.
        /// </summary>
        public void UpdateModel()
        {
            _propertyControl.UpdateModel();
        }

        #endregion

        #region IPropertyViewEx member
        /// <summary>
        /// The copy is checked per element, so CopyTo throws if any item does not implement the
        /// control's node interface.
        /// </summary>
        public void ChangeSelection(object[] nodes)
        {
            Controls.IPropertyNode[] newNodes = new Controls.IPropertyNode[nodes.Length];
            nodes.CopyTo(newNodes, 0);
            _propertyControl.ChangeSelection(newNodes);
        }

        public object GetPropertyModelProvider()
        {
            return _modelProvider;
        }

        #endregion

        #region IPropertyViewEx3 member
        /// <summary>
        /// ChangedViewProperties
        /// </summary>
        public event PropertyViewModelEventHandler ChangedViewProperties
        {
            add
            {
                _ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value);
            }
            remove
            {
                _ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value);
            }
        }

        /// <summary>
        /// Same element-wise conversion as the object overload, for callers that already hold view
        /// nodes.
        /// </summary>
        public void ChangeSelection(IPropertyViewNode[] nodes)
        {
            Controls.IPropertyNode[] newNodes = new Controls.IPropertyNode[nodes.Length];
            nodes.CopyTo(newNodes, 0);
            _propertyControl.ChangeSelection(newNodes);
        }

        /// <summary>
        /// With no provider an empty array is returned even if the control still shows a selection;
        /// otherwise the control's nodes are copied into the view's node type.
        /// </summary>
        public IPropertyViewNode[] GetSelectedNodes()
        {
            if (_modelProvider != null)
            {
                Controls.IPropertyNode[] selectedNodes = _propertyControl.GetSelectedNodes();
                IPropertyViewNode[] nodesInProvider = new IPropertyViewNode[selectedNodes.Length];
                selectedNodes.CopyTo(nodesInProvider, 0);
                return nodesInProvider;
            }
            return new IPropertyViewNode[0];
        }

        /// <summary>
        /// The node is cast directly, so it must be one of the control's own nodes; otherwise the
        /// cast throws.
        /// </summary>
        public void SetEditPositionOffset(IPropertyViewNode node, int nIndex, long lPositionOffset, bool bCancelEdit)
        {
            _propertyControl.SetEditPositionOffset((Controls.IPropertyNode)node, nIndex, lPositionOffset, bCancelEdit);
        }

        public long GetEditPositionOffset(IPropertyViewNode viewNode, int nIndex)
        {
            return _propertyControl.GetEditPositionOffset((Controls.IPropertyNode)viewNode, nIndex);
        }

        #endregion

        #region IPropertyViewEx4 member

        /// <summary>
        /// Runs one timer poll at once, so a caller can make the provider follow the current front
        /// editor without waiting for the next tick.
        /// </summary>
        public void CheckEditorViewInFront()
        {
            OnTimer(null, System.EventArgs.Empty);
        }

        #endregion

        #region IPropertyViewEx5 member
        public IEditorView ParentEditor
        {
            get
            {
                return _editorViewInFront;
            }
        }

        public event EventHandler<PropertyViewMouseEventArgs> DoubleClicked
        {
            add
            {
                _ehDoubleClicked = WeakMulticastDelegate.CombineUnique(_ehDoubleClicked, value);
            }
            remove
            {
                _ehDoubleClicked = WeakMulticastDelegate.Remove(_ehDoubleClicked, value);
            }
        }

        public event EventHandler<PropertyViewMouseEventArgs> RightClicked
        {
            add
            {
                _ehRightClicked = WeakMulticastDelegate.CombineUnique(_ehRightClicked, value);
            }
            remove
            {
                _ehRightClicked = WeakMulticastDelegate.Remove(_ehRightClicked, value);
            }
        }
        #endregion

        #region IPropertyModelProvider member
        /// <summary>
        /// Empty string when there is no provider.
        /// </summary>
        public string ProviderName 
        {
            get
            {
                if (_modelProvider != null)
                {
                    return _modelProvider.ProviderName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Always the same model instance, whichever provider is active.
        /// </summary>
        public Controls.IPropertyModel PropertyModel
        {
            get { return _model; }
        }

        /// <summary>
        /// Only sources passing CanEditPropertyModel contribute. Only the first root node's type is
        /// checked before the whole array is copied; no provider, a rejected provider or no roots
        /// all give an empty array.
        /// </summary>
        public Controls.IPropertyNode[] PropertyRootNodes
        {
            get
            {
                if (_modelProvider != null
                    && CanEditPropertyModel(_modelProvider))
                {
                    IPropertyViewNode[] nodes = _modelProvider.PropertyRootNodes;
                    if (nodes.Length > 0 && nodes[0] is Controls.IPropertyNode)
                    {
                        Controls.IPropertyNode[] rootNodes = 
                            new Controls.IPropertyNode[nodes.Length];
                        nodes.CopyTo(rootNodes, 0);
                        return rootNodes;
                    }
                }

                return new Controls.IPropertyNode[0];
            }
        }

        /// <summary>
        /// No custom sort comparer or filter is supplied; null is returned for both.
        /// </summary>
        public Controls.IPropertyComparer PropertyComparer
        {
            get { return null; }
        }

        public Controls.IPropertyFilter PropertyFilter
        {
            get { return null; }
        }

        /// <summary>
        /// Raised only after the weak ChangedViewProperties subscribers, and always with null event
        /// args.
        /// </summary>
        public event Controls.PropertyModelEventHandler ChangedProperties;

        /// <summary>
        /// Lookup order: a version 3 provider's typed value, then the integer from an XML
        /// "GetExpansionType" call, then EXPAND_ALL. Unknown values fall back to EXPAND_ALL.
        /// Example: an XML reply "1" yields COLLAPSE_ALL.
        /// </summary>
        public Controls.PropertyNodeExpansionType ExpansionType
        {
            get
            {
                IPropertyViewModelProvider3 provider3 = _modelProvider as IPropertyViewModelProvider3;
                if (provider3 != null)
                {
                    switch (provider3.ExpansionType)
                    {
                        case PropertyViewNodeExpansionType.EXPAND_ALL:
                            return PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_ALL;
                        case PropertyViewNodeExpansionType.COLLAPSE_ALL:
                            return PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.COLLAPSE_ALL;
                        case PropertyViewNodeExpansionType.EXPAND_AS_BEFORE:
                            return PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_AS_BEFORE;
                        default:
                            return PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_ALL;
                    }
                }

                // ExpansionType <-> value
                // EXPAND_ALL <-> 0
                // COLLAPSE_ALL <-> 1
                // EXPAND_AS_BEFORE <-> 2
                int nExpansionType = EXPAND_ALL;
                if (_modelProvider is IGenericInterfaceExtensionProvider
                    && ((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetExpansionType"))
                {
                    // The request is an empty Input root; the reply's root text is parsed with
                    // XmlConvert.ToInt32, which throws on non-numeric text.
                    XmlDocument documentInput = new XmlDocument();
                    documentInput.AppendChild(documentInput.CreateElement(PropertyViewXmlConstants.TAG_INPUT));
                    XmlDocument documentOutput = ((IGenericInterfaceExtensionProvider) _modelProvider).CallFunction("GetExpansionType", documentInput);
                    // get values
                    nExpansionType = XmlConvert.ToInt32(documentOutput.DocumentElement.InnerText);
                }

                switch (nExpansionType)
                {
                    case EXPAND_ALL:
                        return PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_ALL;
                    case COLLAPSE_ALL:
                        return PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.COLLAPSE_ALL;
                    case EXPAND_AS_BEFORE:
                        return PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_AS_BEFORE;
                    default:
                        return PELTELOR.ElreVia.PropertyView.Controls.PropertyNodeExpansionType.EXPAND_ALL;
                }
            }
        }

        /// <summary>
        /// Same fallback order as ExpansionType; Guid.Empty when neither route is available.
        /// </summary>
        public Guid PersistenceGuid 
        { 
            get
            {
                IPropertyViewModelProvider3 provider3 = _modelProvider as IPropertyViewModelProvider3;
                if (provider3 != null)
                {
                    return provider3.PersistenceGuid;
                }

                Guid guidResult = Guid.Empty;
                if (_modelProvider is IGenericInterfaceExtensionProvider
                    && ((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetPersistenceGuid"))
                {
                    XmlDocument documentInput = new XmlDocument();
                    documentInput.AppendChild(documentInput.CreateElement(PropertyViewXmlConstants.TAG_INPUT));
                    XmlDocument documentOutput = ((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("GetPersistenceGuid", documentInput);
                    // get values
                    guidResult = XmlConvert.ToGuid(documentOutput.DocumentElement.InnerText);
                }

                return guidResult;
            }
        }

        /// <summary>
        /// GetExpandedNodes
        /// </summary>
        public string[] GetExpandedNodes(Guid persistenceGuid)
        {
            // A version 3 provider answers directly. Otherwise the XML request is Input with a
            // Value child holding the GUID, and all String elements in the reply are returned. The
            // result is null, not empty, when neither route exists.
            IPropertyViewModelProvider3 provider = _modelProvider as IPropertyViewModelProvider3;
            if (provider != null)
            {
                return provider.GetExpandedNodes(persistenceGuid);
            }

            string[] nodes = null;
            if (_modelProvider is IGenericInterfaceExtensionProvider
                && ((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetExpandedNodes"))
            {
                // call to create a string list
                XmlDocument documentInput = new XmlDocument();
                documentInput.AppendChild(documentInput.CreateElement(PropertyViewXmlConstants.TAG_INPUT));
                documentInput.DocumentElement.AppendChild(
                    documentInput.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                documentInput.DocumentElement[PropertyViewXmlConstants.TAG_VALUE].InnerText = 
                    XmlConvert.ToString(persistenceGuid);
                XmlDocument documentOutput =
                    ((IGenericInterfaceExtensionProvider) _modelProvider).CallFunction("GetExpandedNodes",
                        documentInput);
                // get values
                nodes = ReadStringListFromXmlElement(documentOutput.DocumentElement);
            }
            return nodes;
        }

        /// <summary>
        /// SetExpandedNodes
        /// </summary>
        /// <param name="expandedNodes"></param>
        public void SetExpandedNodes(Guid persistenceGuid, string[] expandedNodes)
        {
            // A version 3 provider is called directly. Otherwise the XML request holds a
            // PersistenceGuid element (GUID text plus an empty Value child) and an ExpandedNodes
            // element with a StringList. The reply is ignored, and nothing happens when neither
            // route exists.
            IPropertyViewModelProvider3 provider = _modelProvider as IPropertyViewModelProvider3;
            if (provider != null)
            {
                provider.SetExpandedNodes(persistenceGuid, expandedNodes);
                return;
            }

            if (_modelProvider is IGenericInterfaceExtensionProvider
                && ((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("SetExpandedNodes"))
            {
                // call to create a string list
                XmlDocument documentInput = new XmlDocument();
                XmlElement inputElement = documentInput.CreateElement(PropertyViewXmlConstants.TAG_INPUT);
                // guid
                XmlElement guidElement = documentInput.CreateElement(PropertyViewXmlConstants.TAG_PERSISTENCEGUID);
                guidElement.InnerText = XmlConvert.ToString(persistenceGuid);
                guidElement.AppendChild(documentInput.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                inputElement.AppendChild(guidElement);
                // node list
                XmlElement nodesElement = documentInput.CreateElement(PropertyViewXmlConstants.TAG_EXPANDEDNODES);
                // expandedNodes must not be null here, because the list builder iterates over it.
                AddStringListToXmlElement(documentInput, nodesElement, expandedNodes);
                inputElement.AppendChild(nodesElement);
                documentInput.AppendChild(inputElement);
                // execute
                ((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("SetExpandedNodes", documentInput);
            }
            return;
        }

        /// <summary>
        /// Empty string when the provider is not version 2 or its DefaultCategory is null.
        /// </summary>
        public string DefaultCategory
        {
            get
            {
                var provider = _modelProvider as IPropertyViewModelProvider2;
                return provider?.DefaultCategory ?? "";
            }
        }

        /// <summary>
        /// XML route only; the default is an empty string. DecodeName reverses the EncodeName
        /// applied in SetTopmostNode, so identifiers with characters not allowed in XML names
        /// round-trip.
        /// </summary>
        public string GetTopmostNode(Guid persistenceGuid)
        {
            string stTopmostNode = string.Empty;
            IGenericInterfaceExtensionProvider provider = _modelProvider as IGenericInterfaceExtensionProvider;
            if (provider != null
                && provider.IsFunctionAvailable("GetTopmostNode"))
            {
                XmlDocument documentInput = new XmlDocument();
                documentInput.AppendChild(documentInput.CreateElement(PropertyViewXmlConstants.TAG_INPUT));
                documentInput.DocumentElement.AppendChild(
                    documentInput.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                documentInput.DocumentElement[PropertyViewXmlConstants.TAG_VALUE].InnerText = 
                    XmlConvert.ToString(persistenceGuid);
                XmlDocument documentOutput =
                    provider.CallFunction("GetTopmostNode", documentInput);
                // get values
                stTopmostNode = 
                    XmlConvert.DecodeName(documentOutput.DocumentElement.InnerText);
            }
            return stTopmostNode;
        }

        public void SetTopmostNode(Guid persistenceGuid, string stUniqueIdentifier)
        {
            // XML route only; without an extension provider that offers "SetTopmostNode" the call
            // does nothing.
            IGenericInterfaceExtensionProvider provider = _modelProvider as IGenericInterfaceExtensionProvider;
            if (provider != null
                && provider.IsFunctionAvailable("SetTopmostNode"))
            {
                XmlDocument documentInput = new XmlDocument();
                XmlElement inputElement = 
                    documentInput.CreateElement(PropertyViewXmlConstants.TAG_INPUT);
                // guid
                XmlElement guidElement = 
                    documentInput.CreateElement(PropertyViewXmlConstants.TAG_PERSISTENCEGUID);
                guidElement.InnerText = XmlConvert.ToString(persistenceGuid);
                guidElement.AppendChild(documentInput.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                inputElement.AppendChild(guidElement);
                // uid
                XmlElement uidElement = 
                    documentInput.CreateElement(PropertyViewXmlConstants.TAG_TOPMOSTNODE);
                // EncodeName escapes characters not valid in XML names as _xHHHH_ sequences;
                // GetTopmostNode decodes them.
                uidElement.InnerText = XmlConvert.EncodeName(stUniqueIdentifier);
                uidElement.AppendChild(
                    documentInput.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
                inputElement.AppendChild(uidElement);
                documentInput.AppendChild(inputElement);
                // execute
                provider.CallFunction("SetTopmostNode", documentInput);
            }
        }

        // AddStringListToXmlElement
        private void AddStringListToXmlElement(XmlDocument document,
            XmlElement element,
            string[] strings)
        {
            // Each string becomes one String element, in array order, under a single StringList.
            // An empty array gives an empty StringList, and a null array throws in the foreach.
            XmlElement stringListElement = document.CreateElement(PropertyViewXmlConstants.TAG_STRINGLIST);
            foreach (string s in strings)
            {
                XmlElement stringElement = document.CreateElement(PropertyViewXmlConstants.TAG_STRING);
                stringElement.InnerText = s;
                stringListElement.AppendChild(stringElement);
            }
            element.AppendChild(stringListElement);
        }

        // ReadStringListFromXmlElement
        private string[] ReadStringListFromXmlElement(XmlElement element)
        {
            List<string> stringList = new List<string>();
            // GetElementsByTagName searches every descendant in document order, so the reply may
            // nest the strings at any depth; none found gives an empty array.
            foreach (XmlElement stringElement in element.GetElementsByTagName(PropertyViewXmlConstants.TAG_STRING))
            {
                stringList.Add(stringElement.InnerText);
            }
            return stringList.ToArray();
        }
        #endregion

        #region Column width configuration
        /// <summary>
        /// Missing stored widths, or any count other than two, seed the store with the control's
        /// current widths for that mode; otherwise the stored pair is applied to the control.
        /// </summary>
        private void SetColumnConfiguration(bool online)
        {
            int[] columnWidths = OptionsHelper.GetColumnWidths(online);
            if (columnWidths == null || columnWidths.Length != 2)
            {
                OptionsHelper.SetColumnWidths(online, _propertyControl.ColumnWidths);
            }
            else
            {
                _propertyControl.ColumnWidths = columnWidths;
            }
        }

        /// <summary>
        /// Saves user-changed widths under the current mode, except for the first event after a
        /// login or logout, and only while a provider is set.
        /// </summary>
        private void OnColumnWidthsChanged(object sender, System.EventArgs e)
        {
            if (_bOnlineModeChangedOnColumnWidthsChanged)
            {
                _bOnlineModeChangedOnColumnWidthsChanged = false;
                return;
            }
            if (_modelProvider != null)
            {
                OptionsHelper.SetColumnWidths(_online, _propertyControl.ColumnWidths);
            }
        }
        #endregion

        #region Methods called by the IPropertyViewModel: Changed, Dialog etc
        /// <summary>
        /// Turns the model's change event into view args and does nothing without subscribers. If
        /// the column 1 editor implements ITreeTableViewEditor3, the args carry its ImmediateUpdate
        /// flag.
        /// </summary>
        public void OnPropertiesChanged(object sender, Controls.PropertyModelEventArgs e)
        {
            if (_ehChanged != null)
            {
                Controls.IPropertyNode[] nodes = e.PropertyNodes;
                IPropertyViewNode[] propViewNodes = new IPropertyViewNode[nodes.Length];
                nodes.CopyTo(propViewNodes, 0);
                PropertyViewModelEventArgs args = new PropertyViewModelEventArgs(propViewNodes, e.Values);
                ITreeTableViewEditor editor = _model.GetColumnEditor(1);
                if (editor is ITreeTableViewEditor3)
                {
                    ITreeTableViewEditor3 editor3 = (ITreeTableViewEditor3)editor;
                    bool bImmediateUpdate = editor3.ImmediateUpdate;
                    if (editor3 is ITreeTableViewEditor4)
                    {
                        ITreeTableViewEditor4 editor4 = (ITreeTableViewEditor4)editor3;
                        // A change reported from ending an edit resets the flag so it counts only
                        // once. With a single node, that node's data object is set back to the
                        // editor's old value and the change is passed on as not immediate.
                        if (editor4.FromEndEdit)
                        {
                            editor4.FromEndEdit = false;
                            // restore the old value
                            object oldObject = editor4.OldValue;
                            if (nodes.Length == 1)
                            {
                                nodes[0].PropertyItem.DataObject = oldObject;
                            }
                            bImmediateUpdate = false;
                        }
                    }
                    args = new PropertyViewModelEventArgs(propViewNodes, e.Values, bImmediateUpdate);
                }

                // The weak subscribers are notified first, then the plain ChangedProperties event;
                // both are skipped together when no weak subscriber exists.
                _ehChanged.Invoke(new object[] { this, args });
                ChangedProperties?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Builds a fresh color editor and, if it reports custom colors, stores them under
        /// OPTION_GUID.
        /// </summary>
        public void OnDialogClosed(object sender, Controls.PropertyModelEventArgs e)
        {
            ColorTreeTableViewEditor editor = new ColorTreeTableViewEditor(false, false, true);
            if (editor.CustomColors != null)
            {
                OptionsHelper.SetColorEditorCustomColors(OPTION_GUID, editor.CustomColors);
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Any two PropertyView2 instances compare equal, and the hash depends only on the type,
        /// which keeps it consistent with Equals.
        /// </summary>
        override public bool Equals(Object obj)
        {
            return obj is PropertyView2;
        }

        override public int GetHashCode()
        {
            return this.GetType().GetHashCode();
        }

        #endregion

        #region IView Members
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The property control is the only pane.
        /// </summary>
        public Control[] Panes
        {
            get
            {
                return new Control[] { _propertyControl };
            }
        }

        public string Caption
        {
            get
            {
                return Strings.PropertyView_Name;
            }
        }

        /// <summary>
        /// The description repeats the caption, and LargeIcon below returns the small icon.
        /// </summary>
        public string Description
        {
            get
            {
                return this.Caption;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return Strings.PropertyViewSmall;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return this.SmallIcon;
            }
        }

        /// <summary>
        /// Undo and redo go to the provider when it is an editor view; otherwise they fall through
        /// to the end and return false. Clipboard, delete and select-all commands are answered
        /// locally, and unknown GUIDs give false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            IEditorView editorView = _modelProvider as IEditorView;
            if (commandGuid == GUID_EDITUNDO || commandGuid == GUID_EDITREDO)
            {
                if (editorView != null)
                {
                    return editorView.CanExecuteStandardCommand(commandGuid);
                }
            }
            if (commandGuid == GUID_EDITCUT)
            {
                return this.CanCut;
            }
            if (commandGuid == GUID_EDITCOPY)
            {
                return this.CanCopy;
            }
            if (commandGuid == GUID_EDITPASTE)
            {
                return this.CanPaste;
            }
            if (commandGuid == GUID_EDITDELETE)
            {
                return this.CanDelete;
            }
            if (commandGuid == GUID_EDITSELECTALL)
            {
                return this.CanSelectAll;
            }

            return false;
        }

        /// <summary>
        /// Cut sits in its own if, so the else-if chain below begins at copy; a cut command runs
        /// only Cut. Undo and redo do nothing when the provider is not an editor view.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            IEditorView editorView = _modelProvider as IEditorView;
            if (commandGuid == GUID_EDITUNDO || commandGuid == GUID_EDITREDO)
            {
                if (editorView != null)
                {
                    editorView.ExecuteStandardCommand(commandGuid);
                }
            }
            if (commandGuid == GUID_EDITCUT)
            {
                Cut();
            }
            if (commandGuid == GUID_EDITCOPY)
            {
                Copy();
            }
            else if (commandGuid == GUID_EDITPASTE)
            {
                Paste();
            }
            else if (commandGuid == GUID_EDITDELETE)
            {
                Delete();
            }
            else if (commandGuid == GUID_EDITSELECTALL)
            {
                SelectAll();
            }
        }


        /// <summary>
        /// Docks at the bottom by default; the allowed positions are the bottom and lower-side
        /// flags combined.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Perspective_Bottom;
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return
                    DockingPosition.Perspective_Bottom | 
                    DockingPosition.Perspective_BottomLeft | 
                    DockingPosition.Perspective_BottomRight | 
                    DockingPosition.Perspective_LeftBottom |
                    DockingPosition.Perspective_RightBottom;
            }
        }

        #endregion

        #region Initialize Component

        /// <summary>
        /// Designer setup: the control starts with columns 135 and 15 wide until stored widths are
        /// applied, and the timer is enabled right away.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(PropertyView2));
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

        #region Cut, Copy & Paste
        /// <summary>
        /// Command identifiers compared in CanExecuteStandardCommand and ExecuteStandardCommand.
        /// </summary>
        private readonly static Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        private readonly static Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        private readonly static Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        private readonly static Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        private readonly static Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        private readonly static Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        private readonly static Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

        /// <summary>
        /// Cut, copy and delete are enabled for any non-empty selection in the control, whether or
        /// not a provider is set.
        /// </summary>
        private bool CanCut
        {
            get
            {
                return _propertyControl.GetSelectedNodes().Length > 0;
            }
        }

        /// <summary>
        /// Copy runs first so the value is on the clipboard before Delete clears it.
        /// </summary>
        private void Cut()
        {
            Copy();
            Delete();
        }

        private bool CanCopy
        {
            get
            {
                return _propertyControl.GetSelectedNodes().Length > 0;   
            }
        }

        /// <summary>
        /// Only the first selected node's column 1 value is copied, as text; a null value becomes
        /// an empty string. Passing true keeps the data on the clipboard after the application
        /// exits.
        /// </summary>
        private void Copy()
        {
            String s = string.Empty;
            Controls.IPropertyNode[] nodes = _propertyControl.GetSelectedNodes();
            if (nodes.Length > 0)
            {
                s += ((ITreeTableNode)nodes[0]).GetValue(1)?.ToString();
                Clipboard.SetDataObject(s, true);
            }
        }

        /// <summary>
        /// Clipboard access can throw, for example when another process holds the clipboard; any
        /// exception is reported as "cannot paste".
        /// </summary>
        private bool CanPaste
        {
            get
            {
                try
                {
                    IDataObject dataObject = Clipboard.GetDataObject();
                    return dataObject != null && dataObject.GetDataPresent(DataFormats.StringFormat);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes the clipboard text to column 1 of every selected PropertyViewNode; other node
        /// types are skipped by OfType. A node without a model gets _model attached first.
        /// </summary>
        private void Paste()
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            if (dataObject != null && dataObject.GetDataPresent(DataFormats.StringFormat))
            {
                String text = dataObject.GetData(DataFormats.StringFormat) as String;
                if (text != null)
                {
                    foreach (PropertyViewNode node in _propertyControl.GetSelectedNodes().OfType<PropertyViewNode>())
                    {
                        if (node.Model == null)
                        {
                            node.Model = _model;
                        }
                        node.SetValue(1, text);
                    }
                }
            }
        }

        /// <summary>
        /// Same enabling rule as cut and copy.
        /// </summary>
        private bool CanDelete
        {
            get
            {
                return _propertyControl.GetSelectedNodes().Length > 0;
            }
        }

        /// <summary>
        /// Clearing means writing an empty string to column 1 of each selected PropertyViewNode,
        /// after attaching _model to any node that has none.
        /// </summary>
        private void Delete()
        {
            foreach (PropertyViewNode node in _propertyControl.GetSelectedNodes().OfType<PropertyViewNode>())
            {
                if (node.Model == null)
                {
                    node.Model = _model;
                }
                node.SetValue(1, "");
            }
        }

        /// <summary>
        /// Needs more than one node in the control; a single node does not count.
        /// </summary>
        private bool CanSelectAll
        {
            get
            {
                return _propertyControl.GetNodeCount() > 1;
            }
        }

        private void SelectAll()
        {
            _propertyControl.SelectAll();
        }
        #endregion

        /// <summary>
        /// Switches when the front editor reference changes, or when focus sits in a pane other
        /// than the one recorded. Example: same editor, focus moves from pane A to pane B, so the
        /// update runs with B; focus leaving every pane does not trigger it.
        /// </summary>
        private void OnTimer(object sender, System.EventArgs e)
        {
            IEditorView editorViewInFront = APEnvironment.Engine.Frame.EditorViewInFront;
            var activePane = editorViewInFront?.Panes?.FirstOrDefault(p => p.ContainsFocus);
            if ((editorViewInFront != _editorViewInFront) ||
                ((activePane != null) && (_activePane != activePane)))
            {
                UpdatePropertyViewModelProvider(editorViewInFront, activePane);
            }
        }

        // if object supports IPropertyView2Support
        internal static bool CanEditPropertyModel(object control)
        {
            return (control is IPropertyViewModelProvider) && (control is IPropertyView2Support);
        }

        /// <summary>
        /// Order matters: the old provider first gets its category filter back, the view is reset,
        /// then the focused pane is tried before the editor. If only the classic PropertyView can
        /// edit either one, the view switches to it. Widths are applied only when a provider was
        /// found, but the control is refreshed in every case.
        /// </summary>
        internal void UpdatePropertyViewModelProvider(IEditorView editorViewInFront, Control activePane)
        {
            _editorViewInFront = editorViewInFront;
            _activePane = activePane;
            var oldModelProvider2 = _modelProvider as IPropertyViewModelProvider2;
            if (oldModelProvider2 != null)
            {
                // Storing the filter in the outgoing provider lets SetPropertyModelProvider
                // restore it when that provider becomes active again.
                oldModelProvider2.CategoryFilter = _propertyControl.SortByCategory;
            }
            _modelProvider = null;
            _propertyControl.ShowExpert = false;
            _propertyControl.SortByCategory = "";
            if (CanEditPropertyModel(_activePane))
            {
                SetPropertyModelProvider(_activePane);
            }
            else if (CanEditPropertyModel(editorViewInFront))
            {
                SetPropertyModelProvider(editorViewInFront);
            }
            else if (PropertyView.PropertyView.CanEditPropertyModel(_activePane) ||
                PropertyView.PropertyView.CanEditPropertyModel(editorViewInFront))
            {
                // The first frame view that is a classic PropertyView is passed on, or null when
                // none exists.
                var v = APEnvironment.Engine.Frame.GetViews().FirstOrDefault(v1 => v1 is PropertyView.PropertyView);
                PropertyView.Utilities.SwitchView(this, v);
            }
            if (_modelProvider != null)
            {
                SetColumnConfiguration(_online);
            }
            UpdateModel();
        }


        #region IInputAssistantTarget Members

        /// <summary>
        /// Non-null only for a single selected node whose item has no object wrapper but has an
        /// editor factory. An editor is created for the item's editor GUID and returned if it is an
        /// input-assistant target. Each read creates a new editor.
        /// </summary>
        private IInputAssistantTarget CurrentEditorAsInputAssistantTarget
        {
            get
            {
                Controls.IPropertyNode[] properties = _propertyControl.GetSelectedNodes();
                if (properties != null && properties.Length == 1)
                {
                    Controls.IPropertyItem propertyItem = properties[0].PropertyItem;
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

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return CurrentEditorAsInputAssistantTarget.FunctionBlockArgumentsFormatter;
            }
        }

        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            if (CurrentEditorAsInputAssistantTarget == null)
            {
                return null;
            }
            return CurrentEditorAsInputAssistantTarget.GetInputAssistantCategories();
        }

        /// <summary>
        /// Writes the chosen text to column 1 of the single selected node, only when it differs
        /// from the current value's text and the node is a PropertyViewNode. Null text or no
        /// assistant target does nothing.
        /// </summary>
        public void InputAssistantCompleted(string stText)
        {
            if (stText != null && (CurrentEditorAsInputAssistantTarget != null))
            {
                Controls.IPropertyNode[] properties = _propertyControl.GetSelectedNodes();
                if (properties.Length == 1 && properties[0] is ITreeTableNode)
                {
                    ITreeTableNode item = (ITreeTableNode)properties[0];
                    if (item.GetValue(1)?.ToString() != stText && item is PropertyViewNode)
                    {
                        PropertyViewNode pItem = (PropertyViewNode)item;
                        if (pItem.Model == null)
                        {
                            pItem.Model = _model;
                        }
                        item.SetValue(1, stText);
                    }
                }
            }
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return CurrentEditorAsInputAssistantTarget.ActionArgumentsFormatter;
            }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return CurrentEditorAsInputAssistantTarget.ProgramArgumentsFormatter;
            }
        }

        /// <summary>
        /// True exactly when a single selected property has an editor that supports the input
        /// assistant.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return CurrentEditorAsInputAssistantTarget != null;
            }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return CurrentEditorAsInputAssistantTarget.MethodArgumentsFormatter;
            }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get
            {
                if (CurrentEditorAsInputAssistantTarget == null)
                {
                    return null;
                }
                return CurrentEditorAsInputAssistantTarget.FunctionArgumentsFormatter;
            }
        }

        /// <summary>
        /// Picks which help field, keyword or URL, is read from a node's item.
        /// </summary>
        private delegate string OnlineHelpCheckDelegate(IPropertyViewItem2 item);

        /// <summary>
        /// A keyword from the selected node or its ancestors wins; otherwise the provider's own
        /// help is used if it opts in; otherwise the result is null.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            string nodeKeyword = FindOnlineHelpOfNodeRecursive(item => item.OnlineHelpKeyword);
            
            if (nodeKeyword != null) 
                return nodeKeyword;
            
            var helperProvider = GetParentAsOnlineHelperProviderIf();
            return ReferenceEquals(helperProvider, null) ? null : helperProvider.GetOnlineHelpKeyword();
        }

        public string GetOnlineHelpUrl()
        {
            string nodeOnlineHelpUrl = FindOnlineHelpOfNodeRecursive(item => item.OnlineHelpURL);

            if (nodeOnlineHelpUrl != null) 
                return nodeOnlineHelpUrl;
            
            var helperProvider = GetParentAsOnlineHelperProviderIf();
            return ReferenceEquals(helperProvider, null) ? null : helperProvider.GetOnlineHelpUrl();
        }

        /// <summary>
        /// Walks from the first selected node up through ParentNode and returns the first non-empty
        /// value from items implementing IPropertyViewItem2; it returns null when there is no
        /// selection or no match.
        /// </summary>
        private string FindOnlineHelpOfNodeRecursive(OnlineHelpCheckDelegate callback)
        {
            Debug.Assert(callback != null, "callback != null");
            Controls.IPropertyNode[] properties = _propertyControl.GetSelectedNodes();
            if ((properties != null) && (properties.Length > 0))
            {
                Controls.IPropertyNode node = properties[0];
                while (node != null)
                {
                    IPropertyViewItem2 item2 = node.PropertyItem as IPropertyViewItem2;
                    if (item2 != null)
                    {
                        string s = callback(item2);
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

        /// <summary>
        /// The provider must implement both interfaces and set UseProviderOnlineHelp; otherwise
        /// null.
        /// </summary>
        private IHasAssociatedOnlineHelpTopic GetParentAsOnlineHelperProviderIf()
        {
            IPropertyViewModelProvider4 provider4 = _modelProvider as IPropertyViewModelProvider4;
            IHasAssociatedOnlineHelpTopic helper = _modelProvider as IHasAssociatedOnlineHelpTopic;
            if (helper != null && provider4 != null && provider4.UseProviderOnlineHelp)
            {
                return helper;
            }
            return null;
        }

        #endregion

        #region ISaveEditorWhenFocusedConditionally Members

        /// <summary>
        /// Defaults to true; a provider implementing the conditional-save interface decides instead
        /// and receives this view as its argument.
        /// </summary>
        public bool SaveEditor
        {
            get
            {
                var result = true;
                var provider = _modelProvider as IPropertyViewModelProviderSaveWhenFocusedConditionally;
                if (provider != null)
                {
                    result = provider.SaveEditor(this);
                }

                return result;
            }
        }

        #endregion

        #region PropertyView XML constants
        /// <summary>
        /// Element names shared by the XML request builders and reply readers above;
        /// TAG_TOPMOSTNODE is visible only within the assembly.
        /// </summary>
        public static class PropertyViewXmlConstants
        {
            // Xml strings for IGenericInterfaceExtensionProvider.CallFunction
            public const string TAG_INPUT = "Input";
            public const string TAG_VALUE = "Value";
            public const string TAG_STRINGLIST = "StringList";
            public const string TAG_STRING = "String";
            public const string TAG_PERSISTENCEGUID = "PersistenceGuid";
            public const string TAG_EXPANDEDNODES = "ExpandedNodes";
            internal const string TAG_TOPMOSTNODE = "TopmostNode";
        }
        #endregion
    }
}
