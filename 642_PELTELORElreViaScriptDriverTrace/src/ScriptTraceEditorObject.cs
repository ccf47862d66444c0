using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.TraceEditor;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    /// <summary>
    /// The ScriptTraceEditorObject is the connection to the 
    /// <see cref="ScriptTraceObject">ScriptTraceObject</see>, 
    /// if it is opened in the trace editor to give access to the 
    /// <see cref="ScriptTraceConfiguration"> ScriptTraceConfiguration</see> within 
    /// the <see cref="ScriptTraceObject">ScriptTraceObject</see> as well as to the online functions.
    /// The ScriptTraceEditorObject can not be created by a script.
    /// </summary>
    public sealed class ScriptTraceEditorObject
    {
        /// <summary>
        /// All online actions go through this controller; this class adds only the state checks.
        /// </summary>
        private readonly ITraceEditorController _view;

        internal ScriptTraceEditorObject(ITraceEditorController view)
        {
            _view = view;
        }

        /// <summary>
        /// Downloads the Trace from the Device.
        /// </summary>
        public void download()
        {
            // The Can checks raise a clear InvalidOperationException in the script instead of
            // letting the controller act in a state it does not allow.
            if (!_view.CanDownloadTrace)
            {
                throw new InvalidOperationException("Cannot download the trace in the current state.");
            }
            _view.DownloadTrace();
        }

        /// <summary>
        /// Start the Trace if online
        /// </summary>
        public void start()
        {
            if (!_view.CanStart)
            {
                throw new InvalidOperationException("Cannot start the trace in the current state.");
            }
            _view.Start();
        }

        /// <summary>
        /// Stop the Trace if online
        /// </summary>
        public void stop()
        {
            if (!_view.CanStop)
            {
                throw new InvalidOperationException("Cannot stop the trace in the current state.");
            }
            _view.Stop();
        }

        /// <summary>
        /// Returns True, if online.
        /// </summary>
        public bool is_online
        {
            get
            {
                return _view.IsOnline();
            }
        }

        /// <summary>
        /// Returns True, if online and logged in.
        /// </summary>
        public bool is_logged_in
        {
            get
            {
                return _view.IsLoggedIn();
            }
        }

        /// <summary>
        /// Returns True, if online and logged in and Trace is running.
        /// </summary>
        public bool is_running
        {
            get
            {
                return _view.IsRunning();
            }
        }

        /// <summary>
        /// Saves a trace in a *.tmsw file on the Device.
        /// </summary>
        ///<param name="file_name">the path for the saved trace file</param>
        public void save(string file_name)
        {            
            // file_name goes to the controller unchanged; no path or extension check is done here.
            if (!_view.CanSaveTrace)
            {
                throw new InvalidOperationException("Cannot save the trace in the current state.");
            }
            _view.SaveTrace(file_name);
        }

        /// <summary>
        /// Gets the current <see cref="TriggerState"/>
        /// </summary>
        /// <returns>the current <see cref="TriggerState"/></returns>
        public TriggerState get_trigger_state()
        {
            // Like the getters below, this is passed straight through with no online check, so the
            // result in an offline state depends on the controller.
            return _view.GetTriggerState();
        }

        /// <summary>
        /// Gets the current timestamp of the trace trigger.
        /// </summary>
        /// <returns>The current timestamp of the trace trigger.</returns>
        public ulong get_trigger_timestamp()
        {
            return _view.GetTriggerTimeStamp();
        }

        /// <summary>
        /// Gets the current value of the trace trigger startdate.
        /// </summary>
        /// <returns>The current value of the trace trigger startdate.</returns>
        public DateTime get_trigger_startdate()
        {
            return _view.GetTriggerStartDate();
        }

        /// <summary>
        /// Gets the current <see cref="PacketState"/>
        /// </summary>
        /// <returns>The current <see cref="PacketState"/></returns>
        public PacketState get_packet_state()
        {
            return _view.GetPacketState();
        }

        /// <summary>
        /// Gets the current value of the trace start timestamp.
        /// </summary>
        /// <returns>the current value of the trace start timestamp</returns>
        public ulong get_trace_start_timestamp()
        {
            return _view.GetTraceStartTimeStamp();
        }

        /// <summary>
        /// Resets the trace trigger of all active traces and restarts them.
        /// </summary>
        public void reset_trigger()
        {
            // Unlike start and stop, this has no state check before the call.
            _view.ResetTrigger();
        }

        /// <summary>
        /// Gets a list of the names of all traces in the device.
        /// </summary>
        /// <returns>A list of the names of all traces in the device.</returns>
        public IList<string> get_online_traces()
        {
            return _view.GetOnlineTraces();
        }

        /// <summary>
        /// Uploads a history entry from the device or an extra name for a trace. The values will then be put to the trace tables.
        /// </summary>
        /// <param name="stPacketName">The name of the packet which should be uploaded to the device.</param>
        public void upload_to_device_trace(string stPacketName)
        {
            // No state check is done here; the packet name goes to the controller unchanged.
            _view.UploadToDeviceTrace(stPacketName);
        }
    }
}
