/*
 * Implements the connection's state machine. Each state answers the connection's queries, and on
 * Connect, Disconnected, SendGetPaintData or PostEvent it hands back a follow-up state through an
 * out parameter that RuntimeConnectionBase writes straight into its current state. The offline
 * state registers a client on the target and moves to the connecting state. The connecting state
 * polls on a UI timer until registration completes and then installs the running state itself. The
 * running state fetches paint data, possibly over several continued requests. Failures become an
 * error state, whose constructors install themselves on the connection and raise its ErrorStateSet
 * event.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Every state is bound to one connection at construction; transitions happen either through
	/// the followUp out parameters or, from the polling timer and the error-state constructors, by
	/// assigning Connection.CurrentState directly.
	/// </summary>
	public abstract class RuntimeConnectionStateBase
	{
		private RuntimeConnectionBase _connection;

		/// <summary>
		/// Returning true asks RuntimeConnectionBase.Connect to call Connect again on the follow-up
		/// state; the offline state returns false, so that loop ends after one step.
		/// </summary>
		public abstract bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp);
		public abstract void Disconnected(out RuntimeConnectionStateBase followUp);
		public abstract uint ExternClientId { get;}
		public abstract bool Connected { get;}
		public abstract bool RunningConnection { get; }
		public abstract RuntimeConnectionState ConnectionState { get; }

		public abstract InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp);
		public abstract void PostEvent(EventDescription ed, out RuntimeConnectionStateBase followUp);
		public abstract bool PostEventSupported { get; }
		/// <summary>
		/// False while a multi-part paint data transfer is still pending; RuntimeConnectionBase
		/// keeps calling SendGetPaintData until this turns true.
		/// </summary>
		public abstract bool SendGetPaintDataFinished { get; }
		public abstract string ErrorMessage { get; }
		public abstract RuntimeConnnectionErrorStates ErrorReasons { get; }

		protected RuntimeConnectionStateBase(RuntimeConnectionBase connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			_connection = connection;
		}

		protected RuntimeConnectionBase Connection { get { return _connection; } }
	}


	/// <summary>
	/// This is the base for the states used in connections constructed by VisuOnTargetRuntimeConnection.
	/// It is partially implemented and covers common behaviour.
	/// </summary>
	internal abstract class VisuOnTargetRuntimeConnectionStateBase : RuntimeConnectionStateBase
	{
		protected VisuOnTargetRuntimeConnectionStateBase(VisuOnTargetRuntimeConnection connection)
			: base(connection)
		{ }

		protected VisuOnTargetRuntimeConnection VisuOnTargetConnection
		{
			get
			{
				// The cast holds because the only constructor accepts a
				// VisuOnTargetRuntimeConnection.
				return (VisuOnTargetRuntimeConnection)Connection;
			}
		}

		public override string ErrorMessage
		{
			get
			{
				// Null here; among the shown states only RuntimeConnectionErrorState supplies a
				// message, and RuntimeConnectionBase.ErrorMessage asserts a non-null value.
				return null;
			}
		}

		public override RuntimeConnnectionErrorStates ErrorReasons
		{
			get
			{
				return RuntimeConnnectionErrorStates.None;
			}
		}

		/// <summary>
		/// Default implementation: changes to VisuOnTargetOfflineState
		/// </summary>
		/// <param name="followUp">The new state, i.e. VisuOnTargetOfflineState</param>
		public override void Disconnected(out RuntimeConnectionStateBase followUp)
		{
			// The connecting and running states first release what they hold (the polling timer,
			// or the registered client on the target) and then call this.
			followUp = new VisuOnTargetOfflineState(VisuOnTargetConnection);
		}

		public override bool Connected
		{
			get 
			{ 
				return false; 
			}
		}

		/// <summary>
		/// Only the running state overrides this to true; RuntimeConnectionBase.GetPaintData checks
		/// it first, so in offline and connecting states SendGetPaintData is not reached and an
		/// empty PaintCommandStream is returned.
		/// </summary>
		public override bool RunningConnection
		{
			get 
			{ 
				return false; 
			}
		}

		public override InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp)
		{
			// RuntimeConnectionBase only calls this while RunningConnection is true, which these
			// base states never report.
			throw new InvalidOperationException("The method SendGetPaintData must not be called on the current state");
		}

		public override bool SendGetPaintDataFinished
		{
			get 
			{
				throw new InvalidOperationException("The method SendGetPaintDataFinished must not be called on the current state");
			}
		}

		public override bool PostEventSupported
		{
			// False for every VisuOnTarget state, so PostEvent requests in RuntimeConnectionBase
			// fall through to the normal SendGetPaintData loop.
			get { return false; }
		}

		public override void PostEvent(EventDescription ed, out RuntimeConnectionStateBase followUp)
		{
			throw new NotSupportedException("The method PostEvent is not supported");
		}
	}

	/// <summary>
	/// This state represents a disconnected visualization runtime connection, i.e. there's no transport line
	/// used for communication.
	/// </summary>
	internal class VisuOnTargetOfflineState : VisuOnTargetRuntimeConnectionStateBase
	{
		public VisuOnTargetOfflineState(VisuOnTargetRuntimeConnection connection)
			: base(connection)
		{ }

		public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
		{            
			// The application object is read from the primary project, not from nProjectHandle, to
			// get the name sent in the registration request; the object's Name is used when it
			// does not implement IApplicationObject4.
			Core.Objects.IMetaObject startVisu = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, Connection.ApplicationGuid);
			Debug.Assert(startVisu != null);
			string stAppName = startVisu.Name;
			if (startVisu.Object is ApplicationObject.IApplicationObject4)
			{
				stAppName = ((ApplicationObject.IApplicationObject4)startVisu.Object).ApplicationName;
			}

			// Missing online application or device throws out of Connect instead of producing an
			// error state.
			IOnlineApplication onlApp = APEnvironment.OnlineMgr.GetApplication(Connection.ApplicationGuid);
			if (onlApp == null)
			{
				throw new OnlineConnectionException();
			}

			IOnlineDevice onlDevice = onlApp.OnlineDevice;
			if (onlDevice == null)
				throw new OnlineConnectionException("Could not obtain OnlineDevice");

			// Must be assigned before StartRegisterClient, which builds its VisuServiceHandler
			// from this property; the getter throws while it is unassigned.
			VisuOnTargetConnection.OnlineDevice = onlDevice;
			try
			{
				// An accepted id leads to the connecting state; any exception from the
				// registration call or from HandleRegisterClientResult becomes an error state,
				// whose constructor has already installed itself on the connection before followUp
				// is written.
				followUp = new VisuOnTargetConnectingState(VisuOnTargetConnection, StartRegisterClient(stAppName));
			}
			catch (Exception ex)
			{
				// Register client sic could fail immediately!
				followUp = new RuntimeConnectionErrorState(Connection, ex);
			}
			// False ends the do-while in RuntimeConnectionBase.Connect after this single step.
			return false;
		}

		public override RuntimeConnectionState ConnectionState
		{
			get
			{
				return RuntimeConnectionState.Offline;
			}
		}

		/// <summary>
		/// Because we are offline this is UInt32.MaxValue
		/// </summary>
		public override uint ExternClientId
		{
			get
			{
				return UInt32.MaxValue;
			}
		}

		private uint StartRegisterClient(string stApplName)
		{
			VisuServiceHandler client = new VisuServiceHandler(VisuOnTargetConnection.OnlineDevice);
			bool bNotSupported;
			// RegisterClient returns UInt32.MaxValue when the reply carries no id, which falls in
			// the failure range checked next.
			UInt32 id = client.RegisterClient(stApplName, out bNotSupported);
			HandleRegisterClientResult(id, bNotSupported);
			return id;
		}

		private void HandleRegisterClientResult(uint externId, bool bNotSupported)
		{
			// Ids below 0xB0000000 are accepted; anything at or above is treated as a failure
			// code. For example, UInt32.MaxValue with bNotSupported set gives the not-supported
			// message, and without it the id is matched against ExternalClientIds.
			if (externId < 0xB0000000u)
			{
				return;
			}

			string stError;
			if (bNotSupported)
			{
				// Incompatible target visualization version?
				stError = "RegisterClient_Error_Visunotsupported";
			}
			else
			{
				// Values not listed get the generic unknown-registration message; each key is
				// looked up in the Strings resources before throwing.
				switch ((ExternalClientIds)externId)
				{
					case ExternalClientIds.NoMoreMemory:
						stError = "RegisterClient_Error_NoMoreMemory";
						break;
					case ExternalClientIds.InvalidApplication:
						stError = "RegisterClient_Error_InvalidApplication";
						break;
					case ExternalClientIds.TooManyClientRequests:
						stError = "RegisterClient_Error_TooManyClientRequests";
						break;
					case ExternalClientIds.MaxNumOfClients:
						stError = "RegisterClient_Error_MaxNumOfClients";
						break;
					case ExternalClientIds.NoMemory:
						stError = "RegisterClient_Error_NoMemory";
						break;
					default:
						stError = "Registration_Error_Unknown";
						break;
				}
			}
			// RuntimeConnectionErrorState.MapError maps this exception type to RegistrationFailed.
			throw new ClientRegistrationFailedException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stError));
		}
	}

	/// <summary>
	/// This state represents a connection which is physically established but the visualization
	/// client is yet not prepared to exchange user events and paintdata, i.e. it hasn't registered itself.
	/// </summary>
	internal class VisuOnTargetConnectingState : VisuOnTargetRuntimeConnectionStateBase
	{
		private uint _uiExternId;
		/// <summary>
		/// Polling timer; set to null once killed, so repeated KillGetClientIdTimer calls do
		/// nothing.
		/// </summary>
		private System.Windows.Forms.Timer _tmRegisterPolling;
		/// <summary>
		/// Re-entry guard: a tick that arrives while a poll is in progress returns at once.
		/// </summary>
		private bool _bDuringPollingId;
		/// <summary>
		/// Set by Disconnected, so a poll outcome that arrives afterwards installs the offline
		/// state instead of the running or error state.
		/// </summary>
		private bool _bDisconnected;

		public VisuOnTargetConnectingState(VisuOnTargetRuntimeConnection connection, uint uiExternId)
			: base(connection)
		{
			// The offline state constructs this only after HandleRegisterClientResult has accepted
			// the id.
			Debug.Assert(uiExternId < 0xB0000000u);
			_uiExternId = uiExternId;
			// start polling
			_tmRegisterPolling = new Timer();
			// The Windows Forms timer ticks on the UI thread every 300 ms, and registration is
			// checked on each tick until it finishes or fails.
			_tmRegisterPolling.Interval = 300;
			_tmRegisterPolling.Tick += OnRegisterClientTick;
			_tmRegisterPolling.Start();
		}

		public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
		{
			throw new InvalidOperationException("The method Connect must not be called on the VisuOnTargetConnectingState");
		}

		public override void Disconnected(out RuntimeConnectionStateBase followUp)
		{
			KillGetClientIdTimer();
			_bDisconnected = true;
			// The timer is stopped before the base switches to offline, so no further tick
			// replaces the state afterwards.
			base.Disconnected(out followUp);
		}

		public override bool Connected
		{
			get 
			{
				// Connected is true while RunningConnection stays false, so paint requests still
				// return empty streams until registration completes.
				return true; 
			}
		}

		public override RuntimeConnectionState ConnectionState
		{
			get
			{
				return RuntimeConnectionState.RegisteringInVisualization;
			}
		}

		public override uint ExternClientId
		{
			get
			{
				return _uiExternId;
			}
		}

		private void OnRegisterClientTick(object sender, EventArgs e)
		{
			if (_bDuringPollingId)
			{
				return;
			}
			try
			{
				_bDuringPollingId = true;
				try
				{
					VisuServiceHandler client = new VisuServiceHandler(VisuOnTargetConnection.OnlineDevice);
					// Returns only on success; it throws ClientRegistrationNotFinishedException
					// while registration is pending and another exception on failure.
					client.IsRegistered(_uiExternId);
					KillGetClientIdTimer();
					if (_bDisconnected)   // was disconnected during registration?
					{
						// A timer callback has no followUp parameter, so the new state is assigned
						// to the connection directly.
						VisuOnTargetConnection.CurrentState = new VisuOnTargetOfflineState(VisuOnTargetConnection);
					}
					else
					{
						VisuOnTargetConnection.CurrentState = new VisuOnTargetRunningState(VisuOnTargetConnection, _uiExternId);
					}
				}
				catch (ClientRegistrationNotFinishedException)
				{
					// Still pending: the timer keeps running and the next tick polls again.
					return;
				}
				catch (Exception ex)
				{
					KillGetClientIdTimer();
					if (_bDisconnected)   // was disconnected during registration?
					{
						VisuOnTargetConnection.CurrentState = new VisuOnTargetOfflineState(VisuOnTargetConnection);
					}
					else
					{
						// The error state constructor already assigns CurrentState and raises
						// ErrorStateSet; this assignment repeats it.
						VisuOnTargetConnection.CurrentState = new RuntimeConnectionErrorState(VisuOnTargetConnection, ex);
					}
				}
			}
			finally
			{
				_bDuringPollingId = false;
			}
		}

		private void KillGetClientIdTimer()
		{
			if (_tmRegisterPolling != null)
			{
				_tmRegisterPolling.Stop();
				_tmRegisterPolling.Tick -= OnRegisterClientTick;
				_tmRegisterPolling = null;
			}
		}


	}

	/// <summary>
	/// This state represents an established, registered (i.e. prepared to communicate with) VisuOnTargetRuntimeConnection.
	/// </summary>
	internal class VisuOnTargetRunningState : VisuOnTargetRuntimeConnectionStateBase, IVisualEditorVisibilityChangeListener
	{
		private uint _uiExternId;
		/// <summary>
		/// Non-null while a paint data transfer spans several requests; passed by ref to
		/// VisuServiceHandler.GetPaintData, which creates and fills it.
		/// </summary>
		private GetPaintDataContinuation _ContinuationInfo;
        /// <summary>
        /// Tick count of the last request actually sent, used to throttle requests while the editor
        /// is hidden.
        /// </summary>
        private uint _lastCallTickCount;
		/// <summary>
		/// Set through OnVisibilityChanged, which VisuOnTargetRuntimeConnection forwards to the
		/// current state.
		/// </summary>
		private bool _bVisible = true;

		public VisuOnTargetRunningState(VisuOnTargetRuntimeConnection connection, uint uiExternId)
			: base(connection)
		{
			_uiExternId = uiExternId;
		}

		public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
		{
			throw new InvalidOperationException("Calling Connect on the VisuOnTargetRunningState is not allowed");
		}

		public override void Disconnected(out RuntimeConnectionStateBase followUp)
		{
			// The client is removed on the target only while the device is still connected;
			// RemoveClient swallows its own failures, so the switch to offline still follows.
			if (VisuOnTargetConnection.OnlineDevice.IsConnected)
			{
				RemoveClient();
			}
			base.Disconnected(out followUp);
		}

		public override bool Connected
		{
			get 
			{
				return true;
			}
		}

		public override bool RunningConnection
		{
			get
			{ 
				return true; 
			}
		}

		public override uint ExternClientId
		{
			get
			{
				return _uiExternId;
			}
		}

		public override RuntimeConnectionState ConnectionState
		{
			get
			{
				return RuntimeConnectionState.RegisteredInVisualization;
			}
		}

		public override InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp)
		{
			if (ed == null)
			{
				throw new ArgumentNullException("ed");
			}
			// first check for disconnect
			if (!VisuOnTargetConnection.OnlineDevice.IsConnected)
			{
				// A lost device connection becomes an error state with bShowError false, so no
				// message is added to the error list.
				followUp = new RuntimeConnectionErrorState(Connection, RuntimeConnnectionErrorStates.None, false);
				return null;
			}
			// then send service request

			try
			{
				uint now = Utilities.TickCount;
				uint ms = 10000;
				// While hidden, at most one request goes out per 10000 ticks. The unsigned
				// subtraction stays correct across tick count wrap: last 0xFFFFFF00 and now 0x100
				// give 0x200 (512).
				if (!_bVisible && now - _lastCallTickCount <= ms)
				{
					followUp = this;
					return null;
				}
				// Recorded only when a request is actually sent.
				_lastCallTickCount = now;
				VisuServiceHandler client = new VisuServiceHandler(VisuOnTargetConnection.OnlineDevice);
				InputCommandBuffer reader = client.GetPaintData(ed, ref _ContinuationInfo);
				if (reader != null)
				{
					// A returned buffer ends the transfer and makes SendGetPaintDataFinished true;
					// a null return with the continuation still set makes RuntimeConnectionBase
					// call again for the next part.
					_ContinuationInfo = null;         // no more continuations required
				}
				followUp = this;
				return reader;
			}
			catch (Exception ex)
			{
				// Any service failure, including GetPaintdataDoNotShowException, goes through
				// MapError, which decides whether a message is shown.
				followUp = new RuntimeConnectionErrorState(Connection, ex);
				return null;
			}
		}

		public override bool SendGetPaintDataFinished
		{
			get
			{
				return _ContinuationInfo == null;
			}
		}

		private void RemoveClient()
		{
			try
			{
				VisuServiceHandler client = new VisuServiceHandler(VisuOnTargetConnection.OnlineDevice);
				client.RemoveClient(_uiExternId);
			}
			catch { }
		}

		public void OnVisibilityChanged(bool bVisible, int iProjectHandleVisu, Guid gdVisu)
		{
			// Read on the next SendGetPaintData call to decide whether throttling applies.
			_bVisible = bVisible;
		}
	}

	/// <summary>
	/// This state represents an error situation in the VisuOnTargetRuntimeConnection.
	/// </summary>
	internal class RuntimeConnectionErrorState : RuntimeConnectionStateBase
	{
		private string _stErrorMsg;
		private RuntimeConnnectionErrorStates _error;
		/// <summary>
		/// Defaults to true; the bool constructor and MapError for GetPaintdataDoNotShowException
		/// set it false, and RaiseErrorStateSet reads it through ShowError.
		/// </summary>
		private bool _bShowError = true;

		/// <summary>
		/// Constructs an error state on the specified connection showing an error message if
		/// bShowError set to true.
		/// </summary>
		/// <param name="connection">The connection the state is active on.</param>
		/// <param name="error">The error.</param>
		/// <param name="bShowError">True to show the associated error message in the error list.</param>
		public RuntimeConnectionErrorState(RuntimeConnectionBase connection, RuntimeConnnectionErrorStates error, bool bShowError)
			: base(connection)
		{
			_error = error;
			_bShowError = bShowError;
			_stErrorMsg = string.Empty;
			// Installing itself before raising the event means ErrorStateSet handlers already see
			// this state as the connection's CurrentState.
			Connection.CurrentState = this;
			Connection.RaiseErrorStateSet(this);
		}

		/// <summary>
		/// Constructs an error state on the specified connection.
		/// </summary>
		/// <param name="connection">The RuntimeConnectionBase the state is active on.</param>
		/// <param name="error">The error value indicating the error.</param>
		public RuntimeConnectionErrorState(RuntimeConnectionBase connection, RuntimeConnnectionErrorStates error, string stErrorMsg)
			: base(connection)
		{
			if (stErrorMsg == null)
				throw new ArgumentNullException("stErrorMsg");
			_error = error;
			_stErrorMsg = stErrorMsg;
			Connection.CurrentState = this;
			Connection.RaiseErrorStateSet(this);
		}

		/// <summary>
		/// Constructs an error state on the specified connection.
		/// </summary>
		/// <param name="connection">The RuntimeConnectionBase the state is active on.</param>
		/// <param name="exError">Exception causing the error state.</param>
		public RuntimeConnectionErrorState(RuntimeConnectionBase connection, Exception exError)
			: base(connection)
		{
			if (exError == null)
			{
				throw new ArgumentNullException("exError");
			}
			// MapError runs before the event, so ShowError and ErrorMessage are final when
			// RaiseErrorStateSet reads them.
			MapError(exError);
			Connection.CurrentState = this;
			Connection.RaiseErrorStateSet(this);
		}

		public override RuntimeConnectionState ConnectionState
		{
			get
			{ 
				return RuntimeConnectionState.Error; 
			}
		}

		public override bool Connect(int nProjectHandle, Guid gdStartVisuObject, out RuntimeConnectionStateBase followUp)
		{
			throw new InvalidOperationException("Calling Connect on the RunntimeConnectionErrorState is not allowed");
		}

		public override void Disconnected(out RuntimeConnectionStateBase followUp)
		{
			// Keeps the error state; RuntimeConnectionBase.Disconnected then replaces it with a
			// fresh initial state.
			followUp = this;
		}

		public override uint ExternClientId
		{
			get
			{
				// Same value as the offline state: no registered client.
				return UInt32.MaxValue;
			}
		}

		public override bool Connected
		{
			get
			{ 
				return false; 
			}
		}

		public override bool RunningConnection
		{
			get
			{ 
				return false; 
			}
		}

		public override string ErrorMessage
		{
			get
			{
				return _stErrorMsg;
			}
		}

		public override RuntimeConnnectionErrorStates ErrorReasons
		{
			get
			{
				return _error;
			}
		}

		public override bool SendGetPaintDataFinished
		{
			get 
			{ 
				// True, so a loop waiting for the transfer to finish stops once an error state is
				// installed.
				return true; 
			}
		}

		public override InputCommandBuffer SendGetPaintData(EventDescription ed, out RuntimeConnectionStateBase followUp)
		{
			throw new InvalidOperationException("Calling SendGetPaintData on the RunntimeConnectionErrorState is not allowed");
		}

		public bool ShowError
		{
			get
			{
				return _bShowError;
			}
		}

		/// <summary>
		/// Maps an exception causing the error state to a corresponding RuntimeConnnectionErrorStates value and an error message.
		/// </summary>
		/// <param name="ex"></param>
		private void MapError(Exception ex)
		{
			Debug.Assert(ex != null);
			_stErrorMsg = ex.Message;
			// The message always comes from the exception; only the category and visibility depend
			// on its type, and unmatched types become UnknownError.
			if (ex is OnlineManagerException)
			{
				_error = RuntimeConnnectionErrorStates.OnlineError;
				return;
			}
			if (ex is ClientRegistrationFailedException)
			{
				_error = RuntimeConnnectionErrorStates.RegistrationFailed;
				return;
			}
			if (ex is GetPaintdataDoNotShowException)
			{
				_error = RuntimeConnnectionErrorStates.UnknownError;
				_bShowError = false;
				return;
			}
			_error = RuntimeConnnectionErrorStates.UnknownError;
		}

		public override bool PostEventSupported
		{
			get { return false; }
		}

		public override void PostEvent(EventDescription ed, out RuntimeConnectionStateBase followUp)
		{
			throw new NotSupportedException("The method PostEvent is not supported");
		}
	}


}
