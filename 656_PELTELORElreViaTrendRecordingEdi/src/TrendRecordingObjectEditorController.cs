/*
 * Drives one trend recording editor. It tracks the edited object by project handle and object
 * GUID, hands that object's packet to the model listener, and writes the trace configuration
 * editor's changes back through the object manager. SetObject picks the object, Reload reads it
 * and loads the model, and Save writes the edits. Save needs the view to have supplied a trace
 * config editor through SetTraceConfigEditor. _metaObject is a cache shared by all these paths and
 * holds either a read copy or a modifiable copy.
 */
namespace PELTELOR.ElreVia.TrendRecordingEditors
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.TrendRecordingObjects;
    using PELTELOR.ElreVia.VisualElem;
    using ITraceMgrPacket = PELTELOR.ElreVia.VisualElem.ITraceMgrPacket;

    /// <summary>
    /// Besides being an editor, the controller acts as a trend storage configurator by forwarding
    /// calls to a StandaloneTrendStorageConfigurator it creates on first need.
    /// </summary>
    internal sealed class TrendRecordingObjectEditorController : IEditor, ITrendRecordingObjectEditorViewListener, ITrendStorageConfigurator3
    {
        private IMetaObject _metaObject;
        private int _nProjectHandle;
        private Guid _objectGuid;
        private bool _bDuringSave;
        private ITrendRecordingObjectEditorModelListener _trendRecordingObjectEditorModelListener;
        private ITraceConfigEditor _traceConfigEditor;
        private StandaloneTrendStorageConfigurator _trendStorageConfigurator;

        internal TrendRecordingObjectEditorController(ITrendRecordingObjectEditorModelListener trendRecordingObjectEditorModelListener)
        {
            _trendRecordingObjectEditorModelListener = trendRecordingObjectEditorModelListener;
        }

        /// <summary>
        /// Hashes the same two fields that IsEditingSameObject compares, so two controllers on one
        /// object get equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The cache is cleared so that the next read fetches the newly selected object, not
            // the previous one.
            _metaObject = null;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// Both branches end in a fresh read. Clearing the cache makes LoadObjectForEditing fetch
        /// again through GetObjectToRead, and an empty cache is filled at once. A cached modifiable
        /// copy is dropped along with any edits made to it.
        /// </summary>
        public void Reload()
        {
            // A reload that arrives while Save is running is ignored, so _metaObject cannot be
            // replaced while SetObject or RenameObject is still working with it.
            if (_bDuringSave)
            {
                return;
            }

            if (_metaObject != null)
            {
                _metaObject = null;	// bypass caching (for modelless dialog)
            }
            else
            {
                GetObjectToRead();
            }
            LoadObjectForEditing();
        }

        public void Save(bool bCommit)
        {
            try
            {
                _bDuringSave = true;

                bool isOnline = IsOnline();
                // While the owning device is connected, changes are stored without committing, and
                // the rename step below is skipped as well.
                if (isOnline)
                {
                    bCommit = false;
                }

                // Nothing is written unless a modifiable copy was obtained earlier, for example
                // through GetObjectToModify when the storage dialog opened.
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    ITraceMgrPacket packet = null;
                    var editor4 = _traceConfigEditor as ITraceConfigEditor4;
                    // An editor without ITraceConfigEditor4 yields only a packet. An
                    // ITraceConfigEditor4 also supplies a modified trend record, whose interval,
                    // mode, slowdown, variable count, storage period and limit settings are copied
                    // onto the stored object along with the packet.
                    if (editor4 == null)
                    {
                        packet = _traceConfigEditor.SaveChanges();
                        var trendRecordingObject = _metaObject.Object as ITrendRecordingObject2;
                        if (trendRecordingObject != null)
                        {
                            trendRecordingObject.Packet = packet;
                        }
                    }
                    else
                    {
                        packet = editor4.ModifiedPacket;
                        var obj = (ITrendRecordingObject4)editor4.ModifiedTrendRecord;
                        var trendRecordingObject = _metaObject.Object as ITrendRecordingObject4;
                        if (trendRecordingObject != null)
                        {
                            trendRecordingObject.IntervalTaskPriority = obj.IntervalTaskPriority;
                            trendRecordingObject.IntervalTimeUnit = obj.IntervalTimeUnit;
                            trendRecordingObject.IntervalTimeValue = obj.IntervalTimeValue;
                            trendRecordingObject.RecordingMode = obj.RecordingMode;
                            trendRecordingObject.MeasureSlowdownFactor = obj.MeasureSlowdownFactor;
                            trendRecordingObject.MaxNumberOfVariables = obj.MaxNumberOfVariables;
                            trendRecordingObject.StoreEveryNMilliseconds = obj.StoreEveryNMilliseconds;
                            trendRecordingObject.Limit = obj.Limit;
                            trendRecordingObject.Packet = packet;
                        }
                    }

                    APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                    // The object takes its name from the packet. For example, an object named A
                    // whose packet is now named B is renamed to B after it is stored.
                    if (!isOnline && _metaObject.Name != packet.PacketName)
                    {
                        APEnvironment.ObjectMgr.RenameObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, packet.PacketName);
                    }

                    // Dropping the cache makes the next access fetch the object again instead of
                    // reusing the copy that was just written.
                    _metaObject = null;
                }
            }
            finally
            {
                // The flag is reset even when saving throws, so later Reload calls are not blocked
                // for good.
                _bDuringSave = false;
            }
        }

        /// <summary>
        /// Returns whatever is cached, which may be a modifiable copy. The object manager is asked
        /// only when the cache is empty.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            return _metaObject;
        }

        public IMetaObject GetObjectToModify()
        {
            // A cached modifiable copy is reused, while a cached read copy is replaced by a fresh
            // modifiable one. Any exception gives null and leaves the cache as it was, because the
            // assignment never happens.
            try
            {
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    return _metaObject;
                }
                else
                {
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                    return _metaObject;
                }
            }
            catch
            {
                return null;
            }
        }

        #region IEditor Members

        /// <summary>
        /// Both Description and Caption give the object's name, or an empty string before the first
        /// read.
        /// </summary>
        public string Description
        {
            get
            {
                if (_metaObject == null)
                {
                    return string.Empty;
                }
                return _metaObject.Name;
            }
        }

        public string Caption
        {
            get
            {
                if (_metaObject != null)
                {
                    return _metaObject.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// No standard command is supported, so ExecuteStandardCommand is never meant to act.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid){}
        
        #endregion

        /// <summary>
        /// A listener of any other type never counts as editing the same object. Two controllers
        /// match on project handle and object GUID alone.
        /// </summary>
        public bool IsEditingSameObject(ITrendRecordingObjectEditorViewListener other)
        {
            TrendRecordingObjectEditorController controller = other as TrendRecordingObjectEditorController;
            if (controller == null)
            {
                return false;
            }

            return _nProjectHandle == controller._nProjectHandle && _objectGuid == controller._objectGuid;
        }

        #region ITrendRecordingObjectEditorViewListener Members

        public void SetTraceConfigEditor(ITraceConfigEditor traceConfigEditor)
        {
            _traceConfigEditor = traceConfigEditor;
        }

        /// <summary>
        /// This is forwarded only when the trace config editor supports ITraceConfigEditor2. If no
        /// editor has been set, the as cast gives null and nothing happens.
        /// </summary>
        public void BeforeClose()
        {
            var editor2 = _traceConfigEditor as ITraceConfigEditor2;
            if (editor2 != null)
            {
                editor2.BeforeClose();
            }
        }

        #endregion

        #region ITrendStorageConfigurator2 Members

        /// <summary>
        /// A modifiable copy is used so that the dialog edits the same object that a later Save
        /// writes back.
        /// </summary>
        public void OpenTrendStorageDialog(IWin32Window owner)
        {
            // May be null when GetObjectToModify fails; the dialog is then not opened.
            var metaObj = GetObjectToModify();
            if (metaObj == null)
            {
                return;
            }

            if (_trendStorageConfigurator == null)
            {
                _trendStorageConfigurator = new StandaloneTrendStorageConfigurator();
            }
            // The configurator is reused but re-initialized on each call, so it always points at
            // the object currently cached.
            _trendStorageConfigurator.Initialize(metaObj.Object);
            _trendStorageConfigurator.OpenTrendStorageDialog(owner);
        }

        #endregion

        #region ITrendTorageConfigurator Members

        public void Initialize(PELTELOR.ElreVia.Core.Objects.IObject obj)
        {
            if (_trendStorageConfigurator == null)
            {
                _trendStorageConfigurator = new StandaloneTrendStorageConfigurator();
            }
            _trendStorageConfigurator.Initialize(obj);
        }

        /// <summary>
        /// Both branches re-initialize with the result of GetObjectToRead. That result is the
        /// cached copy, modifiable or not, so the returned object follows the cache.
        /// </summary>
        public PELTELOR.ElreVia.Core.Objects.IObject GetTrendStorageObject()
        {
            if (_trendStorageConfigurator == null)
            {
                _trendStorageConfigurator = new StandaloneTrendStorageConfigurator();
                var metaObj1 = GetObjectToRead();
                _trendStorageConfigurator.Initialize(metaObj1.Object);
            }
            else
            {
                var metaObj2 = GetObjectToRead();
                _trendStorageConfigurator.Initialize(metaObj2.Object);
            }
            return _trendStorageConfigurator.GetTrendStorageObject();
        }

        #endregion

        private ITrendRecordingObject2 TrendRecordingObjectToRead
        {
            get
            {
                IMetaObject metaObj = GetObjectToRead();
                System.Diagnostics.Debug.Assert(metaObj != null);
                // The direct cast throws if the stored object is not an ITrendRecordingObject2.
                return (ITrendRecordingObject2)metaObj.Object;
            }
        }

        private void LoadObjectForEditing()
        {
            ITrendRecordingObject2 traceMgrObject = TrendRecordingObjectToRead;

            // Guid.Empty stands for no owning application object when FindOwningObject finds none.
            Guid objectOwnerGuid = Guid.Empty;

            IMetaObjectStub ownerObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_nProjectHandle, _objectGuid, typeof(IApplicationObject));
            if (ownerObject != null)
            {
                objectOwnerGuid = ownerObject.ObjectGuid;
            }

            _trendRecordingObjectEditorModelListener.Initialize(_nProjectHandle, objectOwnerGuid, traceMgrObject.Packet);
        }

        /// <summary>
        /// The result is false when there is no owning device object or no online device for it.
        /// Otherwise it is that device's IsConnected value.
        /// </summary>
        private bool IsOnline()
        {
            bool isOnline = false;

            IMetaObjectStub deviceObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_nProjectHandle, _objectGuid, typeof(IDeviceObject));
            if (deviceObject != null)
            {
                IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.ObjectGuid);
                if (onlineDevice != null)
                {
                    isOnline = onlineDevice.IsConnected;
                }
            }

            return isOnline;
        }
    }
}
