/*
 * Hosts a switchable declaration editor for a logical exchange GVL, with a bar for choosing the
 * device this GVL is mapped to. SetObject records the project handle and GUID, GetObjectToRead
 * loads the meta object, and Reload then reads the mapping index and checkbox states and calls
 * RefillMappings to fill the combo box. Picking a device, Reset and the checkboxes write straight
 * to the object manager through SaveMappedDevice or _btUpdate_Click rather than through Save. The
 * flags _bReleadActive and _bInit keep changes made by code from being written back as if the user
 * had made them.
 */
using PELTELOR.ElreVia.OnlineUI;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.Core.Components;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using PELTELOR.ElreVia.ObjectsWin;
using System.Drawing;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.LogicalExchange
{
    [ TypeGuid( "{86958B7B-6A05-419c-91C3-20C6EE320F80}" ) ]
    [ AssociatedOnlineHelpTopic( "ELREVIA_Safety.chm::/sil3_gvl_exchange_editor.htm" ) ]
    public partial class LogicalExchangeGVLEditor : UserControl, IEditor, IEditorView, IView, IHasOnlineMode, IPrintable
    {
        public LogicalExchangeGVLEditor( )
        {
            InitializeComponent( );
            // The inner editor does the declaration editing; this control only adds the mapping
            // bar and passes the view calls on to it.
            _interfaceEditorView = APEnvironment.CreateSwitchableDeclarationEditor( );
            // The shared provider lets the inner editor reach the GVL's text through its interface
            // object.
            _interfaceEditorView.Initialize( this, SmallIcon, LargeIcon, TEXT_DOCUMENT_PROVIDER, UnresolvedDeclarationContext.LogicalVariable );
            _interfaceEditorView.Control.Dock = DockStyle.Fill;
            // The inner editor fills the info bar, and the header stays hidden until an online
            // state with an instance path is set.
            _basePanel.ContentControl = _interfaceEditorView.Control;
            _basePanel.HeaderVisible = false;
            this.Controls.Add( _basePanel );
        }

        static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new GVLTextDocumentProvider( );

        /// <summary>
        /// Every IEditorView call and every print request is passed on to this inner editor.
        /// </summary>
        private ISwitchableDeclarationEditor _interfaceEditorView;
        private int _nProjectHandle;
        private Guid _objectGuid;
        /// <summary>
        /// Filled lazily by GetObjectToRead and cleared by SetObject. While it is null, Reload and
        /// RefillMappings skip all work that depends on the object.
        /// </summary>
        private IMetaObject _metaObject;
        private OnlineState _onlineState;

        /// <summary>
        /// True only while Reload runs, so the checkbox handlers do not save the values that Reload
        /// sets.
        /// </summary>
        private bool _bReleadActive;

        /// <summary>
        /// Index into MappedDevices of the entry this editor shows. It stays -1 until Reload finds
        /// a physical device with mapped entries.
        /// </summary>
        int _iMappedIndex = -1;
        /// <summary>
        /// True while RefillMappings fills the combo box, so setting the selection from code does
        /// not save a mapping.
        /// </summary>
        bool _bInit = false;

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon( GetType( ), "PELTELOR.ElreVia.LogicalExchangeGVLEditor.Resources.GVLSmall.ico" ); }
        }

        #region Overwritten Control methods

        /// <summary>
        /// The handler is added when the window handle is created and removed when it is destroyed,
        /// so the two stay balanced if the handle is recreated.
        /// </summary>
        protected override void OnHandleCreated( EventArgs e )
        {
            base.OnHandleCreated( e );

            APEnvironment.ObjectMgr.ObjectModified += OnObjectMgrObjectModified;
            this.VisibleChanged += OnVisibleChanged;
        }

        protected override void OnHandleDestroyed( EventArgs e )
        {
            APEnvironment.ObjectMgr.ObjectModified -= OnObjectMgrObjectModified;
            this.VisibleChanged -= OnVisibleChanged;
            base.OnHandleDestroyed( e );
        }

        /// <summary>
        /// Two editors are equal when they show the same object in the same project, which matches
        /// GetHashCode below.
        /// </summary>
        public override bool Equals( object obj )
        {
            LogicalExchangeGVLEditor le = obj as LogicalExchangeGVLEditor;
            return le != null && le._nProjectHandle == _nProjectHandle && _objectGuid.Equals( le._objectGuid );
        }

        void OnVisibleChanged( object sender, EventArgs e )
        {
            if ( this.Visible )
            {
                // The info bar gets whatever height the mapping group leaves. For example, a 400
                // pixel control with a 60 pixel group gives the bar 340 pixels.
                _basePanel.Size = new System.Drawing.Size( _basePanel.Width, this.Height - _grpLogicalMapping.Height );
            }
        }
#endregion

        #region IEditor Members

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// The cached meta object is dropped, so the next GetObjectToRead loads the newly chosen
        /// object.
        /// </summary>
        public void SetObject( int nProjectHandle, Guid objectGuid )
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _metaObject = null;
            _interfaceEditorView.SetObject( nProjectHandle, objectGuid );
        }

        public void Reload( )
        {
            try
            {
                // The finally clears this flag even if a step below throws, so the checkboxes keep
                // working after a failed reload.
                _bReleadActive = true;
                _interfaceEditorView.Reload( );
                // Both buttons start disabled; RefillMappings enables them again only if the entry
                // is mapped.
                _btReset.Enabled = false;
                _btUpdate.Enabled = false;
                if ( _metaObject != null && _metaObject.Object is ILogicalDevice )
                {
                    ILogicalDevice ld = _metaObject.Object as ILogicalDevice;
                    if ( ld.IsPhysical && ld.MappedDevices != null )
                    {
                        // After the loop _iMappedIndex holds the Index of the last entry. For a
                        // device that is not physical, or has no entries, it keeps its earlier
                        // value.
                        foreach ( IMappedDevice mappedDevice in ld.MappedDevices )
                        {
                            _iMappedIndex = mappedDevice.Index;
                        }
                    }
                }

                if ( _metaObject != null && _metaObject.Object is ILogicalGVLObject2 )
                {
                    ILogicalGVLObject2 gvl = _metaObject.Object as ILogicalGVLObject2;
                    // The checkbox stays enabled while the option is on, so a combined type that
                    // can no longer be used can still be turned off.
                    _ckbCombined.Enabled = gvl.CanUseCombinedType || gvl.UseCombinedType;
                    _ckbCombined.Checked = gvl.UseCombinedType;
                }

                if ( _metaObject != null && _metaObject.Object is ILogicalGVLObject3 )
                {
                    ILogicalGVLObject3 gvl = _metaObject.Object as ILogicalGVLObject3;
                    _ckbQualified.Checked = gvl.QualifiedOnly;
                }
                else
                {
                    // Objects without the qualified-only option cannot have it set, so the
                    // checkbox is disabled.
                    _ckbQualified.Enabled = false;
                }

                RefillMappings( );
            }
            finally
            {
                _bReleadActive = false;
            }
        }

        /// <summary>
        /// Empty, because the handlers below commit their changes themselves through
        /// ObjectMgr.SetObject.
        /// </summary>
        public void Save( bool bCommit )
        {
        }

        public IMetaObject GetObjectToRead( )
        {
            if ( _metaObject == null )
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead( _nProjectHandle, _objectGuid );
            }
            return _metaObject;
        }

        /// <summary>
        /// Returns null, so this editor never hands out a copy for the framework to change.
        /// </summary>
        public IMetaObject GetObjectToModify( )
        {
            return null;
        }

        public IEditor Editor
        {
            get { return this; }
        }

        #endregion

        #region IEditorView Members

        public void Mark( long nPosition, int nLength, object tag )
        {
            _interfaceEditorView.Mark( nPosition, nLength, tag );
        }

        public void UnmarkAll( object tag )
        {
            _interfaceEditorView.UnmarkAll( tag );
        }

        public void Select( long nPosition, int nLength )
        {
            _interfaceEditorView.Select( nPosition, nLength );
        }

        public void GetSelection( out long nPosition, out int nLength )
        {
            try
            {
                // If the inner editor throws, an empty selection at position 0 is returned, so
                // both out values are always set.
                _interfaceEditorView.GetSelection( out nPosition, out nLength );
            }
            catch
            {
                nPosition = 0;
                nLength = 0;
            }
        }

        public int ComparePositions( long nPosition1, long nPosition2 )
        {
            return _interfaceEditorView.ComparePositions( nPosition1, nPosition2 );
        }

        #endregion

        #region IView Members

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            // The only pane is the inner declaration editor.
            get { return new Control[] { _interfaceEditorView.Control }; }
        }

        public string Caption
        {
            // Read from the object manager on every call, so a renamed object shows its new name.
            get { return APEnvironment.ObjectMgr.GetMetaObjectStub( ProjectHandle, ObjectGuid ).Name; }
        }

        public string Description
        {
            get { return "LogicalExchangeGVLEditor"; }
        }

        /// <summary>
        /// No standard commands are handled here, which is why ExecuteStandardCommand is empty.
        /// </summary>
        public bool CanExecuteStandardCommand( Guid commandGuid )
        {
            return false;
        }

        public void ExecuteStandardCommand( Guid commandGuid )
        {
        }

        #endregion

        #region IModelessEditorViewFactory Members
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        #endregion

        #region IPrintable Members

        public IPrintPainter CreatePrintPainter( long nPosition, int nLength )
        {
            // Printing works only if the inner editor is printable; otherwise null is returned.
            IPrintable printable = _interfaceEditorView as IPrintable;

            if ( printable == null )
                return null;
            else
                return printable.CreatePrintPainter( nPosition, nLength );
        }

        #endregion

        #region IHasOnlineMode Members

        public bool SelectOnlineState( IOnlineUIServices uiServices, out OnlineState onlineState )
        {
            if ( uiServices == null )
                throw new ArgumentNullException( "uiServices" );

            // Uses this editor's own project and object, so the UI services choose a state for the
            // GVL shown here.
            bool bOk = uiServices.SelectOnlineState( Editor.ProjectHandle, Editor.ObjectGuid, out onlineState );

            return bOk;
        }

        public OnlineState OnlineState
        {
            get { return _onlineState; }
            set
            {
                // A state with an application but no instance path counts as offline, and its
                // application is reset to Guid.Empty before it is stored and passed on. Online,
                // the header shows the instance path and the mapping bar is locked, so mappings
                // cannot change during online work.
                if ( value.OnlineApplication == Guid.Empty || value.InstancePath == null )
                {
                    _basePanel.HeaderVisible = false;
                    value.OnlineApplication = Guid.Empty;
                    _grpLogicalMapping.Enabled = true;
                }
                else
                {
                    _basePanel.HeaderText = value.InstancePath;
                    _basePanel.HeaderVisible = true;
                    _grpLogicalMapping.Enabled = false;
                }

                if ( _interfaceEditorView is IHasOnlineMode )
                {
                    ( _interfaceEditorView as IHasOnlineMode ).OnlineState = value;
                }
                _onlineState = value;

                // The frame is told to update the caption after each change of online state.
                APEnvironment.Engine.Frame.UpdateCaption( this );
            }
        }

        #endregion

        #region Object overrides

        public override int GetHashCode( )
        {
            // Combines the same two values that Equals compares, so equal editors give equal hash
            // codes.
            return _nProjectHandle.GetHashCode( ) ^ _objectGuid.GetHashCode( );
        }

        #endregion

        #region Event handlers

        void _btReset_Click( object sender, EventArgs e )
        {
            // An empty name removes the current mapping without setting a new one.
            SaveMappedDevice( _metaObject, _iMappedIndex, string.Empty );
            RefillMappings( );
        }

        /// <summary>
        /// Writes the checkbox values to a modifiable copy. The combined option is set only when
        /// CanUseCombinedType is true, but may always be cleared. Any exception is swallowed, but
        /// the finally still commits whatever was changed before it.
        /// </summary>
        void _btUpdate_Click( object sender, EventArgs e )
        {
            IMetaObject newMeta = null;
            try
            {
                newMeta = APEnvironment.ObjectMgr.GetObjectToModify( _metaObject );
                if ( newMeta != null
                    && newMeta.Object != null )
                {
                    if ( newMeta.Object is ILogicalGVLObject2
                    && ( ( newMeta.Object as ILogicalGVLObject2 ).CanUseCombinedType || !_ckbCombined.Checked ) )
                    {
                        ( newMeta.Object as ILogicalGVLObject2 ).UseCombinedType = _ckbCombined.Checked;
                    }

                    if ( newMeta.Object is ILogicalGVLObject3 )
                    {
                        ( newMeta.Object as ILogicalGVLObject3 ).QualifiedOnly = _ckbQualified.Checked;
                    }

                    // Points the changed object back to the modifiable meta object before it is
                    // committed.
                    newMeta.Object.MetaObject = newMeta;
                }
            }
            catch { }
            finally
            {
                if ( newMeta != null
                && newMeta.IsToModify )
                {
                    APEnvironment.ObjectMgr.SetObject( newMeta, true, null );
                }
            }

            // The inner editor is reloaded so that it shows declarations changed by the new
            // options.
            _interfaceEditorView.Reload( );
        }

        void _cbMapping_SelectedIndexChanged( object sender, EventArgs e )
        {
            // Selections made by RefillMappings are ignored; only a user's choice saves a mapping.
            if ( _bInit == false )
            {
                if ( _cbMapping.SelectedItem != null )
                {
                    SaveMappedDevice( _metaObject, _iMappedIndex, _cbMapping.SelectedItem.ToString( ) );
                    RefillMappings( );
                }
            }
        }

        void _cbMapping_DropDown( object sender, EventArgs e )
        {
            // The list is refreshed when it opens, so it shows mappings changed elsewhere.
            RefillMappings( );
        }

        /// <summary>
        /// Changes the mapping entry at iMappedIndex of the given device and updates the partner
        /// device on the other side. It works in three steps: it clears the old partner, sets the
        /// new partner found by name in MatchingDevices, and finally commits this device. When this
        /// device is physical, partners are only read and only this device's own entry changes.
        /// Otherwise the partners are opened for change and updated only where they are physical.
        /// Partners are committed with their first open editor, if one exists.
        /// </summary>
        internal static void SaveMappedDevice( IMetaObject metaObject, int iMappedIndex, string stMappedDev )
        {
            try
            {
                // From here on, metaObject is the modifiable copy, and the finally below commits
                // it.
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify( metaObject );
                if ( metaObject != null && metaObject.Object is ILogicalDevice )
                {
                    ILogicalDevice ld = metaObject.Object as ILogicalDevice;
                    if ( ld.MappedDevices != null )
                    {
                        IMappedDevice mappedDevice = ld.MappedDevices[iMappedIndex];
                        Guid oldMappedGuid = Guid.Empty;
                        if ( mappedDevice.IsMapped )
                        {
                            oldMappedGuid = mappedDevice.GetMappedDevice;
                        }
                        if ( oldMappedGuid != Guid.Empty )  //Remove the mapping at the old device.
                        {
                            IMetaObject oldMappedObject = null;
                            try
                            {
                                // A copy opened for reading has IsToModify false, so the finally
                                // below does not commit it.
                                if ( ld.IsPhysical )
                                    oldMappedObject = APEnvironment.ObjectMgr.GetObjectToRead( metaObject.ProjectHandle, oldMappedGuid );
                                else
                                    oldMappedObject = APEnvironment.ObjectMgr.GetObjectToModify( metaObject.ProjectHandle, oldMappedGuid );
                                if ( oldMappedObject != null && oldMappedObject.Object is ILogicalDevice )
                                {
                                    ILogicalDevice oldLd = oldMappedObject.Object as ILogicalDevice;
                                    foreach ( IMappedDevice mld in oldLd.MappedDevices )
                                    {
                                        // Only the partner entries that point back at this device
                                        // by name are cleared.
                                        if ( mld.MappedDevice == metaObject.Name )
                                        {
                                            if ( oldLd.IsPhysical )
                                                mld.MappedDevice = string.Empty;
                                            if ( ld.IsPhysical )
                                            {
                                                mappedDevice.MappedDevice = string.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                            finally
                            {
                                if ( oldMappedObject != null
                                && oldMappedObject.IsToModify )
                                {
                                    var e = APEnvironment.Engine.EditorManager.GetEditors( oldMappedObject.ProjectHandle, oldMappedObject.ObjectGuid );
                                    APEnvironment.ObjectMgr.SetObject( oldMappedObject, true, e != null && e.Length > 0 ? e[0] : null );
                                }
                            }
                        }
                        // Example: this physical device "GVL_A" picks "GVL_B". Its GUID is looked
                        // up, and every entry of GVL_B that lists "GVL_A" among its
                        // MatchingDevices sets this entry to "GVL_B".
                        if ( !string.IsNullOrEmpty( stMappedDev ) )
                        {
                            Guid newMappedGuid = Guid.Empty;
                            // As in RefillMappings, the lookup is by key, so a name found nowhere
                            // leaves the GUID empty and skips the partner update.
                            foreach ( KeyValuePair<string, Guid> mde in mappedDevice.MatchingDevices )
                            {
                                if ( mde.Key == stMappedDev )
                                {
                                    newMappedGuid = mde.Value;
                                }
                            }
                            if ( newMappedGuid != Guid.Empty )  //Set the mapping at the new device
                            {
                                IMetaObject newMappedObject = null;
                                try
                                {
                                    if ( ld.IsPhysical )
                                    {
                                        newMappedObject = APEnvironment.ObjectMgr.GetObjectToRead( metaObject.ProjectHandle, newMappedGuid );
                                    }
                                    else
                                    {
                                        newMappedObject = APEnvironment.ObjectMgr.GetObjectToModify( metaObject.ProjectHandle, newMappedGuid );
                                    }
                                    if ( newMappedObject != null && newMappedObject.Object is ILogicalDevice )
                                    {
                                        ILogicalDevice newLd = newMappedObject.Object as ILogicalDevice;
                                        foreach ( IMappedDevice mld in newLd.MappedDevices )
                                        {
                                            foreach ( KeyValuePair<string, Guid> mle in mld.MatchingDevices )
                                            {
                                                if ( mle.Key == metaObject.Name )
                                                {
                                                    if ( newLd.IsPhysical )
                                                        mld.MappedDevice = metaObject.Name;
                                                    if ( ld.IsPhysical )
                                                    {
                                                        mappedDevice.MappedDevice = stMappedDev;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch { }
                                finally
                                {
                                    if ( newMappedObject != null
                                    && newMappedObject.IsToModify )
                                    {
                                        var e = APEnvironment.Engine.EditorManager.GetEditors( newMappedObject.ProjectHandle, newMappedObject.ObjectGuid );
                                        APEnvironment.ObjectMgr.SetObject( newMappedObject, true, e != null && e.Length > 0 ? e[0] : null );
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For Reset on a physical device this clears the entry, even if no old
                            // partner pointed back at it.
                            if ( ld.IsPhysical )
                            {
                                mappedDevice.MappedDevice = stMappedDev;
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                if ( metaObject != null
                && metaObject.IsToModify )
                {
                    // The changed object is pointed back at its modifiable meta object before the
                    // commit, as in _btUpdate_Click.
                    metaObject.Object.MetaObject = metaObject;
                    APEnvironment.ObjectMgr.SetObject( metaObject, true, null );
                }
            }
        }

        void RefillMappings( )
        {
            // The old flag is restored afterwards, so calling this method from inside another call
            // to it keeps the outer guard active.
            bool oldInit = _bInit;
            try
            {
                _bInit = true;
                _cbMapping.Items.Clear( );
                if ( _metaObject != null
                    && _metaObject.Object is ILogicalDevice )
                {
                    ILogicalDevice ld = _metaObject.Object as ILogicalDevice;
                    IMappedDevice mappedDevice = ld.MappedDevices[_iMappedIndex];
                    if ( mappedDevice != null
                        && mappedDevice.IsMapped )
                    {
                        // Declarations can be edited only while the entry is mapped to a device.
                        _interfaceEditorView.Control.Enabled = true;
                    }
                    else
                    {
                        _interfaceEditorView.Control.Enabled = false;
                    }
                    if ( mappedDevice != null )
                    {
                        SortedList<string, Guid> sl = mappedDevice.MatchingDevices;
                        if ( mappedDevice.IsMapped )
                        {
                            // A mapped entry shows only its partner and locks the combo box; Reset
                            // has to remove the mapping before another device can be picked.
                            int i = _cbMapping.Items.Add( mappedDevice.MappedDevice );
                            _cbMapping.SelectedIndex = i;
                            _cbMapping.Enabled = false;
                            _btReset.Enabled = true;
                            _btUpdate.Enabled = true;
                        }
                        else
                        {
                            _cbMapping.Enabled = true;
                            _btReset.Enabled = false;
                            _btUpdate.Enabled = false;
                            // An unmapped entry lists every matching device name in key order, and
                            // the buttons stay disabled.
                            foreach ( KeyValuePair<string, Guid> kvp in sl )
                            {
                                _cbMapping.Items.Add( kvp.Key );
                            }
                        }
                    }
                }
            }
            finally
            {
                _bInit = oldInit;
            }
        }
        #endregion

        #region Eventhandler
        void OnObjectMgrObjectModified( object sender, ObjectModifiedEventArgs e )
        {
            try
            {
                // Changes to other objects are ignored. Exceptions are swallowed so that an error
                // here does not reach the object manager that raised the event.
                if ( _metaObject != null && _metaObject.ObjectGuid == e.ObjectGuid )
                {
                    RefillMappings( );
                }
            }
            catch ( Exception )
            { }
        }
        #endregion

        void _ckbCombined_CheckedChanged( object sender, EventArgs e )
        {
            if ( _bReleadActive )
                return;

            // Each change of a checkbox is saved at once, just as if Update had been clicked.
            _btUpdate_Click( sender, e );   //Update the data via the buttn event handler
        }

        void _ckbQualified_CheckedChanged( object sender, EventArgs e )
        {
            if ( _bReleadActive )
                return;

            _btUpdate_Click( sender, e );   //Update the data via the buttn event handler
        }
    }
}
