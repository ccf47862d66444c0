/*
 * Hosts a sub-editor view, passed to Initialize, inside an info-bar panel, and acts as both editor
 * and editor view for one action object. Most editing, selection, printing, breakpoint, online,
 * visibility and localization calls are forwarded to that view, with optional interfaces found by
 * type tests. State shared across members includes the object identity set by SetObject, a cached
 * meta object, the online state that drives the panel header, and a frozen copy of the selection.
 * Initialize must run before most members, which otherwise throw ApplicationException.
 * PrintPainterWrapper and MultiSelectionHelper adapt single-range and older interfaces to the
 * newer ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.ActionEditor
{
    /// <summary>
    /// Editor and view for one action. Control and Editor both return this instance, so callers
    /// that ask the view for its editor get this wrapper rather than the hosted sub-editor.
    /// </summary>
    [TypeGuid("{CDE46CD3-C5A2-409d-91CE-5E74D22F761A}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_action.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/Object_Action.htm")]
    public class ActionEditor : Control, IActionEditor, IEditorView, IView, IEditor, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode,
    IPrintableEx, IGenericInterfaceExtensionProvider,
    IEditorBasedFindReplace, INotifyOnVisibilityChanged, IHasModifiableBreakpoints, ISupportsMultiSelection,
    ILocalizableEditor, ISupportOnlineInstancePreselection, IFreezableSelection, IContextBasedSelection
    {
        /**************************************************************************************************/
        #region --- Construction and destruction

        public ActionEditor()
        {
            // The extension provider may be null; RaiseEvent, AttachToEvent and DetachFromEvent
            // then throw NotImplementedException instead of forwarding.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        /// <summary>
        /// The hosted sub-editor view is disposed together with this control, and only when it
        /// implements IDisposable.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal releases the sub-view; the finalizer path (disposing false)
            // leaves managed objects alone.
            if (disposing)
            {
                if (_implementationEditorView is System.IDisposable)
                    ((System.IDisposable)_implementationEditorView).Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        /**************************************************************************************************/
        #region --- Overrides of System.Object

        public override bool Equals(object obj)
        {
            // Two editors are equal when project handle, object guid and online state all match,
            // so the same action opened in different online instances gives distinct editors.
            ActionEditor aeObj = obj as ActionEditor;

            if (aeObj == null)
                return false;

            return
                _nProjectHandle == aeObj._nProjectHandle &&
                _objectGuid == aeObj._objectGuid &&
                _onlineState.Equals(aeObj._onlineState);
        }

        /// <summary>
        /// Combines the same three fields that Equals compares, using XOR.
        /// </summary>
        public override int GetHashCode()
        {
            return (_nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _onlineState.GetHashCode());
        }

        #endregion

        /**************************************************************************************************/
        #region --- IActionEditor Members

        public void Initialize(PELTELOR.ElreVia.Core.Views.IEditorView implementationEditorView)
        {
            // All three checks run before any field is assigned, so a rejected view leaves the
            // editor exactly as it was.
            if (implementationEditorView == null)
                throw new System.ArgumentNullException("implementationEditorView");
            if (implementationEditorView.Control == null)
                throw new System.ArgumentException("The control of the sub-editor view is null.");
            if (implementationEditorView.Editor == null)
                throw new System.ArgumentException("The editor of the sub-editor view is null.");

            _implementationEditorView = implementationEditorView;
            // The sub-view's control fills the panel's content area.
            _implementationEditorView.Control.Dock = DockStyle.Fill;
            // Theming is switched on only for text controls that implement the eighth text-editor
            // interface.
            if (implementationEditorView.Control is PELTELOR.ElreVia.IECTextEditor.IIECTextEditor8)
                ((PELTELOR.ElreVia.IECTextEditor.IIECTextEditor8)implementationEditorView.Control).EnableThemes = true;
            // Caret notifications come only from the ninth interface. Without it, a frozen
            // selection is released only by UnmarkAll, Reload or an explicit
            // SetSelectionFreeze(false).
            if (implementationEditorView.Control is PELTELOR.ElreVia.IECTextEditor.IIECTextEditor9)
                ((PELTELOR.ElreVia.IECTextEditor.IIECTextEditor9)implementationEditorView.Control).CaretUpdated += OnCaretUpdated;

            // The header stays hidden until UpdateBasePanel sees an online application.
            _basePanel.HeaderVisible    = false;
            _basePanel.ContentControl   = _implementationEditorView.Control;
            _basePanel.Dock             = DockStyle.Fill;
            // The matching detach is in OnHandleDestroyed.
            _basePanel.HeaderClick      += new EventHandler(OnBasePanelHeaderClick);

            // Clearing first makes the panel the only child control.
            Controls.Clear();
            Controls.Add(_basePanel);
        }
        public PELTELOR.ElreVia.Core.Views.IEditorView ImplementationEditorView
        {
            get { return _implementationEditorView; }
        }

        /// <summary>
        /// Forwards to the sub-view. Non-empty selections are also recorded so
        /// SelectionTriggeredByUser can tell them apart from a selection the user makes. Example:
        /// Select(120, 5) stores 120 and 5; a later caret event that reports the real selection as
        /// 120/5 is then treated as programmatic.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            if (_implementationEditorView == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");

            if (nLength > 0)
            {
                // Most of the extenders don't store the session selection.
                _lastSelectedPos = nPosition;
                _lastSelectedLen = nLength;
            }

            // Zero-length selections are still passed on; they only skip the recording above.
            _implementationEditorView.Select(nPosition, nLength);
        }


        /// <summary>
        /// Unlike the single-range overload, this neither checks for a missing sub-view nor records
        /// the last selection. MultiSelectionHelper does nothing for a null view.
        /// </summary>
        public void Select( IEnumerable<SourceRange> selection)
        {
            MultiSelectionHelper.Select(_implementationEditorView, selection);
        }

        /// <summary>
        /// Removing marks also ends any selection freeze, so the next GetSelection reads the live
        /// selection again.
        /// </summary>
        public void UnmarkAll(object tag)
        {
            if (_implementationEditorView == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");
            _implementationEditorView.UnmarkAll(tag);

            // Unfreeze selection!
            SetSelectionFreeze(false, SelectionContext.None);
        }

        /// <summary>
        /// The editor is this wrapper itself, not the sub-view's editor.
        /// </summary>
        public PELTELOR.ElreVia.Core.Objects.IEditor Editor { get { return this; } }

        public void Mark(long nPosition, int nLength, object tag)
        {
            if (_implementationEditorView == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");
            _implementationEditorView.Mark(nPosition, nLength, tag);
        }

        /// <summary>
        /// Reads the live selection and ignores the freeze. It prefers the sub-view's context-based
        /// selection and falls back to the plain position and length only when that interface is
        /// missing.
        /// </summary>
        private void GetSelectionReal(SelectionContext sc, out long nPosition, out int nLength)
        {
            if (_implementationEditorView == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");

            IContextBasedSelection contextBasedSelection = _implementationEditorView as IContextBasedSelection;

            if (contextBasedSelection != null)
            {
                contextBasedSelection.GetSelection(sc, out nPosition, out nLength);
                return;
            }

            _implementationEditorView.GetSelection(out nPosition, out nLength);
        }

        /// <summary>
        /// The context is ignored; the call goes through the plain overload, so the selection is
        /// recorded the same way.
        /// </summary>
        public void Select(SelectionContext sc, long nPosition, int nLength)
        {
            this.Select(nPosition, nLength);
        }

        /// <summary>
        /// While frozen, this returns the position and length captured when the freeze was set.
        /// Otherwise it returns the live selection for the given context.
        /// </summary>
        public void GetSelection(SelectionContext sc, out long nPosition, out int nLength)
        {
            if (_selectionFreeze)
            {
                nPosition = _freezeSelectionPos;
                nLength = _freezeSelectionLength;
                return;
            }

            // Only reached when not frozen.
            GetSelectionReal(sc,out nPosition, out nLength);
        }

        /// <summary>
        /// Uses SelectionContext.None, so frozen values still apply.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            GetSelection(SelectionContext.None, out nPosition, out nLength);
        }

        /// <summary>
        /// While frozen, returns the captured range set. Otherwise the helper converts the
        /// sub-view's selection into ranges.
        /// </summary>
        public IEnumerable<SourceRange> GetSelection()
        {
            if (_selectionFreeze)
                return _freezeSelectionRange;

            return MultiSelectionHelper.GetSelection(_implementationEditorView);
        }

        /// <summary>
        /// The answer comes entirely from the sub-view.
        /// </summary>
        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            if (_implementationEditorView == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");
            return _implementationEditorView.CanExecuteStandardCommand(commandGuid);
        }
        #endregion

        /**************************************************************************************************/
        #region --- IEditorView Members

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }
        /// <summary>
        /// A single pane, made of the sub-view's own control rather than this wrapper.
        /// </summary>
        public System.Windows.Forms.Control[] Panes
        {
            get
            {
                if (_implementationEditorView == null)
                    throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");
                return new Control[]{ _implementationEditorView.Control };
            }
        }

        /// <summary>
        /// Returns null before Initialize instead of throwing, so the frame can query icons early.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                if (_implementationEditorView == null)
                    return null;
                return _implementationEditorView.LargeIcon;
            }
        }

        /// <summary>
        /// An action under a parent POU gets a qualified caption. Example: a parent named MAIN and
        /// an action Init give "MAIN.Init". It is localized as one expression when a localization
        /// manager exists and localization was switched on through SetLocalizedObject. An action
        /// without a parent shows its bare name, which is not localized.
        /// </summary>
        public string Caption
        {
            get
            {
                // Requires SetObject to have stored the project handle and object guid.
                IMetaObjectStub mosAction = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
                System.Diagnostics.Debug.Assert(mosAction != null);

                // If the action has a parent POU: Display a fully qualified caption!
                if (mosAction.ParentObjectGuid != System.Guid.Empty)
                {
                    IMetaObjectStub mosPou = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, mosAction.ParentObjectGuid);
                    System.Diagnostics.Debug.Assert(mosPou != null);
                    string stQualifiedCaption = string.Format("{0}.{1}", mosPou.Name, mosAction.Name);
                    if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
                         return APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(stQualifiedCaption, LocalizationContent.Names);
                    else if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
                        return APEnvironment.LocalizationManagerOrNull.GetLocalization(mosAction.Name, LocalizationContent.Names);
                    return stQualifiedCaption;
                }

                // A parent guid of Guid.Empty means no parent.
                return mosAction.Name;
            }
        }

        /// <summary>
        /// Two lines: the full object name, then CRLF, then the text built from the online
        /// application and instance path.
        /// </summary>
        public string Description
        {
            get
            {
                return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid) + "\r\n" +
                       StringHelper.GetOnlineStateString(this.OnlineState.OnlineApplication, this.OnlineState.InstancePath);
            }
        }

        /// <summary>
        /// Center is both the default and the only allowed docking position.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Center;
            }
        }

        /// <summary>
        /// Forwards the command unchanged; throws before Initialize.
        /// </summary>
        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
            if (_implementationEditorView == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");
            _implementationEditorView.ExecuteStandardCommand(commandGuid);
        }

        public Icon SmallIcon
        {
            get
            {
                if (_implementationEditorView == null)
                    return null;
                return _implementationEditorView.SmallIcon;
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Center; }
        }

        /// <summary>
        /// Loads the object once and caches it. The cache may instead hold a modifiable copy
        /// fetched by GetObjectToModify, which is then returned here too. Reload, SetObject and a
        /// successful Save clear it.
        /// </summary>
        public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            return _metaObject;
        }
        /// <summary>
        /// Drops the cached object, reloads the sub-editor, refreshes the header and ends any
        /// selection freeze, so stale data and selections do not survive a reload.
        /// </summary>
        public void Reload()
        {
            if (_implementationEditorView == null || _implementationEditorView.Editor == null )
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");
            _metaObject = null;    
            // When the sub-view reports this wrapper as its editor, calling Reload on it would
            // re-enter this method, so that case is skipped. SetObject and Save use the same
            // guard.
            if (_implementationEditorView.Editor != this)
                _implementationEditorView.Editor.Reload();
            UpdateBasePanel();

            SetSelectionFreeze(false, SelectionContext.None);
        }

        public System.Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// The identity and cleared cache are stored before the check, so even a call that throws
        /// leaves the new project handle and guid in place.
        /// </summary>
        public void SetObject(int nProjectHandle, System.Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid     = objectGuid;
            _metaObject     = null;

            if (_implementationEditorView == null || _implementationEditorView.Editor == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");
            
            if (_implementationEditorView.Editor != this)
            {
                _implementationEditorView.Editor.SetObject(nProjectHandle, objectGuid);
            }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// The sub-editor saves first. After that, a cached modifiable object is written back with
        /// the commit flag and this editor as the source, then dropped so the next read fetches
        /// fresh data. A cached read-only object is neither written nor dropped.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_implementationEditorView == null || _implementationEditorView.Editor == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");

            if (_implementationEditorView.Editor != this)
            {
                _implementationEditorView.Editor.Save(bCommit);
            }

            
            if ( _metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject) )
            {
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
                _metaObject = null;
            }
        }

        /// <summary>
        /// Reuses the cached object if it is already modifiable; otherwise it requests a modifiable
        /// copy, which replaces any cached read-only one. Any exception is swallowed and null is
        /// returned, so callers must treat null as "modification not possible". On failure the
        /// previous cache is kept, because the assignment never happens.
        /// </summary>
        public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify()
        {
            try
            {
                // The editor could be in 'ReadOnly' mode (as in the V2.3.2.x series).
                // This could cause an exception when trying to modifying the meta object (but
                // the data object itself could become modified through
                // the code). If so, return null here to prevent an exception and ignore the modification.
                if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
                    return _metaObject;
     
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);    
                return _metaObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Position order is defined by the sub-view, since positions are in its encoding.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            if (_implementationEditorView == null)
                throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");

            return _implementationEditorView.ComparePositions(nPosition1, nPosition2);
        }

        #endregion

        /**************************************************************************************************/
        #region --- IHasOnlineObject Members

		public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
		{
            // Editor is this instance, so the selection dialog gets this action's own handle and
            // guid.
            if (uiServices == null)
                throw new System.ArgumentNullException("uiServices");

			return uiServices.SelectOnlineState(this.Editor.ProjectHandle, this.Editor.ObjectGuid, out onlineState);
		}


        /// <summary>
        /// Updates the base panel.
        /// </summary>
        /// <remarks>If an sub-editor object is online it will be shown in the base panel.</remarks>
        private void UpdateBasePanel()
        {
            // Guid.Empty as the online application means offline, which hides the header.
            // Otherwise the header shows the instance path, localized under the same conditions as
            // Caption.
            if (this.OnlineState.OnlineApplication == Guid.Empty)
                _basePanel.HeaderVisible = false; 
            else    
            { 
                _basePanel.HeaderText = APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive ? APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(OnlineState.InstancePath) : OnlineState.InstancePath;
                _basePanel.HeaderVisible = true;
            }
        }


        /// <summary>
        /// The setter forwards the value to the sub-view when it supports online mode. It stores
        /// the value before the frame refreshes the caption and before UpdateBasePanel runs,
        /// because Description and the header both read OnlineState.
        /// </summary>
        public OnlineState OnlineState
        {
            get { return _onlineState; }
            set
            {
                // Throws before Initialize even though the getter works at any time.
                if (_implementationEditorView == null || _implementationEditorView.Editor == null)
                    throw new System.ApplicationException("The sub-editor of this action editor instance has not been set yet.");

                IHasOnlineMode implementationWithOnline = _implementationEditorView as IHasOnlineMode;
                if (implementationWithOnline != null)
                    implementationWithOnline.OnlineState = value;

                _onlineState = value;
                APEnvironment.Engine.Frame.UpdateCaption(this);
                UpdateBasePanel();
            }
        }
        /// <summary>
        /// Handles the header click event of the base panel.
        /// Opens the implementation POU of this active object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnBasePanelHeaderClick(object sender, EventArgs e)
        {
            // Opens the same object again with an empty online application and a null instance
            // path, which gives the offline view.
            IMetaObjectStub baseObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            System.Diagnostics.Debug.Assert(baseObj != null);
            // try to open POU without onlinestate, because it must also be opened haard without onlines
            APEnvironment.Engine.Frame.OpenEditorView(baseObj, Guid.Empty, (string)null);
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.HandleDestroyed"/> event.
        /// Detaches eventhandlers.
        /// </summary>
        /// <param name="e">The arguments for the event.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Detaches the header click handler; removal with a new delegate works because
            // delegates compare equal by target and method.
            base.OnHandleDestroyed(e);  
            if (_basePanel != null)
                _basePanel.HeaderClick -= new EventHandler(OnBasePanelHeaderClick);
        }


        #endregion

        /**************************************************************************************************/
        #region --- IPrintable, IPrintableEx Members

        public PELTELOR.ElreVia.Core.Printing.IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // The older IPrintable is tried first, and its painter is wrapped to fit
            // IPrintPainterEx. If the sub-view implements neither interface, the result is null. A
            // null painter from IPrintable makes the wrapper throw ArgumentNullException.
            IPrintable printableEditor = _implementationEditorView as IPrintable;
            if (printableEditor != null)
            {
                return new PrintPainterWrapper(printableEditor.CreatePrintPainter(nPosition, nLength));
            }

            // Implements IPrintableEx?
            IPrintableEx printableEditorEx = _implementationEditorView as IPrintableEx;
            if (printableEditorEx == null)
                return null;

            // An IPrintableEx painter already has the right type and is returned without wrapping.
            return printableEditorEx.CreatePrintPainter(nPosition, nLength);
        }
        #endregion

        /**************************************************************************************************/
        #region --- IGenericInterfaceExtensionProvider Members

        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            // Forwards to the provider created in the constructor.
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new System.NotImplementedException();
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new System.NotImplementedException();
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new System.NotImplementedException();
        }

        /// <summary>
        /// Only the exact, case-sensitive name "UndoableReplace" is reported as available.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");

            if (stFunction == "UndoableReplace")
                return true;
            else
                return false;
        }

        /// <summary>
        /// The result always has an Output root. For UndoableReplace, the nPosition, nLength and
        /// stReplacement children of the input root are read, and the boolean result is written as
        /// "true" or "false". Example: Input with 42, 3 and "abc" returns Output "true" if the
        /// replace succeeded. Other names return an empty Output. A missing child element throws
        /// when its InnerText is read.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");

            XmlDocument returnData = new XmlDocument();
            returnData.AppendChild(returnData.CreateElement("Output"));

            if (stFunction == "UndoableReplace")
            {
                // Parsed with the current culture, matching the ToString calls in UndoableReplace
                // that build this format.
                long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
                string stReplacement = functionData.DocumentElement["stReplacement"].InnerText;
                returnData.DocumentElement.InnerText = XmlConvert.ToString(UndoableReplace(nPosition, nLength, stReplacement));
            }

            return returnData;
        }

        #endregion

        /**************************************************************************************************/
        #region --- IEditorBasedFindReplace Members

        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            // First tries the sub-view's own replace. If that is missing or returns false, it
            // calls the sub-editor's generic function, using the XML layout that CallFunction
            // reads. The result is false before Initialize or when both routes fail.
            if (_implementationEditorView != null)
            {
                // Try to find & replace directly:
                IEditorBasedFindReplace editorFindReplace = _implementationEditorView as IEditorBasedFindReplace;
                if (editorFindReplace != null && editorFindReplace.UndoableReplace(nPosition, nLength, stReplacement))
                    return true;

                // Try to find & replace via the editor/document provider interface
                IGenericInterfaceExtensionProvider gceProvEditor = _implementationEditorView.Editor as IGenericInterfaceExtensionProvider;
                if (gceProvEditor != null && gceProvEditor.IsFunctionAvailable("UndoableReplace"))
                {
                    XmlDocument xmlInput = new XmlDocument();
                    xmlInput.AppendChild(xmlInput.CreateElement("Input"));
                    xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nPosition"));
                    xmlInput.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                    xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nLength"));
                    xmlInput.DocumentElement["nLength"].InnerText = nLength.ToString();
                    xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("stReplacement"));
                    xmlInput.DocumentElement["stReplacement"].InnerText = stReplacement;

                    XmlDocument xmlOutput = gceProvEditor.CallFunction("UndoableReplace", xmlInput);
                    // bool.Parse accepts the "true" and "false" text that XmlConvert writes.
                    if (xmlOutput != null && bool.Parse(xmlOutput.DocumentElement.InnerText))
                        return true;
                }
            }

            return false;
        }

        #endregion

        /**************************************************************************************************/
        #region INotifyOnVisibilityChanged Members

        public void OnVisibilityChanged(bool bVisible)
        {
            // Visibility changes reach only sub-views that listen for them; for others this is a
            // no-op.
            if (_implementationEditorView is INotifyOnVisibilityChanged)
                ((INotifyOnVisibilityChanged)_implementationEditorView).OnVisibilityChanged(bVisible);
        }

        /// <summary>
        /// Same forwarding rule as OnVisibilityChanged.
        /// </summary>
        public void EnableVisibilityChangeNotification()
        {
            if (_implementationEditorView is INotifyOnVisibilityChanged)
                ((INotifyOnVisibilityChanged)_implementationEditorView).EnableVisibilityChangeNotification();
        }

        #endregion

        /**************************************************************************************************/
        #region --- IHasModifiableBreakpoints Members

        public long ModifyPositionForBreakpoint(long nPosition)
        {
            // When the sub-view cannot adjust breakpoint positions, the position comes back
            // unchanged.
            long nPositionModified = nPosition;

            if (_implementationEditorView is IHasModifiableBreakpoints)
                nPositionModified = ((IHasModifiableBreakpoints)_implementationEditorView).ModifyPositionForBreakpoint(nPosition);

            return nPositionModified;
        }

        /// <summary>
        /// The fallback goes through this.Select, so it records the last selection and throws
        /// before Initialize.
        /// </summary>
        public void SelectPositionForBreakpoint(long nPosition, int nLength)
        {
            if (_implementationEditorView is IHasModifiableBreakpoints)
                ((IHasModifiableBreakpoints)_implementationEditorView).SelectPositionForBreakpoint(nPosition, nLength);
            else
                this.Select(nPosition, nLength);

            return;
        }

        #endregion

        /**************************************************************************************************/
        #region --- IHasOnlineMode3 Members

        public bool FlowControlEnabled
        {
            // False when the sub-view is missing or lacks the interface. Setting the value then
            // has no effect.
            get
            {
                return _implementationEditorView is IHasOnlineMode3 &&
                    ((IHasOnlineMode3)_implementationEditorView).FlowControlEnabled;
            }
            set
            {
                if (_implementationEditorView is IHasOnlineMode3)
                    ((IHasOnlineMode3)_implementationEditorView).FlowControlEnabled = value;
            }
        }

        #endregion

        /**************************************************************************************************/
        #region --- IHasOnlineMode2 Members

        /// <summary>
        /// Gets a value indicating whether to notify only.
        /// </summary>
        /// <value><c>true</c> if notify only; otherwise, <c>false</c>.</value>
        public bool NotifyOnly()
        {
            // No status views should be attached!
            return false;
        }

        #endregion
        #region --- ILocalizableEditor Interface ---
        /// <summary>
        /// The flag is stored before forwarding and also drives Caption and the panel header. The
        /// header only picks it up at the next UpdateBasePanel, which runs on an OnlineState change
        /// or Reload.
        /// </summary>
        public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
        {
            _bLocalizationActive = bLocalizationActive;
            ILocalizableEditor localizableEditor = _implementationEditorView as ILocalizableEditor;
            if (localizableEditor != null)
                localizableEditor.SetLocalizedObject(obj, bLocalizationActive);
        }
        /// <summary>
        /// Without a localizable sub-view, no position counts as a comment.
        /// </summary>
        public bool IsComment(long nPositionCombined, string stText)
        {
            ILocalizableEditor localizableEditor = _implementationEditorView as ILocalizableEditor;
            if (localizableEditor != null)
                return localizableEditor.IsComment(nPositionCombined, stText);
            return false;
        }
        #endregion ILocalizableEditor interface

        /**************************************************************************************************/
        #region --- ISupportOnlineInstancePreselection Members

        public string GetPreselectedType(long nPosition)
        {
            // Returns an empty string when the sub-view offers no preselection.
            ISupportOnlineInstancePreselection instnacePreselection = _implementationEditorView as ISupportOnlineInstancePreselection;
            if (instnacePreselection != null)
                return instnacePreselection.GetPreselectedType(nPosition);
            return string.Empty;
        }

        /// <summary>
        /// Same fallback as GetPreselectedType: an empty string.
        /// </summary>
        public string GetInstancePath(long nPosition)
        {
            ISupportOnlineInstancePreselection instnacePreselection = _implementationEditorView as ISupportOnlineInstancePreselection;
            if (instnacePreselection != null)
                return instnacePreselection.GetInstancePath(nPosition);
            return string.Empty;
        }

        #endregion

        /**************************************************************************************************/
        #region --- IFreezableSelection Members


        public void SetSelectionFreeze(bool freeze, SelectionContext sc)
        {
            // Freezing captures position, length and range set through the public getters. Calling
            // this while already frozen therefore keeps the earlier snapshot, because those
            // getters return the frozen values. Unfreezing resets the snapshot to -1, -1 and an
            // empty array.
            if( freeze )
            {
                GetSelection( sc, out _freezeSelectionPos, out _freezeSelectionLength);
                _freezeSelectionRange = this.GetSelection();
            }
            else
            {
                _freezeSelectionLength = -1;
                _freezeSelectionPos = -1;
                _freezeSelectionRange = new SourceRange[0];
                freeze = false;
            }   

            _selectionFreeze = freeze;
        }

        /// <summary>
        /// The context is ignored; there is one freeze for all contexts.
        /// </summary>
        public bool IsSelectionFrozen(SelectionContext sc)
        {
            return _selectionFreeze;
        }



        
        #endregion

        /// <summary>
        /// Reads the live selection with the UndoRedo context, ignoring any freeze. Returns true
        /// only for a non-empty selection that differs from the last one recorded by Select.
        /// Example: after Select(120,5), a live 120/5 gives false, 200/0 gives false because it is
        /// empty, and 200/4 gives true.
        /// </summary>
        private bool SelectionTriggeredByUser()
        {
            long selectedPos;
            int selectedLen;
            GetSelectionReal(SelectionContext.UndoRedo, out selectedPos, out selectedLen);

            return !( _lastSelectedPos == selectedPos && _lastSelectedLen == selectedLen) && selectedLen > 0;
        }

        /// <summary>
        /// The caret position argument is not used. The freeze ends only when the user has made a
        /// new non-empty selection, so moving the caret alone keeps it.
        /// </summary>
        public void OnCaretUpdated(object sender, int iCaretPosition)
        {
            if (_selectionFreeze && SelectionTriggeredByUser())
                SetSelectionFreeze(false, SelectionContext.None);
        }

        /**************************************************************************************************/
        #region --- Private fields

        private PELTELOR.ElreVia.Core.Views.IEditorView _implementationEditorView = null;
        /// <summary>
        /// The project handle and object guid identify the edited object; SetObject sets them, and
        /// Equals and the object manager calls read them.
        /// </summary>
        private int       _nProjectHandle    = 0;

        private System.Guid _objectGuid = System.Guid.Empty;

        /// <summary>
        /// Holds either a read-only or a modifiable copy; which one is checked through
        /// IsObjectToModify.
        /// </summary>
        private PELTELOR.ElreVia.Core.Objects.IMetaObject _metaObject = null;
        /// <summary>
        /// Created with the control so Initialize and UpdateBasePanel can configure it.
        /// </summary>
        private InfoBarControl _basePanel   = new InfoBarControl();
        private PELTELOR.ElreVia.OnlineUI.OnlineState _onlineState;
        /// <summary>
        /// Set once in the constructor and possibly null.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider = null;
        private bool _bLocalizationActive = false;
        /// <summary>
        /// While true, the getters return the three snapshot fields below instead of the live
        /// selection.
        /// </summary>
        private bool _selectionFreeze = false;
        /// <summary>
        /// A value of -1 means no snapshot is held.
        /// </summary>
        private long _freezeSelectionPos = -1;
        private int  _freezeSelectionLength = -1;
        private IEnumerable<SourceRange> _freezeSelectionRange = new SourceRange[0];

        /// <summary>
        /// The last non-empty selection made through Select; -1 until the first one.
        /// </summary>
        private long _lastSelectedPos = -1;
        private int _lastSelectedLen = -1;

        #endregion

    }


    /// <summary>
    /// Adapts an old painter to IPrintPainterEx by passing it the context's Graphics and the
    /// current page rectangle. The consumed height and the return value pass through unchanged.
    /// </summary>
    internal class PrintPainterWrapper : PELTELOR.ElreVia.Core.Printing.IPrintPainterEx
    {
        public PrintPainterWrapper(PELTELOR.ElreVia.Core.Printing.IPrintPainter pp)
        {
            if (pp == null)
                throw new System.ArgumentNullException("pp");

            _pp = pp;
        }

        #region --- IPrintPainterEx Members

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            // The meaning of the returned flag is defined by the wrapped painter.
            return _pp.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
        }
        #endregion

        #region --- Private fields
        private PELTELOR.ElreVia.Core.Printing.IPrintPainter _pp;
        #endregion
    }

    /// <summary>
    /// Converts between multi-range selections and sub-views that only know one position and
    /// length.
    /// </summary>
    internal static class MultiSelectionHelper
    {
        /// <summary>
        /// Native multi-selection is used when available. Otherwise the single selection becomes
        /// one range, unless its position is -1. Example: position 10 with length 0 gives the
        /// single range (10,0), so a bare caret still counts as a range. A null view gives the
        /// empty array.
        /// </summary>
        internal static IEnumerable<SourceRange> GetSelection(IEditorView editorView)
        {
            if( editorView is ISupportsMultiSelection )
                return ((ISupportsMultiSelection)editorView).GetSelection();

            if( editorView != null )
            {
                long pos = 0;
                int  len = 0;
                editorView.GetSelection(out pos, out len);
                if( pos != -1 )
                    return new SourceRange[1] { new SourceRange(pos,len)};
                else
                    return EMPTY_SOURCERANGE_ARRAY;
            }

            return EMPTY_SOURCERANGE_ARRAY;
        }

        /// <summary>
        /// True for null or a sequence with no elements. Enumeration stops at the first element, so
        /// long sequences are not walked.
        /// </summary>
        internal static bool IsSelectionEmpty(IEnumerable<SourceRange> selection)
        {
            if (selection != null)
            {
                foreach (SourceRange r in selection)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Views without multi-selection receive only the last range. Example: ranges (5,2) and
        /// (30,4) become Select(30,4). A null or empty selection becomes Select(-1, 0), and a null
        /// view is ignored.
        /// </summary>
        internal static void Select(IEditorView editorView, IEnumerable<SourceRange> selection)
        {
            if( editorView is ISupportsMultiSelection )
                ((ISupportsMultiSelection)editorView).Select(selection);
            else if( editorView != null )
            {
                // Fallback: Use last range only
                long pos = -1;
                int  len = 0;
                if (selection != null)
                {
                    foreach (SourceRange r in selection)
                    {
                        pos = r.Position;
                        len = r.Length;
                    }
                }
                editorView.Select(pos, len);
            }
        }

        /// <summary>
        /// A zero-length array has no elements to change, so one instance serves every caller.
        /// </summary>
        static readonly SourceRange[] EMPTY_SOURCERANGE_ARRAY = new SourceRange[0];
    }

}
