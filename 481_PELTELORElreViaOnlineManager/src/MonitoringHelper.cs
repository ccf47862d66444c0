/*
 * Tracks the expressions watched on a target and the values forced on it. Add and remove requests
 * are only queued in _watchChanges. They reach the WatchList when UpdateWatchList runs, which also
 * marks a newly added expression as forced if the ForceList already holds an entry for its
 * address. Suspend and resume requests only flag that an update is due. Clear detaches the
 * variable reference of every watched or queued expression from a Monitoring instance before
 * emptying both lists and resetting the force list. The static helpers size prepared string values
 * for forcing and check read results against the expected size.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region Helper Classes

	class MonitoringHelper
	{
		#region Private Classes

		/// <summary>
		/// A queued request: _bAdd true adds the expression to the watch list, and false removes
		/// it.
		/// </summary>
		private class MonitoringExpressionAction
		{
			private readonly IMonitoringExpression _monexp;
			private readonly bool _bAdd;

			public MonitoringExpressionAction( IMonitoringExpression monexp, bool bAdd )
			{
				_monexp = monexp;
				_bAdd = bAdd;
			}

			public IMonitoringExpression MonitoringExpression
			{
				get { return _monexp; }
			}

			public bool AddExpression
			{
				get { return _bAdd; }
			}
		}

		#endregion Private Classes

		#region Private Fields

		private readonly WatchList _watchList = new WatchList();
		private readonly ForceList _forceList;
		private readonly LList<MonitoringExpressionAction> _watchChanges = new LList<MonitoringExpressionAction>();
		/// <summary>
		/// Only the count of this list is checked. Any entry makes the next UpdateWatchList go
		/// ahead and return true, even when no add or remove is queued.
		/// </summary>
		private readonly LList<IMonitoringExpression> _stateChangedList = new LList<IMonitoringExpression>();
		private IAsyncResult _asyncResult;
		private DateTime _timeStamp = DateTime.Now;
		private const int STRING_NULL_TERMINATOR = 1;

		#endregion Private Fields

		#region Public Constructors

		public MonitoringHelper( TargetByteOrder bo )
		{
			_forceList = new ForceList( bo );
		}

		#endregion Public Constructors

		#region Public Methods

		public void AddMonitoringExpression( IMonitoringExpression monexp )
		{
			_watchChanges.Add( new MonitoringExpressionAction( monexp, true ) );
		}

		public void RemoveMonitoringExpression( IMonitoringExpression monexp )
		{
			_watchChanges.Add( new MonitoringExpressionAction( monexp, false ) );
		}

		public void SuspendFlowExpression( IMonitoringExpression monexp )
		{
			_stateChangedList.Add(monexp);
		}

		public void ResumeFlowExpression( IMonitoringExpression monexp )
		{
			_stateChangedList.Add(monexp);
		}

		public void Clear( Monitoring monitor )
		{
			// Each RemoveVarRef failure is swallowed, so one failing reference does not keep the
			// others from being detached or the lists from being cleared.
			foreach ( IMonitoringExpression watch in _watchList.GetExpressions() )
			{
				try
				{
					monitor.RemoveVarRef( watch.VarRef );
				}
				catch
				{ }
			}

			foreach ( MonitoringExpressionAction monitoringExpressionAction in _watchChanges )
			{
				try
				{
					monitor.RemoveVarRef( monitoringExpressionAction.MonitoringExpression.VarRef );
				}
				catch
				{ }
			}

			_watchChanges.Clear();
			_watchList.Clear();
			_forceList.Reset();
		}

		public bool UpdateWatchList()
		{
			try
			{
				// The cache is reset on every call, even when there is nothing to apply.
				_watchList.ResetCache();

				if ( _watchChanges.Count == 0 && _stateChangedList.Count == 0 )
				{
					return false;
				}

				foreach ( MonitoringExpressionAction monitoringExpressionAction in _watchChanges )
				{
					if ( monitoringExpressionAction.AddExpression )
					{
						IMonitoringExpression expression = monitoringExpressionAction.MonitoringExpression;
						// wenn Expression nach onlinechange gefordert wird, muss der Force gesetzt werden
						_watchList.Add( expression );
						if ( _forceList.GetForceItem(expression.VarRef.AddressInfo) != null )
						{
							expression.Forced = true;
						}
					}
					else
					{
						_watchList.Remove( monitoringExpressionAction.MonitoringExpression );
					}
				}

				// Both queues are emptied only after every action has run. If one throws, the
				// exception is logged and false is returned, and the queue stays whole, including
				// actions already applied, for the next call.
				_watchChanges.Clear();
				_stateChangedList.Clear();
				return true;
			}
			catch ( Exception e )
			{
				Debug.WriteLine( e );
				return false;
			}
		}
		#endregion Public Methods

		#region Internal Properties

		internal WatchList WatchList
		{
			get { return _watchList; }
		}
		internal ForceList ForceList
		{
			get { return _forceList; }
		}

		internal IAsyncResult AsyncResult
		{
			get
			{
				return _asyncResult;
			}
			set
			{
				_asyncResult = value;
			}
		}

		internal DateTime TimeStamp
		{
			get
			{
				return _timeStamp;
			}
			set
			{
				_timeStamp = value;
			}
		}

		#endregion Internal Properties
		#region Internal Methods
		internal static byte[] GetPreparedRawValue(IMonitoringExpression var, bool bForce)
		{
			Debug.Assert(var != null);
			// Only forced STRING or WSTRING values with an absolute address of positive size are
			// resized. Every other value, and any prepared value longer than the payload size, is
			// returned as it is.
			if (bForce && var.PreparedRawValue != null && var.VarRef != null && var.VarRef.WatchExpression != null)
			{
				int intSize = 1;			// String or Wstring size
				int size = -1;
				bool bHas = false;
				if (var.VarRef.WatchExpression.Type is IStringType || var.VarRef.WatchExpression.Type is IWStringType)
				{
					if (var.VarRef.WatchExpression.Type is IWStringType)
						intSize = 2; // Wstring size
					if (var.VarRef.AddressInfo is IAbsoluteAddressInfo && var.VarRef.AddressInfo.Size > 0)
					{
						bHas = true;
						size = var.VarRef.AddressInfo.Size - intSize;
					}
				}
				if (bHas)
				{
					try
					{
						int iLenLocal = var.PreparedRawValue.Length;
						if (iLenLocal <= size)
						{
							// Example: a WSTRING at an absolute address of size 22 gives intSize 2
							// and size 20. A 10-byte prepared value fits, so a 22-byte zeroed
							// buffer receives its first 8 bytes and the rest stays zero.
							byte[] trimmedBuff = new byte[(size + intSize)]; // +1 -> 0 at end required MON-4724
															// even when buffer is smaller!
							Buffer.BlockCopy(var.PreparedRawValue, 0, trimmedBuff, 0, iLenLocal - intSize);
							return trimmedBuff;
						}
					}
					catch(Exception e)
					{
						// A failing copy is only traced, and the untrimmed PreparedRawValue is
						// returned below.
						System.Diagnostics.Trace.WriteLine(e.Message);
					}
				}
			}
			return var.PreparedRawValue;
		}

		internal static bool UnexpectedValueSize(MonitoringReadResult mrr, IMonitoringServiceReader ms, IMonitoringExpression watch)
		{
			// A missing watch expression or type yields TC_NONE, which falls to the exact-size
			// check.
			TypeClass eTypeClass = (TypeClass)(watch.VarRef.WatchExpression?.Type?.Class ?? TypeClass.TC_NONE);
			int expectedSize = ms.GetResultValueSize(watch.VarRef.AddressInfo);
			if (eTypeClass == TypeClass.TC_STRING || eTypeClass == TypeClass.TC_WSTRING)
			{
				// string values are zero-terminated, so length can exceed actual string length
				// but must not be shorter
				return mrr.Value.Length > expectedSize;
			}
			else
			{
				// Non-string results count as unexpected whenever their length differs from the
				// size the reader reports for the address.
				return mrr.Value.Length != expectedSize;
			}
		}
		#endregion Internal Methods
	}

	#endregion Helper Classes
}
