/*
 * Keeps an in-memory, editable copy of a trace packet's settings. The constructor copies each
 * value once from a VisualElem.ITraceMgrPacket. After that, every Get and Set method reads or
 * writes only the local fields, so changes here are not written back to the source object. The
 * IGlobalContext argument is accepted by every accessor but is never read.
 */
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trend
{
	internal sealed class TraceMgrPacket : VisuInterfaceExtensions.Trace.ITraceMgrPacket
	{
		private string _stTaskName;
		/// <summary>
		/// Changed through SetBufferEntries; the parameter name uses a udi prefix, but the field is
		/// a signed long.
		/// </summary>
		private long _lBufferEntries;
		private short _sTriggerEdge;
		private string _stConditionVariable;
		private string _stPacketName;
		private string _stTriggerLevel;
		private long _lPacketFlags;
		private string _stComment;
		private long _lEveryNCycles;
		private string _stTriggerVariable;
		private long _lPostTriggerSamples;
		/// <summary>
		/// The constructor does not copy this field, so it stays 0 until SetTriggerFlags is called.
		/// </summary>
		private long _lTriggerFlags;


		/// <summary>
		/// Copies every packet setting except the trigger flags from the source interface.
		/// </summary>
		internal TraceMgrPacket(VisualElem.ITraceMgrPacket traceMgrPacket)
		{
			this._stTaskName = traceMgrPacket.TaskName;
			this._lBufferEntries = traceMgrPacket.BufferEntries;
			// The edge is narrowed to short because that is the form GetTriggerEdge and
			// SetTriggerEdge use.
			this._sTriggerEdge = (short)traceMgrPacket.TriggerEdge;
			this._stConditionVariable = traceMgrPacket.Condition;
			this._stPacketName = traceMgrPacket.PacketName;
			this._stTriggerLevel = traceMgrPacket.TriggerLevel;
			// The flags pass through int before being widened, so only their 32-bit form,
			// sign-extended, is stored. A value with bit 31 set therefore becomes a negative long.
			this._lPacketFlags = (long)((int)traceMgrPacket.PacketFlags);
			this._stComment = traceMgrPacket.Comment;
			this._lEveryNCycles = traceMgrPacket.EveryNCycles;
			this._stTriggerVariable = traceMgrPacket.TriggerVariable;
			this._lPostTriggerSamples = traceMgrPacket.PostTriggerSamples;
		}

		public void SetTaskName(string psTaskName, IGlobalContext globalContext)
		{
			_stTaskName = psTaskName;
		}

		public void SetBufferEntries(long udiBufferEntries, IGlobalContext globalContext)
		{
			_lBufferEntries = udiBufferEntries;
		}

		public short GetTriggerEdge(IGlobalContext globalContext)
		{
			return _sTriggerEdge;
		}

		public void SetCondition(string sConditionVariable, IGlobalContext globalContext)
		{
			_stConditionVariable = sConditionVariable;
		}

		public void SetPacketName(string psPacketName, IGlobalContext globalContext)
		{
			_stPacketName = psPacketName;
		}

		public string GetTriggerLevel(IGlobalContext globalContext)
		{
			return _stTriggerLevel;
		}

		/// <summary>
		/// Replaces the whole flag word rather than OR-ing bits into it.
		/// </summary>
		public void SetPacketFlags(long ePacketFlagsToSet, IGlobalContext globalContext)
		{
			_lPacketFlags = ePacketFlagsToSet;
		}

		public void SetComment(string psComment, IGlobalContext globalContext)
		{
			_stComment = psComment;
		}

		public void SetEveryNCycles(long udiEveryNCycles, IGlobalContext globalContext)
		{
			_lEveryNCycles = udiEveryNCycles;
		}

		public void SetTriggerVariable(string sTriggerVariable, IGlobalContext globalContext)
		{
			_stTriggerVariable = sTriggerVariable;
		}

		public string GetPacketName(IGlobalContext globalContext)
		{
			return _stPacketName;
		}

		public string GetCondition(IGlobalContext globalContext)
		{
			return _stConditionVariable;
		}

		public void SetTriggerEdge(short eEdge, IGlobalContext globalContext)
		{
			_sTriggerEdge = eEdge;
		}

		public long GetEveryNCycles(IGlobalContext globalContext)
		{
			return _lEveryNCycles;
		}

		public long GetPostTriggerSamples(IGlobalContext globalContext)
		{
			return _lPostTriggerSamples;
		}

		/// <summary>
		/// Stores the flags and returns the same value unchanged.
		/// </summary>
		public long SetTriggerFlags(long eFlags, IGlobalContext globalContext)
		{
			_lTriggerFlags = eFlags;

			return eFlags;
		}

		public long GetPacketFlags(IGlobalContext globalContext)
		{
			return _lPacketFlags;
		}

		public string GetComment(IGlobalContext globalContext)
		{
			return _stComment;
		}

		public long GetTriggerFlags(IGlobalContext globalContext)
		{
			return _lTriggerFlags;
		}

		/// <summary>
		/// Only the field is overwritten; the buffer size and other settings are not checked
		/// against this value.
		/// </summary>
		public void SetPostTriggerSamples(long udiPostTriggerSamples, IGlobalContext globalContext)
		{
			_lPostTriggerSamples = udiPostTriggerSamples;
		}

		public long GetBufferEntries(IGlobalContext globalContext)
		{
			return _lBufferEntries;
		}

		public string GetTaskName(IGlobalContext globalContext)
		{
			return _stTaskName;
		}

		public string GetTriggerVariable(IGlobalContext globalContext)
		{
			return _stTriggerVariable;
		}
	}
}
