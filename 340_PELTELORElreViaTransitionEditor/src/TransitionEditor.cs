using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TransitionEditor
{
	[TypeGuidAttribute("{8BA0AB49-7356-4680-9A53-1440E4791B04}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
	public class TransitionEditor : UserControl, 
		ITransitionEditor, IHasOnlineMode3, IPrintableEx, IGenericInterfaceExtensionProvider, IEditorBasedFindReplace, 
		INotifyOnVisibilityChanged, IHasModifiableBreakpoints, ISupportsMultiSelection, ILocalizableEditor, 
		ISupportOnlineInstancePreselection, IFreezableSelection, IContextBasedSelection
	{
        IEditorView _implementationEditorView;
	    private InfoBarControl _basePanel = new InfoBarControl();
        /// <summary>
        /// This may be null. The generic event methods then throw NotImplementedException.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

		/// <summary>
		/// R/O - Get the object guid of the object, which this editor shows
		/// </summary>
		/// <value>The object guid.</value>
		public System.Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

        System.Guid _objectGuid;
        int _nProjectHandle;
		/// <summary>
		/// Sets the object, which will be shown by the editor
		/// </summary>
		/// <param name="nProjectHandle">Handle of project, where object is located</param>
		/// <param name="objectGuid">GUID of object to show</param>
		/// <remarks>Call Reload() after calling this method</remarks>
		public void SetObject(int nProjectHandle, System.Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			// The cached meta object belongs to the previous object and is dropped. The next
			// GetObjectToRead or GetObjectToModify fetches it again.
			_metaObject = null;

		    if (_implementationEditorView == null || _implementationEditorView.Editor == null)
		        throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

		    // The check guards against an inner editor that is this wrapper itself, which would
		    // otherwise call back into SetObject without end.
		    if (_implementationEditorView.Editor != this)
		        _implementationEditorView.Editor.SetObject(nProjectHandle, objectGuid);
		}

		/// <summary>
		/// R/O - Get the project handle of the object, which this editor shows
		/// </summary>
		/// <value>The project handle.</value>
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// Save the object, if it is dirty
		/// </summary>
		/// <param name="bCommit">Commit save</param>
		public void Save(bool bCommit)
		{
		    if (_implementationEditorView == null || _implementationEditorView.Editor == null)
		        throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

		    if (_implementationEditorView.Editor != this)
		        _implementationEditorView.Editor.Save(bCommit);

		    // The wrapper's own cache is written only when it holds a modifiable instance. A cache
		    // filled by GetObjectToRead, or an empty cache, is not written.
		    if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
		    {
                // The cache is cleared after writing, so later calls fetch a fresh instance from
                // the object manager.
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
		        _metaObject = null;
            }
		}

        IMetaObject _metaObject;

		/// <summary>
		/// Get the meta object instance to modify
        /// Mostly only the returned guid is needed.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
                // The cached instance is reused only if it is already a modifiable one. A
                // read-only instance cached by GetObjectToRead is replaced with a modifiable one.
                if (_metaObject != null
                        && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                  return _metaObject;
                }
				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
            } catch 
			{
				return null;
			}
		}

		/// <summary>
		/// Get the meta object instance to read
		/// </summary>
		/// <returns>The interface IMetaObject of the instance to read</returns>
		public IMetaObject GetObjectToRead()
		{
            // Any cached instance is returned as is, whether it was fetched for reading or for
            // modifying.
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            return _metaObject;
        }

		/// <summary>
		/// Reload the told object from the object manager, existing changes are thrown away
		/// </summary>
		public void Reload()
		{
			if (_implementationEditorView == null || _implementationEditorView.Editor == null)
				throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

			// Pending changes in the cached instance are discarded, and the selection freeze is
			// released because its range may not match the reloaded text.
			_metaObject = null;
			if (_implementationEditorView.Editor != this)
				_implementationEditorView.Editor.Reload();

		    SetSelectionFreeze(false, SelectionContext.Invalid);
		}

		/// <summary>
		/// Sets the object to show in the form to the told object
		/// </summary>
		/// <param name="obj">The object, which should be shown</param>
		/// <param name="bLocalizationActive">true if localization is active</param>
		public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
		{
            // The flag follows bLocalizationActive. It enables or disables
            // localized captions and header text from then on.
            _bLocalizationActive = bLocalizationActive;

            if (_implementationEditorView is ILocalizableEditor)
                ((ILocalizableEditor)_implementationEditorView).SetLocalizedObject(obj, bLocalizationActive);
		}
        bool _bLocalizationActive;
        

		/// <summary>
		/// Selects the specified range of the underlying text/text-based-object for editors which handle only one selection-range
		/// </summary>
		/// <param name="nPosition">The position in characters</param>
		/// <param name="nLength">Length in characters</param>
		public void Select(long nPosition, int nLength)
		{
            if (_implementationEditorView == null)
                throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

            // Only non-empty selections are remembered, so a later caret update can tell a
            // programmatic selection from one the user made. A zero-length Select leaves the
            // previous values in place.
            if (nLength > 0)
            {
                _lastSelectedPos = nPosition;
                _lastSelectedLen = nLength;
            }

            _implementationEditorView.Select(nPosition, nLength);
		}            

        /// <summary>
		/// Selects the specified ranges of the underlying text/text-based-object if editor supports ISupportsMultiSelection
		/// </summary>
		/// <param name="selection">
		/// A list of <see cref="SourceRange"/> structs containing the ranges to select. 
		/// If all ranges are cleared the editor does not configure any selection range.
		/// The positions have to be in ascending order and disjoint.
		/// </param>
		/// <remarks>
		/// Handled like normal select (call of <see cref="IEditorView.Select(long, int)"/> for editors, 
		/// which do not implement <see cref="ISupportsMultiSelection"/>.
		/// </remarks>		
        public void Select(IEnumerable<SourceRange> selection)
        {
            MultiSelectionHelper.Select(_implementationEditorView, selection);
        }
		/// <summary>
		/// Removes all highlighting for the passed tag from the editor's text
		/// </summary>
		/// <param name="tag">Tag to identify the highlighting</param>
		public void UnmarkAll(object tag)
		{
            if (_implementationEditorView == null)
                throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

            _implementationEditorView.UnmarkAll(tag);
		    SetSelectionFreeze(false, SelectionContext.Invalid);
		}

		/// <summary>
		/// Returns the interface IEditor
		/// </summary>
		public IEditor Editor
		{
			get
			{
				return this;
			}
		}
		
		/// <summary>
		/// Marks the specified range of the underlying text of a editor
		/// </summary>
		/// <param name="nPosition">Position in characters</param>
		/// <param name="nLength">Length in characters</param>
		/// <param name="tag">Used to identify the marking (erase purposes)</param>
		public void Mark(long nPosition, int nLength, object tag)
		{
			if (_implementationEditorView == null) 
				throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

			_implementationEditorView.Mark(nPosition, nLength, tag);
		}

        /// <summary>
        /// Compares two positions within the editor
        /// </summary>
        /// <param name="nPosition1">First position</param>
        /// <param name="nPosition2">Second position</param>
        /// <returns>Result of the comparison done by the sub-editor</returns>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            if (_implementationEditorView == null)
                throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

            return _implementationEditorView.ComparePositions(nPosition1, nPosition2);
        }

        private void GetSelectionReal(SelectionContext sc, out long nPosition, out int nLength)
        {
            if (_implementationEditorView == null)
                throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

            var ec = _implementationEditorView as IContextBasedSelection;
            if (ec != null)
                ec.GetSelection(sc, out nPosition, out nLength);
            else
                _implementationEditorView.GetSelection(out nPosition, out nLength);
        }


        /// <summary>
        /// Selects the specified range of the underlying text/text-based-object
        /// </summary>
        /// <param name="sc">context</param>
        /// <param name="nPosition">The position in characters</param>
        /// <param name="nLength">Length in characters</param>
        public void Select(SelectionContext sc, long nPosition, int nLength)
        {
			Select(nPosition, nLength);
        }

        /// <summary>
        /// Gets the selected range of the underlying text/text-based-object
        /// </summary>
        /// <param name="sc">context</param>
        /// <param name="nPosition">The position of the selection in characters (-1 if no text is selected)</param>
        /// <param name="nLength">The length of the selection in characters(0 if no text is selected)</param>
        public void GetSelection(SelectionContext sc, out long nPosition, out int nLength)
        {
            // While frozen, the stored range is returned instead of the live one, even if the
            // inner editor's selection has changed since.
            if (_selectionFreeze)
            {
                nPosition = _freezeSelectionPos;
                nLength = _freezeSelectionLength;
            }
            else
            {
                GetSelectionReal(sc, out nPosition, out nLength);
            }
        }

		/// <summary>
		/// Get the selected range of the underlying text/text-based-object
		/// </summary>
		/// <param name="nPosition">The position of the selection in characters (-1 if no text is selected)</param>
		/// <param name="nLength">The length of the selection in characters(0 if no text is selected)</param>
        public void GetSelection(out long nPosition, out int nLength)
        {
            GetSelection(SelectionContext.Invalid, out nPosition, out nLength);
        }

        IEnumerable<SourceRange> _freezeSelectionRange = new SourceRange[0];
        /// <summary>
        /// Get the list of the selection.
        /// </summary>
        public IEnumerable<SourceRange> GetSelection()
        {
            if (_selectionFreeze)
                return _freezeSelectionRange;
            else
                return MultiSelectionHelper.GetSelection(_implementationEditorView);
        }
		/// <summary>
		/// Determines if this editor implements and enabled a standard command
		/// </summary>
		/// <param name="commandGuid">The guid of the command to check</param>
		/// <returns>true if the editor implements and enables this command</returns>
		/// <remarks>
		/// Call this one method before calling ExecuteStandardCommand
		/// </remarks>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
            if (_implementationEditorView == null)
                throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

            return _implementationEditorView.CanExecuteStandardCommand(commandGuid);
		}
        bool _selectionFreeze = false;
        long _freezeSelectionPos = -1;
        int _freezeSelectionLength = -1;

        /// <summary>
        /// Sets whether or not the selection range may be changed by the editor.
        /// </summary>
        /// <param name="freeze">Whether to freeze the selection range or not (= release the selection range)</param>
        /// <param name="sc"></param>
        public void SetSelectionFreeze(bool freeze, SelectionContext sc)
        {
            // The single range and the multi-range list are both captured before the freeze flag
            // is set. GetSelection therefore still reads the live editor here rather than the old
            // frozen values.
            if (freeze)
            {
                GetSelection(sc, out _freezeSelectionPos, out _freezeSelectionLength);
                _freezeSelectionRange = GetSelection();
            }
            else
            {
                _freezeSelectionLength = -1;
                _freezeSelectionPos = -1;
                _freezeSelectionRange = new SourceRange[0];
                // Releasing always resets position and length to -1 and the range list to empty,
                // so a frozen read after release cannot return stale values.
                freeze = false;
            }
            _selectionFreeze = freeze;
        }

		/// <summary>
		/// Returns if the selection is currently frozen
		/// </summary>
		/// <param name="sc">context</param>
		/// <returns>true if the selection is frozen</returns>
		public bool IsSelectionFrozen(SelectionContext sc)
        {
            return _selectionFreeze;
        }

        long _lastSelectedPos = -1;
        int _lastSelectedLen = -1;

        private bool SelectionTriggeredByUser()
        {
            long nPosition;
            int nLength;

            GetSelectionReal(SelectionContext.CaretUpdated, out nPosition, out nLength);

            // Counts as a user selection only when the caret selection differs from the range last
            // set through Select and is non-empty. A range set by this editor itself (for example
            // position 10, length 5 after Select(10, 5)) therefore does not release a frozen
            // selection.
            return _lastSelectedPos != nPosition || _lastSelectedLen != nLength ? nLength > 0 : false;
        }
        
        /// <summary>
        ///  This method raises the OnCaretUpdated event.
        /// </summary>
        /// <param name="sender">The sender of the event (normally the instance of IECTextEditor).</param>
        /// <param name="iCaretPosition">The new caret position in character (position starting with 0)</param>
        public void OnCaretUpdated(object sender, int iCaretPosition)
        {
            // A frozen selection is released only by a new, non-empty selection made in the inner
            // editor. Plain caret moves and programmatic selections keep it.
            if (_selectionFreeze && SelectionTriggeredByUser())
            {
                SetSelectionFreeze(false, SelectionContext.Invalid);
            }
        }


		/// <summary>
		/// GUI control representing the graphical part of the editor
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}
		
		/// <summary>
		/// GUI controls, which are part of the editor and can receive focus
		/// </summary>
		public Control[] Panes 
		{
			get
			{
                if (_implementationEditorView == null)
                    throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

                return new Control[] { _implementationEditorView.Control };
			}
		}

		/// <summary>
		/// Pointer to an icon for a large view, e. g. a task bar button
		/// </summary>
		/// <returns>null, if not implemented, otherwise an icon object</returns>
		public Icon LargeIcon
		{
			get
			{
                if (_implementationEditorView != null)
                    return _implementationEditorView.LargeIcon;
                
				return null;
			}
		}

		/// <summary>
		/// Caption for the editing view
		/// </summary>
		public string Caption
		{
			get
			{
                IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
				Debug.Assert(ms != null);
				
				// if an implementation object is passed, show the owner in the caption, 
				// because the impl object name alone does not tell the user which impl object we 
				// are talking about
				if (ms.ParentObjectGuid != System.Guid.Empty)
				{
					IMetaObjectStub owner = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, ms.ParentObjectGuid);
					Debug.Assert(owner != null);
					
                    string caption = string.Format("{0}.{1}", owner.Name, ms.Name);

				    // Only the combined caption is localized. The plain name in the else branch is
				    // returned unchanged.
				    if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
				        return APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(caption, LocalizationContent.Names);

                    return caption;
				}
				else
				{
					return ms.Name;
				}
			}
		}
		
		/// <summary>
		/// Description, which si shown as Tooltip text
		/// </summary>
		public string Description
		{
			get
			{
				return string.Format(
					"{0}\r\n{1}", 
					APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid), 
					StringHelper.GetOnlineStateString(OnlineState.OnlineApplication, OnlineState.InstancePath));
			}
		}

		/// <summary>
		/// Gets the preferred default docking position for the view (TypeGuidAttribute for meta objects)
		/// </summary>
		/// <value>The position the instances of this type of editor should be docked at by default on first opening</value>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Document;
			}
		}

        /// <summary>
        /// Executes a standard command
        /// </summary>
        /// <param name="commandGuid">The guid of the command to execute</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (_implementationEditorView == null)
                throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

            _implementationEditorView.ExecuteStandardCommand(commandGuid);
        }

		
		/// <summary>
		/// Pointer to an icon for a small view, e. g. a task bar button
		/// </summary>
		/// <returns>null, if not implemented, otherwise an icon object</returns>
		public Icon SmallIcon
		{
			get
			{
                if (_implementationEditorView != null)
                    return _implementationEditorView.SmallIcon;

				return null;
			}
		}
		
		
		/// <summary>
		/// Gets the possible docking positions for the view (TypeGuidAttribute for meta objects)
		/// </summary>
		/// <remarks>Doesn't matter, if not implemented</remarks>
		/// <value>The allowed positions</value>
		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Document;
			}
		}

		/// <summary>
		/// Initializes the current editor with the given editor to use
		/// </summary>
		/// <param name="implementationEditorView">The editor view which will be used as sub-editor for this editor</param>
		public void Initialize(IEditorView implementationEditorView)
		{
			if (implementationEditorView == null) 
				throw new ArgumentNullException("implementationEditorView");
			if (implementationEditorView.Control == null)
				throw new ArgumentException("The control of the sub-editor view is null.");
			if (implementationEditorView.Editor == null)
				throw new ArgumentException("The editor of the sub-editor view is null.");

 			_implementationEditorView = implementationEditorView;
 			// The inner control fills the info bar, and the info bar fills this control. Clearing
 			// Controls first leaves the info bar as the only child.
 			_implementationEditorView.Control.Dock = DockStyle.Fill;

			// The theme and caret hooks are applied only when the inner control supports the
			// matching interface. Other controls work without them.
			if (implementationEditorView.Control is IIECTextEditor8)
				((IIECTextEditor8)implementationEditorView.Control).EnableThemes = true;

            IIECTextEditor9 editor9 = implementationEditorView.Control as IIECTextEditor9;
            if (editor9 != null)
            {
                // Caret updates drive the automatic release of a frozen selection. Without this
                // subscription a freeze lasts until Reload, UnmarkAll or hiding.
                editor9.CaretUpdated += new CaretUpdateCallback(OnCaretUpdated);
            }
 			
			_basePanel.HeaderVisible = false;
			_basePanel.ContentControl = _implementationEditorView.Control;
			_basePanel.Dock = DockStyle.Fill;
			_basePanel.HeaderClick += new EventHandler(OnBasePanelHeaderClick);
			
			Controls.Clear();
			Controls.Add(_basePanel);
        }

		/// <summary>
		/// Gets the sub-editor view, which is owned by this editor (error checking).
		/// </summary>
		/// <value>The sub-editor view, which is responsible for editing the object</value>
		public IEditorView ImplementationEditorView
		{
			get
			{
				return _implementationEditorView;
			}
		}

        /// <summary>
        /// Lets the user select the online state for the object of this editor
        /// </summary>
        /// <param name="uiServices">Online UI services used for the selection</param>
        /// <param name="onlineState">The selected online state</param>
        /// <returns>true if an online state has been selected</returns>
        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            if (uiServices == null)
                throw new ArgumentNullException("uiServices");

            onlineState = default(OnlineState);
            return uiServices.SelectOnlineState(Editor.ProjectHandle, Editor.ObjectGuid, out onlineState);
        }

		OnlineState _onlineState;

		void UpdateBasePanel()
		{
			// An empty application guid means offline. The header bar is then hidden and its text
			// left unchanged.
			if (OnlineState.OnlineApplication == Guid.Empty)
			{
				_basePanel.HeaderVisible = false;
				return;
			}

		    _basePanel.HeaderText = APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive
		                         ? APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(OnlineState.InstancePath)
		                         : OnlineState.InstancePath;
			_basePanel.HeaderVisible = true;
		}

		/// <summary>
		/// R/W - Gets or sets the online state. Only allowed if DeviceState.OnlineApplicationName is not empty.
		/// </summary>
		/// <value>The state of the online.</value>
		public OnlineState OnlineState
		{
			get 
			{
                return _onlineState;
            }
			set 
			{
				if (_implementationEditorView == null || _implementationEditorView.Editor == null)
					throw new ApplicationException("The sub-editor of this transition editor instance has not been set yet.");

				// The inner view receives the state before it is stored here and the caption is
				// refreshed, so Caption and Description read the new state.
				if (_implementationEditorView is IHasOnlineMode)
					((IHasOnlineMode)_implementationEditorView).OnlineState = value;
                _onlineState = value;
				APEnvironment.Engine.Frame.UpdateCaption(this);
				
				UpdateBasePanel();
            }
		}

		void OnBasePanelHeaderClick(object sender, EventArgs e)
		{
		    IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
		    Debug.Assert(ms != null);

		    APEnvironment.Engine.Frame.OpenEditorView(ms, Guid.Empty, null);
        }

        /// <summary>
        /// On handle destroyed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The header click handler is removed when the handle is destroyed. Removing with a
            // new delegate works because delegates with the same target and method compare equal.
            base.OnHandleDestroyed(e);
            if (_basePanel != null)
            {
                _basePanel.HeaderClick -= new EventHandler(OnBasePanelHeaderClick);
            }
        }

        /// <summary>
        /// Creates an ojbect which can be used to page/print
        /// </summary>
        /// <param name="nPosition">Start position ot print (-1 for whole editor)</param>
        /// <param name="nLength">Length of range to print (ignored for whole editor)</param>
        /// <returns>The print painter of the sub-editor, or null if it is not printable</returns>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // The older IPrintable is checked first and wrapped to fit IPrintPainterEx. A view
            // implementing both gets the wrapped painter.
            if (_implementationEditorView is IPrintable)
                return new PrintPainterWrapper(((IPrintable)_implementationEditorView).CreatePrintPainter(nPosition, nLength));

            IPrintableEx printableEx = _implementationEditorView as IPrintableEx;
            if (printableEx != null)
                return printableEx.CreatePrintPainter(nPosition, nLength);
            
            return null;
        }

        /// <summary>
        /// Raise an event via Generic Events Mechanism
        /// </summary>
        /// <param name="stEvent">Event identifier</param>
        /// <param name="eventData">XML document for holding the event's data (can be xml element node itself or specific document)</param>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider == null)
                throw new NotImplementedException();

            _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
        }

        /// <summary>
        /// Attach to an event via Generic Events Mechanism
        /// </summary>
        /// <param name="stEvent">Event identifier</param>
        /// <param name="callback">An callback implementation</param>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider == null)
                throw new NotImplementedException();

            _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
        }

        /// <summary>
        /// Detach from an event via Generic Events Mechanism
        /// </summary>
        /// <param name="stEvent">Event identifier</param>
        /// <param name="callback">An callback implementation</param>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider == null)
                throw new NotImplementedException();

            _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
        }

        /// <summary>
        /// Queries if a function (specified by its function identifier) is available for use via the Generic Interface Extension Extensions
        /// </summary>
        /// <param name="stFunction">Function identifier</param>
        /// <returns>true if the function identified by stFunction is available; otherwise false</returns>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");

            // UndoableReplace is the only function this editor offers. Every other name reports
            // false and CallFunction then returns just the empty "Output" root.
            if (stFunction == "UndoableReplace")
                return true;

            return false;
        }

        /// <summary>
        /// Call a function via the Generic Interface Extension Extensions
        /// </summary>
        /// <param name="stFunction">Function identifer</param>
        /// <param name="functionData">XML document for holding the function's input and ouput data (can be xml element node itself or specific document)</param>
        /// <returns>Output document containing output data of the function if the editor provides this information, null otherwise</returns>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");

            if (functionData == null)
                throw new ArgumentNullException("functionData");

            XmlDocument output = new XmlDocument();
            // The root element exists even when no function ran, so callers can always read
            // DocumentElement.
            output.AppendChild(output.CreateElement("Output")); // dumy root element

            if (stFunction == "UndoableReplace")
            {
                // The input must contain nPosition, nLength and stReplacement child elements. A
                // missing element or an unparsable number throws.
                long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
                string stReplacement = functionData.DocumentElement["stReplacement"].InnerText;
                
                output.DocumentElement.InnerText = XmlConvert.ToString(UndoableReplace(nPosition, nLength, stReplacement));
            }

            return output;
        }

        /// <summary>
        /// Implementation of undoable replace
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="stReplacement"></param>
        /// <returns>success</returns>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            // The inner view's own replace is tried first, then the generic function of its
            // editor. False is returned only when neither reports success.
            if (_implementationEditorView != null) // first the sub editor view
            {
                if (_implementationEditorView is IEditorBasedFindReplace)
                {
                    IEditorBasedFindReplace ifr = (IEditorBasedFindReplace)_implementationEditorView;
                    if (ifr.UndoableReplace(nPosition, nLength, stReplacement))
                        return true;
                }
                if (_implementationEditorView.Editor is IGenericInterfaceExtensionProvider)
                {
                    IGenericInterfaceExtensionProvider gixp = (IGenericInterfaceExtensionProvider)_implementationEditorView.Editor;
                    if (gixp.IsFunctionAvailable("UndoableReplace"))
                    {
                        XmlDocument input = new XmlDocument();
                        input.AppendChild(input.CreateElement("Input")); // dumy root element
                        input.DocumentElement.AppendChild(input.CreateElement("nPosition"));
                        input.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                        input.DocumentElement.AppendChild(input.CreateElement("nLength"));
                        input.DocumentElement["nLength"].InnerText = nLength.ToString();
                        input.DocumentElement.AppendChild(input.CreateElement("stReplacement"));
                        input.DocumentElement["stReplacement"].InnerText = stReplacement;
                        XmlDocument output = gixp.CallFunction("UndoableReplace", input);
                        // The inner editor's output root is expected to hold a text that
                        // bool.Parse accepts, such as "true" or "false".
                        if (output != null && bool.Parse(output.DocumentElement.InnerText))
                            return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Invoked when the visible property of the editor has been changed
        /// </summary>
        /// <param name="bVisible">Current value of the visible attribute</param>
        public void OnVisibilityChanged(bool bVisible)
        {
            if (_implementationEditorView is INotifyOnVisibilityChanged)
                ((INotifyOnVisibilityChanged)_implementationEditorView).OnVisibilityChanged(bVisible);

            // Hiding the editor releases any frozen selection.
            if (!bVisible)
                SetSelectionFreeze(false, SelectionContext.Invalid);
        }

        /// <summary>
        /// Enables notification of changing visibility of the editor
        /// </summary>
        /// <remarks>Forwarded to the sub-editor, if it supports visibility notifications.</remarks>
        public void EnableVisibilityChangeNotification()
        {
            if (_implementationEditorView is INotifyOnVisibilityChanged)
                ((INotifyOnVisibilityChanged)_implementationEditorView).EnableVisibilityChangeNotification();
        }

        /// <summary>
        /// Modifies a position for setting a breakpoint.
        /// </summary>
        /// <param name="nPosition">Current position</param>
        /// <returns>New position within the editor</returns>
        public long ModifyPositionForBreakpoint(long nPosition)
        {
            long nResult = nPosition;
            if (_implementationEditorView is IHasModifiableBreakpoints)
                nResult = ((IHasModifiableBreakpoints)_implementationEditorView).ModifyPositionForBreakpoint(nPosition);

            return nResult;
        }

        /// <summary>
        /// Select the position temporarly for the setting or deleting a breakpoint
        /// </summary>
        public void SelectPositionForBreakpoint(long nPosition, int nLength)
        {
            // Without inner breakpoint support this falls back to a normal Select, which also
            // updates the remembered range.
            if (_implementationEditorView is IHasModifiableBreakpoints)
                ((IHasModifiableBreakpoints)_implementationEditorView).SelectPositionForBreakpoint(nPosition, nLength);
            else
                Select(nPosition, nLength);
        }

        /// <summary>
        /// R/W - Gets or sets the flow control view.
        /// </summary>
        /// <value>The flow control view.</value>
        /// <remarks>
        /// In case of online co-operation the server starts the control flow handling immediately.
        /// </remarks>
        public bool FlowControlEnabled
        {
            // Reads false, and ignores writes, when the inner view does not support flow control.
            get { return _implementationEditorView is IHasOnlineMode3 && ((IHasOnlineMode3)_implementationEditorView).FlowControlEnabled; }
            set
            {
                if (_implementationEditorView is IHasOnlineMode3)
                {
                    ((IHasOnlineMode3)_implementationEditorView).FlowControlEnabled = value;
                }
            }
        }

        /// <summary>
        /// Notifier function which can be used to handle changes without getting involved with the real visualization (e.g TreeView)
        /// </summary>
        /// <returns>true if only notification fucntions should be used</returns>
        public bool NotifyOnly()
        {
            return false;
        }

        /// <summary>
        /// Determines whether the selected position in the editor is a comment or not
        /// </summary>
        /// <param name="nPositionCombined">Position in editor</param>
        /// <param name="stText">Text at position</param>
        /// <returns>True if the position is a comment, false otherwise</returns>
        public bool IsComment(long nPositionCombined, string stText)
        {
            ILocalizableEditor le = _implementationEditorView as ILocalizableEditor;
            return le != null && le.IsComment(nPositionCombined, stText);
        }
        
        /// <summary>
        /// Retrieve the type of the instance predecessor object which is selected (preselected) at the nPosition
        /// </summary>
        /// <param name="nPosition">Position in the predecessor</param>
        /// <returns>selected type</returns>
        public string GetPreselectedType(long nPosition)
        {
            ISupportOnlineInstancePreselection io = _implementationEditorView as ISupportOnlineInstancePreselection;
            if (io != null)
                return io.GetPreselectedType(nPosition);

            // Inner views without preselection support give an empty string instead of null.
            return string.Empty;
        }

        /// <summary>
        /// Retrieve the instance path of the predecessor object which is selected (preselected) at the nPosition
        /// </summary>
        /// <param name="nPosition">Position in the predecessor</param>
        /// <returns>selected type</returns>
        public string GetInstancePath(long nPosition)
        {
            ISupportOnlineInstancePreselection io = _implementationEditorView as ISupportOnlineInstancePreselection;
            if (io != null)
                return io.GetInstancePath(nPosition);

            return string.Empty;
        }
        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			Name = "TransitionEditor";
			ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Only the hash code of the editor independent identified by project handle and object guid and online state is calculated
        /// because this is neccessary to distinguish between editors (independent from a view state).
        /// </summary>
        /// <returns>Hash code of project handle, object guid and online state</returns>
        public override int GetHashCode()
        {
            // The hash uses the same three fields as Equals: project handle, object guid and
            // online state. Any change to one of them must be made in both places so equal editors
            // keep equal hashes.
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _onlineState.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
        /// </returns>
        public override bool Equals(Object obj)
        {
            TransitionEditor te = obj as TransitionEditor;
            // Two editors are equal when they show the same object of the same project in the same
            // online state, regardless of view state.
            return te != null && _nProjectHandle == te._nProjectHandle 
                && _objectGuid == te._objectGuid && _onlineState.Equals(te._onlineState);
        }
	}

    internal class PrintPainterWrapper : IPrintPainterEx
    {
        IPrintPainter _pp;

        public PrintPainterWrapper(IPrintPainter pp)
        {
            if (pp == null)
                throw new ArgumentNullException("pp");

            _pp = pp;
        }

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            return _pp.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
        }
    }

    static class MultiSelectionHelper
    {
        private static readonly SourceRange[] EMPTY_SOURCERANGE_ARRAY = new SourceRange[0];

        internal static IEnumerable<SourceRange> GetSelection(IEditorView editorView)
        {
            if (editorView is ISupportsMultiSelection)
                return ((ISupportsMultiSelection)editorView).GetSelection();

            if (editorView != null)
            {
                long nPosition;
                int nLength;
                editorView.GetSelection(out nPosition, out nLength);
                // A position of -1 means nothing is selected and yields an empty sequence. Any
                // other position gives exactly one range, even with length 0.
                if (nPosition != -1)
                    return new SourceRange[] { new SourceRange(nPosition, nLength) };
            }
            return EMPTY_SOURCERANGE_ARRAY;
        }

        internal static bool IsSelectionEmpty(IEnumerable<SourceRange> selection)
        {
            if (selection != null)
            {
                // Returns on the first element, so only whether the sequence has any element is
                // checked, without enumerating the rest.
                foreach (var item in selection)
                    return false;
            }
            return true;
        }

        internal static void Select(IEditorView editorView, IEnumerable<SourceRange> selection)
        {
            if (editorView is ISupportsMultiSelection)
            {
                ((ISupportsMultiSelection)editorView).Select(selection);
            }
            else if (editorView != null)
            {
                long nPosition = -1;
                int nLength = 0;
                if (selection != null)
                {
                    // Only the last range of the sequence is kept, because the inner editor can
                    // take a single range only. An empty or null sequence gives position -1 and
                    // length 0.
                    foreach (SourceRange range in selection)
                    {
                        nPosition = range.Position;
                        nLength = range.Length;
                    }
                }
                editorView.Select(nPosition, nLength);
            }
        }
    }
}
