/*
 * Tracks the online variable references that feed editor cells and manages their change
 * subscriptions. References are registered with their cell and queued as pending. InvokePending
 * later subscribes the stored handler to each queued reference and calls it once.
 * SetMonitoringArea then resumes or suspends each reference depending on its network's position,
 * and UninstallAll or Dispose unsubscribes and releases everything. Plain and EN references are
 * kept in separate maps with separate handlers.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class MonitoringHelper : IDisposable
    {
        //speichert die ValueChanged Handler zwischen um sie später wieder deinstallieren zu können
        #region fields
        private OnlineVarRefEventHandler                                _ehOnlineVarRef             = null;
        private OnlineVarRefEventHandler                                _ehOnlineEnVarRef           = null;
        /// <summary>
        /// Each map pairs a reference with the cell it belongs to. The pending lists hold
        /// references registered since the last InvokePending.
        /// </summary>
        private LDictionary<IOnlineVarRef, GfxCell>                     _onlineVarRefToCell         = new LDictionary<IOnlineVarRef,GfxCell>();
        private LDictionary<IOnlineVarRef, GfxCell>                     _onlineEnVarRefToCell       = new LDictionary<IOnlineVarRef,GfxCell>();
        private LList<IOnlineVarRef>                                    _pendingVars                = new LList<IOnlineVarRef>();
        private LList<IOnlineVarRef>                                    _pendingEnVars              = new LList<IOnlineVarRef>();
        private bool                                                    _bDisposed                  = false;
        #endregion

        #region Constructor/Destructor
        public MonitoringHelper(OnlineVarRefEventHandler ehOnlineVarRef, OnlineVarRefEventHandler ehOnlineENVarRef)
        {
            _ehOnlineVarRef        = ehOnlineVarRef;
            _ehOnlineEnVarRef      = ehOnlineENVarRef;
        }
        /// <summary>
        /// The finalizer only marks the helper disposed and does not touch the references. They are
        /// unsubscribed and released only by an explicit Dispose or UninstallAll.
        /// </summary>
        ~MonitoringHelper()
        {
            Dispose(false);
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); 
        }

        /// <summary>
        /// The flag makes a second Dispose a no-op.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            if (bDisposing && !_bDisposed)
            {
                this.UninstallAll();
            }
            _bDisposed = true;
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Clears both maps after releasing but leaves the pending lists alone, so references
        /// queued and not yet invoked are not released here.
        /// </summary>
        internal void UninstallAll()
        {
            foreach(IOnlineVarRef onlineVarRef in _onlineVarRefToCell.Keys)
            {
                onlineVarRef.Changed  -= _ehOnlineVarRef;
                onlineVarRef.Release();
            }
            _onlineVarRefToCell.Clear();

            foreach(IOnlineVarRef onlineVarRef in _onlineEnVarRefToCell.Keys)
            {
                onlineVarRef.Changed  -= _ehOnlineEnVarRef;
                onlineVarRef.Release();
            }
            _onlineEnVarRefToCell.Clear();
        }

        /// <summary>
        /// Returns null when the reference is not registered.
        /// </summary>
        internal GfxCell GetCell(IOnlineVarRef varRef)
        {
            GfxCell cell = null; 
            _onlineVarRefToCell.TryGetValue(varRef, out cell);
            return cell;
        }

        internal GfxCell GetENCell(IOnlineVarRef varRef)
        {
            GfxCell cell = _onlineEnVarRefToCell[varRef];
            return cell;
        }

        /// <summary>
        /// Only queues the reference; no handler is attached until InvokePending runs.
        /// </summary>
        internal void AddMonitorVariable(IOnlineVarRef onlineVarRef, GfxCell cell)
        {
            System.Diagnostics.Debug.Assert(cell != null);

            _onlineVarRefToCell[onlineVarRef] = cell;
            _pendingVars.Add(onlineVarRef);
        }

        internal void AddMonitorEnVariable(IOnlineVarRef onlineEnVarRef, GfxCell cell)
        {
            System.Diagnostics.Debug.Assert(cell != null);

            _onlineEnVarRefToCell[onlineEnVarRef] = cell;
            _pendingEnVars.Add(onlineEnVarRef);
        }

        /// <summary>
        /// Installs the changed-handler and call it once after all monitoring pending inputs and outputs are installed
        /// </summary>
        internal void InvokePending()
        {
            // Monitoring is suspended before the handler is attached, so references stay idle
            // until SetMonitoringArea resumes them. The handler is then invoked directly with the
            // reference as its single argument, so it runs once without waiting for a Changed
            // event.
            foreach(IOnlineVarRef onlineVarRef in this._pendingVars)
            {
                onlineVarRef.SuspendMonitoring();

                object[] arrParams = new object[1];
                arrParams[0] = onlineVarRef;

                if(_ehOnlineVarRef != null)
                {
                    onlineVarRef.Changed += _ehOnlineVarRef;
                    _ehOnlineVarRef.DynamicInvoke(arrParams);
                }
            }
            // Clearing the queue keeps a later InvokePending from subscribing these references
            // again.
            _pendingVars.Clear();

            foreach(IOnlineVarRef onlineVarRef in this._pendingEnVars)
            {
                object[] arrParams = new object[1];
                arrParams[0] = onlineVarRef;

                onlineVarRef.SuspendMonitoring();
                onlineVarRef.Changed += _ehOnlineEnVarRef;
                _ehOnlineEnVarRef.DynamicInvoke(arrParams);
            }

            this._pendingEnVars.Clear();
        }

        /// <summary>
        /// iStart and iEnd are zero-based and inclusive, while network numbers start at 1, hence
        /// Number-1. Example: iStart 0 and iEnd 2 resume references in networks 1 to 3 and suspend
        /// the rest. References whose cell's top-level parent is not an NWLNetworkCell are left as
        /// they are.
        /// </summary>
        public void SetMonitoringArea(int iStart, int iEnd)
        {
            if(_onlineVarRefToCell != null)
            {
                foreach(KeyValuePair<IOnlineVarRef, GfxCell> varRefCell in _onlineVarRefToCell)
                {
                    NWLNetworkCell networkCell = varRefCell.Value.TopLevelParent as NWLNetworkCell;
                    if(networkCell != null)
                    {
                        if(networkCell.Number-1 >= iStart && networkCell.Number-1 <= iEnd)
                        {
                            varRefCell.Key.ResumeMonitoring();
                        }
                        else
                        {
                            varRefCell.Key.SuspendMonitoring();
                        }
                    }
                }
            }
            if(_onlineEnVarRefToCell != null)
            {
                foreach(KeyValuePair<IOnlineVarRef, GfxCell> varRefCell in _onlineEnVarRefToCell)
                {
                    NWLNetworkCell networkCell = varRefCell.Value.TopLevelParent as NWLNetworkCell;
                    if(networkCell != null)
                    {
                        if(networkCell.Number-1 >= iStart && networkCell.Number-1 <= iEnd)
                        {
                            varRefCell.Key.ResumeMonitoring();
                        }
                        else
                        {
                            varRefCell.Key.SuspendMonitoring();
                        }
                    }
                }
            }
        }
        #endregion

    }
}
