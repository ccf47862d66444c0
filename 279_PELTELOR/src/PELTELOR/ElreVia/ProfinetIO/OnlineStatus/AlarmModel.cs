/*
 * Tracks one submodule's diagnosis indicator and alarm list while it is monitored online.
 * CreateWatchpoints looks up a host parameter derived from SubmoduleNr and registers a watchpoint
 * whose callback writes each value read into DiagIndicator. The DiagIndicator setter raises
 * DiagIndicatorUpdated only when the value actually changes. Reset removes the watchpoints and
 * clears the stored indicator and alarms.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// Holds the alarms and the diagnosis indicator of a submodule and notifies changes of the indicator.
    /// </summary>
    internal class AlarmModel
    {
        /// <summary>
        /// Manager for watchpoints.
        /// </summary>
        private readonly WatchpointManager wm = new WatchpointManager();

        /// <summary>
        /// The alarms associated with the module.
        /// </summary>
        List<AlarmNotification> _Alarms = new List<AlarmNotification>();

        /// <summary>
        /// The SubmoduleNr.
        /// </summary>
        ushort _submoduleNr = 0;
        /// <summary>
        /// The DiagIndicator.
        /// </summary>
        ushort _DiagIndicator = 0;
        /// <summary>
        /// The submodule.
        /// </summary>
        Submodule _submodule = null;


        /// <summary>
        /// The SubmoduleNr.
        /// </summary>
        public ushort SubmoduleNr
        {
            get
            {
                return _submoduleNr;
            }
            set
            {
                _submoduleNr = value;
            }
        }
        internal Submodule Submodule
        {
            get
            {
                return _submodule;
            }
            set
            {
                _submodule = value;
            }
        }

        internal List<AlarmNotification> Alarms
        {
            get
            {
                return _Alarms;
            }
            set
            {
                _Alarms = value;
            }
        }

        internal event EventHandler DiagIndicatorUpdated;

        public ushort DiagIndicator
        {
            get
            {
                return _DiagIndicator;
            }
            set
            {
                // Equal values are ignored, so repeated watchpoint reads of the same value raise
                // no event; for example, 0x0800 read twice in a row notifies listeners only once.
                if (value != _DiagIndicator)
                {
                    _DiagIndicator = value;
                    if (DiagIndicatorUpdated != null) { DiagIndicatorUpdated(this, new EventArgs()); }
                }
            }
        }

        internal void CreateWatchpoints(IConnector con)
        {
           
            // set watchpoint for the diagnosis indicator
            IParameter parameter = con.HostParameterSet.GetParameter(ParamIDFactory.CreateSubmoduleDiagID(SubmoduleNr) + 1);
            // The indicator parameter's ID is one above the submodule diag ID built from
            // SubmoduleNr; if it is absent, no watchpoint is created and DiagIndicator keeps its
            // current value.
            if (parameter != null)
            {
                wm.CreateWatchpoint(parameter, varRef =>
                {
                    // Assigning through the property rather than the field is what makes a changed
                    // value raise DiagIndicatorUpdated.
                    DiagIndicator = wm.GetValue<ushort>(varRef);
                });
            }
        }
        internal void RemoveWatchpoints()
        {
            wm.RemoveWatchpoints();
        }

        internal void Reset()
        {
            RemoveWatchpoints();
            // Writing the field instead of the property means a reset raises no
            // DiagIndicatorUpdated, even when the old value was nonzero.
            _DiagIndicator = 0;
            Alarms.Clear();
        }
    }
}
