/*
 * Wraps an existing online reference so a complex expression can appear as its own monitoring
 * entry. Expression, State, Value and suspend, resume and release calls are all forwarded to the
 * wrapped reference. Its Changed event is raised again with this wrapper as the sender. Raw,
 * prepared and forced values are always empty or false, and the wrapper is never writeable. A
 * second IVarRef, kept separately, only answers the flow-control questions.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class ComplexOnlineVarRef : IOnlineVarRef5, IMonitoringExpression
	{
		private readonly IOnlineVarRef _varref;

		internal ComplexOnlineVarRef(IOnlineVarRef varref, IVarRef varref2)
		{
			_varref = varref;
			// Subscribing here means listeners see this wrapper as the sender, not the inner
			// reference, whenever the wrapped reference changes.
			_varref.Changed += new OnlineVarRefEventHandler(_varref_Changed);
			_vvarref = varref2;
		}

		private void _varref_Changed(IOnlineVarRef varRef)
		{
			if (Changed != null)
				Changed(this);
		}

		/// <summary>
		/// The given bytes are discarded; the only effect is to fire OnChangingPreparedValues with
		/// a null var ref.
		/// </summary>
		public void SetPreparedRawValue(byte[] byRaw)
		{
			if(OnChangingPreparedValues != null)
				OnChangingPreparedValues(this, null);
		}

		public bool Writeable { get { return false; } }

		public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;

		private object _tag;

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public IExpression Expression
		{
			get { return _varref.Expression; }
		}

		private readonly DateTime _timeStamp = DateTime.MinValue;

		public DateTime Timestamp { get { return _timeStamp; } }

		public VarRefState State
		{
			get { return _varref.State; }
			// Assignments are ignored, so the state always reflects the wrapped reference.
			set { }
		}

        protected void OnStateChanged()
		{
			RaiseChanged();
		}

		internal void RaiseChanged()
		{
			if (Changed != null)
				Changed(this);
		}

		public bool Forced { get { return false; } }

		public object Value { get { return _varref.Value; } }

		public byte[] RawValue { get { return null; } }

		public object PreparedValue { get { return null; } set { } }

		public byte[] PreparedRawValue { get { return null; } }

		public void SuspendMonitoring()
		{
			_varref.SuspendMonitoring();
		}

		public void ResumeMonitoring()
		{
			_varref.ResumeMonitoring();
		}

		public string GetStateMessage()
		{
			return "";
		}

		public void Release()
		{
			_varref.Release();
		}

		public event OnlineVarRefEventHandler Changed;

		bool IMonitoringExpression.Forced {get { return false; } set { } }

		/// <summary>
		/// Suspension is derived from the wrapped reference's state, so it follows
		/// SuspendMonitoring and ResumeMonitoring on this wrapper, which are forwarded to it.
		/// </summary>
		public bool MonitoringSuspended { get { return _varref.State == VarRefState.Suspended; } }

		byte[] IMonitoringExpression.RawValue { get { return null; }
			set { } }

		private readonly IVarRef _vvarref;

		public IVarRef VarRef	{ get { return _vvarref; } }

		public bool FlowControl { get { return _vvarref is IFlowVarRef; } }

		/// <summary>
		/// Both checks use the second var ref, not the wrapped online reference; anything other
		/// than an IFlowVarRef reports false.
		/// </summary>
		public bool Reached { get { return _vvarref is IFlowVarRef && ((IFlowVarRef)_vvarref).Reached; } }

		private string _stWatchExpression=string.Empty;

		public string WatchListExpression
		{
			get{return _stWatchExpression;}
			set{_stWatchExpression=value;}
		}



	}

}
