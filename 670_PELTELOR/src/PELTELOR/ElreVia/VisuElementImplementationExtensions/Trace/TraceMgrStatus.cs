using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	/// <summary>
	/// Implementation of the status container for a TraceMgr.
	/// </summary>
	internal sealed class TraceMgrStatus : PELTELOR.ElreVia.Core.Online.ITraceMgrStatus
	{
		#region ITraceMgrStatus Members

		/// <summary>
		/// The status of the current packet.
		/// </summary>
		public PELTELOR.ElreVia.Core.Online.PacketState psPacketState
		{
			// Plain holder: values are stored as given, with no validation.
			get { return _packetState; }
			set { _packetState = value; }
		}

		/// <summary>
		/// TraceStart timestamp.
		/// </summary>
		/// <value>The timestamp.</value>
		public ulong ulTraceStartTimeStamp
		{
			get { return _ulTraceStartTimeStamp; }
			set { _ulTraceStartTimeStamp = value; }
		}

		/// <summary>
		/// The TriggerState.
		/// </summary>
		public PELTELOR.ElreVia.Core.Online.TriggerState tsTriggerState
		{
			get { return _triggerState; }
			set { _triggerState = value; }
		}

		/// <summary>
		/// Last Trigger timestamp.
		/// </summary>
		/// <value>The timestamp.</value>
		public ulong ulTriggerTimeStamp
		{
			get { return _ulTriggerTimeStamp; }
			set { _ulTriggerTimeStamp = value; }
		}

		/// <summary>
		/// The trigger start date.
		/// </summary>
		public System.DateTime dtTriggerStartDate
		{
			get { return _triggerStartDate; }
			set { _triggerStartDate = value; }
		}

		/// <summary>
		/// History of trigger timestamps.
		/// </summary>
		/// <value>The list of timestamps.</value>
		public List<ulong> alTriggerTimeStampHistory
		{
			// The list is handed out by reference, so changes made by the caller are visible here;
			// it stays null until it is set.
			get { return _lstTriggerTimeStampHistory; }
			set { _lstTriggerTimeStampHistory = value; }
		}
		#endregion

		private PELTELOR.ElreVia.Core.Online.PacketState _packetState;
		private ulong _ulTraceStartTimeStamp;
		private PELTELOR.ElreVia.Core.Online.TriggerState _triggerState;
		private ulong _ulTriggerTimeStamp;
		private System.DateTime _triggerStartDate;
		private List<ulong> _lstTriggerTimeStampHistory;
	}
}
