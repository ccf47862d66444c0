/*
 * Monitored value for one variable reference, shared by any number of OnlineVarRef handles. It
 * keeps two weak-reference lists. The first holds the handles currently monitoring, and when it is
 * empty MonitoringSuspended is true. The second holds every created handle, and each live one gets
 * Changed through OnStateChanged. RawValue and Reached updates from outside are ignored while no
 * handle monitors. Releasing the last handle raises NoMoreOnlineVarRefs, and Invalidate pins the
 * reported state at InvalidRef.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
    internal class OnlineVariable : IMonitoringExpression3
    {
        /// <summary>
        /// One weak entry per ResumeMonitoring call. A collected handle stops counting once its
        /// entry is pruned.
        /// </summary>
        private readonly LList<WeakReference> _monitoringRefs = new LList<WeakReference>(2);
        /// <summary>
        /// Weak entries for every handle made by CreateOnlineVarRef, used for change notification
        /// and for detecting the last release.
        /// </summary>
        private readonly LList<WeakReference> _onlineVarRefs = new LList<WeakReference>(2);

        #region IMonitoringExpression2 Members

        public DateTime Timestamp { get; private set; }
        private bool _bInvalidated;

        public VarRefState State
        {
            // Invalidation overrides everything, and a reference with a constant value always
            // reads as Good whatever the stored state is.
            get
            {
                if (_bInvalidated)
                {
                    return VarRefState.InvalidRef;
                }
                if (_varRef.ConstantValue != null)
                {
                    return VarRefState.Good;
                }
                return _state;
            }
            set
            {
                Timestamp = DateTime.Now;
                // may differ from state in core... in no case should monitoring state change to something but not monitored
                if (MonitoringSuspended)
                {
                    _state = VarRefState.NotMonitored;
                }

                // Example: while suspended with Good stored, setting NotMonitored first resets the
                // field, so no change is found and nothing is notified. Any other value is stored
                // and notified.
                if (_state != value)
                {
                    _state = value;
                    OnStateChanged();
                }
            }
        }

        public bool Forced
        {
            get { return false; }
            set { }
        }

        public object PreparedValue
        {
            get { return null; }
            set { }
        }

        public object Value
        {
            get { return 0; }
        }

        /// <summary>
        /// Ignored once invalidated. Otherwise it adds a weak entry and lifts NotMonitored to
        /// Initialized, the state RawDataLoader waits to leave.
        /// </summary>
        public void ResumeMonitoring(IOnlineVarRef varRef)
        {
            if (!_bInvalidated)
            {
                _monitoringRefs.Add(new WeakReference(varRef));
                if (State == VarRefState.NotMonitored)
                {
                    State = VarRefState.Initialized;
                }
            }
        }

        /// <summary>
        /// Removes only the first entry for the handle. The state falls to NotMonitored only when
        /// no monitoring entries remain.
        /// </summary>
        public void SuspendMonitoring(IOnlineVarRef varRef)
        {
            for (int i = 0; i < _monitoringRefs.Count; i++)
            {
                if (_monitoringRefs[i].Target == varRef)
                {
                    _monitoringRefs.RemoveAt(i);
                    break;
                }
            }

            if (MonitoringSuspended)
            {
                State = VarRefState.NotMonitored;
            }
        }

        /// <summary>
        /// Collected entries are pruned from the front only. Pruning stops at the first live entry,
        /// which already makes the result false.
        /// </summary>
        public bool MonitoringSuspended
        {
            get
            {
                if (_bInvalidated)
                {
                    return true;
                }
                while (_monitoringRefs.Count > 0 && _monitoringRefs[0].Target == null)
                {
                    _monitoringRefs.RemoveAt(0);
                }
                return _monitoringRefs.Count == 0;
            }
        }

        #endregion

        /// <summary>
        /// Gets an online var ref for the variable.
        /// </summary>
        /// <returns>The online var ref.</returns>
        public IOnlineVarRef CreateOnlineVarRef()
        {
            // The handle's constructor registers it as monitoring, so creating one moves a
            // NotMonitored variable to Initialized.
            var onlineVarRef = new OnlineVarRef(this);
            _onlineVarRefs.Add(new WeakReference(onlineVarRef));
            return onlineVarRef;
        }

        /// <summary>
        /// Releases the given online var ref.
        /// </summary>
        /// <param name="onlineVarRef">The online var ref.</param>
        public void ReleaseVarRef(IOnlineVarRef onlineVarRef)
        {
            // Suspending first lets the state fall to NotMonitored if this was the last monitoring
            // handle.
            SuspendMonitoring(onlineVarRef);
            // Walks backwards so RemoveAt doesn't shift entries that are still unvisited. Dead
            // entries, including those whose Target can't be read, are dropped along with the
            // released handle.
            for (int i = _onlineVarRefs.Count - 1; i >= 0; i--)
            {
                object ovr;
                try
                {
                    ovr = _onlineVarRefs[i].Target;
                }
                catch (InvalidOperationException)
                {
                    ovr = null;
                }
                if (ovr == null)
                {
                    _onlineVarRefs.RemoveAt(i);
                    continue;
                }
                if (ovr == onlineVarRef)
                {
                    _onlineVarRefs.RemoveAt(i);
                    continue;
                }
            }
            if (_onlineVarRefs.Count == 0)
            {
                RaiseNoMoreOnlineVarRefs();
            }
        }

        /// <summary>
        /// Gets the online var refs for the variable.
        /// </summary>
        /// <returns>Array of online var refs.</returns>
        public OnlineVarRef[] GetOnlineVarRefs()
        {
            // Dead entries are removed first so the array length matches the live handles.
            CleanWeakReferenceList(_onlineVarRefs);
            var arRefs = new OnlineVarRef[_onlineVarRefs.Count];
            for (int i = 0; i < _onlineVarRefs.Count; i++)
            {
                arRefs[i] = (OnlineVarRef)_onlineVarRefs[i].Target;
            }
            return arRefs;
        }

        #region IMonitoringExpression Members

        private bool _bReached;

        public bool Reached
        {
            get { return _bReached; }
            // Ignored while no handle monitors. Otherwise every set refreshes the timestamp, but
            // handles are notified only when the flag changes.
            set
            {
                if (!MonitoringSuspended)
                {
                    Timestamp = DateTime.Now;
                    if (_bReached != value)
                    {
                        _bReached = value;
                        OnStateChanged();
                    }
                }
            }
        }

        private byte[] _byRaw;

        public byte[] RawValue
        {
            get
            {
                // Checks the stored field, not the State property, so the invalidation and
                // constant-value overrides don't apply here.
                if (_state != VarRefState.Good)
                {
                    throw new NoMonitoringValueException(GetStateMessage());
                }
                return _byRaw;
            }
            set
            {
                // Ignored while no handle monitors. Otherwise a new value is stored and the state
                // becomes Good. Handles are notified if the state was not Good or the bytes
                // differ. Example: the same four bytes arriving twice while Good only refresh the
                // timestamp.
                if (MonitoringSuspended)
                {
                    return;
                }
                Timestamp = DateTime.Now;
                var bValueChanged = !ArraysEqual(value, _byRaw);
                if (_state != VarRefState.Good || bValueChanged)
                {
                    _byRaw = value;
                    VarRefState oldState = _state;
                    _state = VarRefState.Good;
                    if (oldState != _state || bValueChanged)
                    {
                        OnStateChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Compares two byte arrays element by element.
        /// </summary>
        public bool ArraysEqual(byte[] first, byte[] second)
        {
            // The same instance, including both null, counts as equal; a single null doesn't.
            if (first == second)
            {
                return true;
            }
            if (first == null || second == null)
            {
                return false;
            }
            if (first.Length != second.Length)
            {
                return false;
            }
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Always empty; the setter discards its value.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Blocker Code Smell", "S3237:\"value\" parameters should be used", Justification = "exception cant be thrown in setter for compatibility reasons")]
        public byte[] PreparedRawValue
        {
            get { return new byte[0]; }
            set { }
        }

        public IExpression Expression
        {
            get { return _varRef.WatchExpression; }
        }

        public IVarRef VarRef
        {
            get { return _varRef; }
            // Replacing the reference also takes over its address info and resets the state to
            // Initialized, notifying handles if the state differed.
            set
            {
                _varRef = value;
                AddressInfo = _varRef.AddressInfo;
                State = VarRefState.Initialized;
            }
        }

        #endregion

        private IVarRef _varRef;

        VarRefState _state;

        #region ctor

        /// <summary>
        /// Address info comes in separately and is not read from varRef; RawDataLoader passes
        /// varRef.AddressInfo.
        /// </summary>
        internal OnlineVariable(IVarRef varRef, IAddressInfo addressInfo)
        {
            _varRef = varRef;
            _state = VarRefState.Initialized;
            Timestamp = DateTime.Now;
            AddressInfo = addressInfo;
        }

        #endregion

        /// <summary>
        /// The flag is set before the state, so State, GetStateMessage and ResumeMonitoring treat
        /// the variable as invalid from here on. The setter still notifies handles.
        /// </summary>
        internal void Invalidate()
        {
            _bInvalidated = true;
            State = VarRefState.InvalidRef;
        }

        internal string GetStateMessage()
        {
            if (_bInvalidated)
            {
                return "Invalid ref";
            }
            return _state.ToString();
        }

        internal IAddressInfo AddressInfo { get; private set; }

        /// <summary>
        /// Cleans the given weak reference list, by removing target being null.
        /// </summary>
        /// <param name="list">The weak reference list to clean.</param>
        protected void CleanWeakReferenceList(System.Collections.IList list)
        {
            // Iterates backwards so removals don't skip entries; every item must be a
            // WeakReference.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (((WeakReference)list[i]).Target == null)
                {
                    list.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Called when error state is changed.
        /// </summary>
        protected void OnStateChanged()
        {
            // Notifies from last to first, pruning collected handles on the way. Handles with
            // their own suspended flag set are notified too.
            for (int i = _onlineVarRefs.Count - 1; i >= 0; i--)
            {
                var ovr = (OnlineVarRef)_onlineVarRefs[i].Target;
                if (ovr == null)
                {
                    _onlineVarRefs.RemoveAt(i);
                    continue;
                }
                ovr.RaiseChanged();
            }
        }

        /// <summary>
        /// Called when last online var ref gets released.
        /// </summary>
        protected void RaiseNoMoreOnlineVarRefs()
        {
            if (NoMoreOnlineVarRefs != null)
            {
                NoMoreOnlineVarRefs(this, new EventArgs());
            }
        }

        internal event EventHandler NoMoreOnlineVarRefs;

        #region IMonitoringExpressionTags Members

        /// <summary>
        /// Created on the first SetMonitoringExpressionTag. Until then, Has returns false and Get
        /// returns null; Get also returns null for missing keys.
        /// </summary>
        LDictionary<object, object> _dicSomething;

        private void TestCreateDictionary()
        {
            if (_dicSomething == null)
            {
                _dicSomething = new LDictionary<object, object>();
            }
        }

        public bool HasMonitoringExpressionTag(object key)
        {
            if (_dicSomething == null)
            {
                return false;
            }
            return _dicSomething.ContainsKey(key);
        }

        public object GetMonitoringExpressionTag(object key)
        {
            if (_dicSomething == null || !_dicSomething.ContainsKey(key))
            {
                return null;
            }

            return _dicSomething[key];
        }

        public void SetMonitoringExpressionTag(object key, object value)
        {
            TestCreateDictionary();
            _dicSomething[key] = value;
        }
        #endregion
    }
}
