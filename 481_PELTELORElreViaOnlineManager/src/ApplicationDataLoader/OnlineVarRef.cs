/*
 * Per-consumer handle onto a shared OnlineVariable. Each handle keeps its own suspended flag and
 * registers or unregisters itself with the variable as monitoring is resumed or suspended. The
 * variable in turn calls RaiseChanged on every live handle when its state, reached flag or raw
 * bytes change. Values, raw bytes, state messages and the expression are read through the
 * variable, while forcing, prepared values, reached and flow control are fixed stubs. Release
 * detaches the handle and may trigger the variable's NoMoreOnlineVarRefs event.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.UserManagement;


namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
    internal class OnlineVarRef : IOnlineVarRef6
    {
        private bool _bSuspended;

        private object _tag;

        public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;

        public DateTime Timestamp => Variable.Timestamp;

        public VarRefState State
        {
            get
            {
                // A suspended handle reports NotMonitored even while other handles keep the shared
                // variable monitored.
                if (_bSuspended)
                {
                    return VarRefState.NotMonitored;
                }
                return Variable.State;
            }
            set { Variable.State = value; }
        }

        /// <summary>
        /// Always false; the setter discards its value rather than throwing.
        /// </summary>
        [SuppressMessage("Blocker Code Smell", "S3237:\"value\" parameters should be used", Justification = "Setter cant throw exception for compatibility reasons")]
        public bool Forced
        {
            get { return false; }
            set { }
        }

        public object PreparedValue
        {
            get { return 0; }
            set { }
        }

        public object Value
        {
            get { return Variable.Value; }
        }

        /// <summary>
        /// The flag keeps at most one registration of this handle in the variable. Resuming adds an
        /// entry only when suspended, and suspending removes one only when resumed.
        /// </summary>
        public void SuspendMonitoring()
        {
            if (!_bSuspended)
            {
                _bSuspended = true;
                Variable.SuspendMonitoring(this);
            }
        }

        public void ResumeMonitoring()
        {
            if (_bSuspended)
            {
                _bSuspended = false;
                Variable.ResumeMonitoring(this);
                // Resuming also raises Changed, so listeners can read the variable's current
                // state.
                RaiseChanged();
            }
        }

        public string GetStateMessage()
        {
            return Variable.GetStateMessage();
        }

        /// <summary>
        /// Unregisters from the variable, which drops this handle from its list and may raise
        /// NoMoreOnlineVarRefs. Variable is then cleared, so a second call throws
        /// ObjectDisposedException.
        /// </summary>
        public void Release()
        {
            if (Variable == null)
            {
                throw new ObjectDisposedException("Attempt to release an OnlineVarRef more than once.");
            }
            Variable.ReleaseVarRef(this);
            Variable = null;
        }

        public bool Reached
        {
            get { return false; }
        }

        public bool FlowControl
        {
            get { return false; }
        }

        public byte[] RawValue
        {
            get { return Variable.RawValue; }
            set { Variable.RawValue = value; }
        }

        public byte[] PreparedRawValue
        {
            get { return new byte[0]; }
        }

        public IExpression Expression
        {
            get { return Variable.Expression; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public event OnlineVarRefEventHandler Changed;

        public string WatchListExpression { get; set; } = string.Empty;

        /// <summary>
        /// Starts suspended and then resumes, so a new handle is already registered as monitoring
        /// the variable when it is returned.
        /// </summary>
        internal OnlineVarRef(OnlineVariable ov)
        {
            Variable = ov;
            _bSuspended = true;
            ResumeMonitoring();
        }

        internal OnlineVariable Variable { get; private set; }

        internal void RaiseChanged()
        {
            if (Changed != null)
            {
                Changed(this);
            }
        }

        /// <summary>
        /// Returns false when there is no reference or address, for references flagged Init, and
        /// for references implementing IComplexAddressInfo. Property addresses need both accessor
        /// offsets, and extended property addresses need both VF-table offsets. Beyond that, only
        /// the listed address kinds qualify.
        /// </summary>
        public bool Writeable
        {
            get
            {
                if (Variable == null)
                {
                    return false;
                }

                IVarRef vr = Variable.VarRef;
                if (vr == null || vr.AddressInfo == null)
                {
                    return false;
                }

                if (vr.GetFlag(VarRefFlag.Init))                                                // values defined by initialization cannot be changed
                {
                    return false;
                }

                if (vr is IComplexAddressInfo)
                {
                    return false;
                }

                IAddressInfo ai = vr.AddressInfo;

                if (ai is IPropertyAddressInfo)
                {
                    // CAA 29133: We need here the GET and SET address
                    var pai = vr.AddressInfo as IPropertyAddressInfo;
                    // Both offsets must be non-negative. Example: OffsetGet 8 with OffsetSet -1
                    // gives false.
                    return pai.OffsetGet >= 0 && pai.OffsetSet >= 0;
                }

                if (ai is IPropertyAddressInfoExtended)
                {
                    // CAA 30829: We need here the GET and SET VF-table offset
                    var pai = vr.AddressInfo as IPropertyAddressInfoExtended;
                    return pai.VFTableOffsetGet >= 0 && pai.VFTableOffsetSet >= 0;
                }

                return ai is IAbsoluteAddressInfo || ai is IStackRelativeAddressInfo || ai is IPropertyAddressInfo || ai is IArrayAccessAddressInfo || ai is IDeRefAccessInfo || ai is IBitAddressInfo || ai is ICompoAddressInfo;
            }
        }

        /// <summary>
        /// Forwards to the variable, whose PreparedRawValue setter discards the bytes.
        /// </summary>
        public void SetPreparedRawValue(byte[] byRaw)
        {
            Variable.PreparedRawValue = byRaw;
        }

        /// <summary>
        /// Returns the shared variable itself, so monitoring-expression tags set through it are
        /// seen by every handle on that variable.
        /// </summary>
        public IMonitoringExpression3 GetMonitoringExpression()
        {
            return Variable;
        }
    }
}
