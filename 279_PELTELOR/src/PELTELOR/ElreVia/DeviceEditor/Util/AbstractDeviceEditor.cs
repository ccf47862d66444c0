namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    using System;
    using PELTELOR.ElreVia.DeviceObject;
    using System.Windows.Forms;
    using System.ComponentModel;

    /// <summary>
    /// Implements the infrastructure for an editor
    /// It allows to overwrite the filter for the parameterset of the device
    /// that is normally defined in the device
    ///  There is no setting or modifing of the parameter set done through this object.
    /// </summary>
    public abstract class AbstractDeviceEditor : IConnectorEditor, IBaseDeviceEditor
    {

        HideParameterDelegate _ParameterDelegate;
        int _ConnectorId;
        IConnectorEditorFrame _ParentFrame;

        public abstract IEditorPage[] Pages
        {
            get;
        }

        abstract public void Reload();

        abstract public void Save(bool bCommit);

        public HideParameterDelegate ParameterDelegate
        {
            get { return _ParameterDelegate; }
            set { _ParameterDelegate = value; }
        }

        /// <summary>
        /// Always returns null, whatever ParameterDelegate holds.
        /// </summary>
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }
        
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // A null frame is ignored, so once set the frame cannot be cleared through this
                // setter.
                if (value == null)
                    return;
                _ParentFrame = value;
            }
        }

        /// <summary>
        /// Generic editor, if Pages set
        /// We are self sustained.
        /// </summary>
        public virtual bool HideGenericEditor
        {
            // Always true here; a subclass that still wants the generic editor next to its pages
            // must override this.
            get
            {
                return true;
            }
        }


    }

    /// <summary>
    /// Update Handler to register parameterchanges and to trigger the 
    /// update between viewmodel and userentered values.
    /// </summary>
    public class UpdateHandler : IDisposable
    {

        readonly IConnectorEditor _editor;
        readonly IParameterDataModel _model;

        bool _bModelChanged = false; 
        bool _bEditable = false;
        bool _bLoading = false;
        bool _bSaving = false;

        /// <summary>
        /// The editor's frame must already be set and implement IParameterSetEditorFrame, otherwise
        /// the cast throws. Dispose detaches both handlers and must be called before the handler is
        /// dropped.
        /// </summary>
        public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
        {
            _editor = editor;
            ((IParameterSetEditorFrame)_editor.ConnectorEditorFrame).ParameterChanged += OnParameterChanged;
            _model = model;
            _model.PropertyChanged += OnModelChanged;

        }


        public IConnectorEditor Editor { get { return _editor; } }

        /// <summary>
        /// Called when the connectors paramterset changed
        /// by the user input or the devicescan
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            long changedParamId = e.Parameter.Id;
            // Parameter changes caused by our own SaveData are ignored, so writing the model does
            // not reload it halfway through the save.
            if (!_bSaving && _model.CheckReload(sender, e))
            {
                LoadData();
            }
        }

        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the first model change after a load or save is handled; later ones are ignored
            // until LoadData or SaveData resets the flag. Changes the model raises while loading
            // are ignored too.
            if (!_bModelChanged && !_bLoading)
            {
                _bModelChanged = true;

                _bEditable = (GetConnector(true) != null);

                // Without a writable connector the edit cannot be kept, so the model is reloaded
                // from the connector, discarding it.
                if (!_bEditable)
                    LoadData();

            }
        }


        private void LoadData()
        {

            // Reentrancy guard: a reload requested while a load is running is dropped.
            if (!_bLoading)
            {
                _bLoading = true;

                try
                {
                    _model.LoadData(GetConnector(false));
                }
                finally
                {
                    // Both flags are reset in finally so a failing load does not leave the handler
                    // ignoring every later change.
                    _bLoading = false;
                    _bModelChanged = false;
                }

            }

        }

        private void SaveData(bool force)
        {
            // Without force nothing is written unless the model reported a change since the last
            // load or save.
            if (_bModelChanged || force)
            {
                _bSaving = true;

                try
                {
                    _model.SaveData(GetConnector(true));
                }
                finally
                {
                    _bSaving = false;
                    _bModelChanged = false;
                }
            }
        }

        /// <summary>
        /// read the remote connector
        /// </summary>
        /// <param name="writable">true if the connector should be writable</param>
        public IConnector GetConnector(bool writable)
        {
            // May return null; OnModelChanged treats a null writable connector as not editable.
            IConnector con = null;
            if (_editor != null)
                con = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, writable);
            return con;
        }


        #region IDisposable Member

        public void Dispose()
        {
            if (_editor != null)
            {
                ((IParameterSetEditorFrame)_editor.ConnectorEditorFrame).ParameterChanged -= OnParameterChanged;
            }

            if (_model != null)
            {
                _model.PropertyChanged -= OnModelChanged;
            }
        }

        #endregion

        internal void Reload()
        {
            LoadData();
        }

        internal void Save(bool bCommit)
        {
            // Only a commit writes, and it forces the write even if no model change was recorded.
            if (bCommit)
                SaveData(true);
        }

    }
}
