using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualPaintCommands;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Basis class for controlling the physical communication with the visualization on the target.
	/// </summary>
	public abstract class RuntimeConnectionBase : IVisualEditorVisibilityChangeListener
	{
		#region construction, destruction

		public RuntimeConnectionBase(Guid gdAppl, OnlineRenderer rendCalling)
		{
			if (rendCalling == null)
			{
				throw new ArgumentNullException("rendCalling");
			}
			_appGuid = gdAppl;
			_onlineRenderer = rendCalling;
			_currentState = CreateInitialState();
		}
		#endregion

		#region properties, methods

		public IOnlineVarRef VarRefClientID
		{
			get { return _onlVarRefClientID; }
			set { _onlVarRefClientID = value; }
		}

		public int CurrentClientID
		{
			get { return _iCurrentClientID; }
			set { _iCurrentClientID = value; }
		}


		public PaintCommandStream Monitoring()
		{
			EventDescription evd = EventDescription.Monitoring;
			return GetPaintData(evd, false);
		}

		public PaintCommandStream HandleInput(EventDescription ed)
		{
			if (ed == null)
				throw new ArgumentNullException("ed");
			return GetPaintData(ed, false);
		}


		/// <summary>
		/// Requests updated paintcommands for the specified EventDescription.
		/// </summary>
		/// <param name="ed">The EventDescription specifying the request.</param>
		/// <returns>A set of paint commands used to update the content of the associated OnlineRenderer.</returns>
		public PaintCommandStream PostEvent(EventDescription ed)
		{
			if (ed == null)
				throw new ArgumentNullException("ed");
			return GetPaintData(ed, true);
		}


		/// <summary>
		/// Invalidates the visualization or its submodules. If you specify a valid optional invalidation rectangle (within 
		/// the visualization or its submodules) only its area will be invalidated. If you invalidate submodules they will
		/// not paint themselves to the rectangle they are responsible for, but to a rectangle calculated from the current 
		/// visualization. for that reason it is a good idea to invalidate the whole visualization instead of its submodules
		/// in general.
		/// </summary>
		/// <param name="stStartVisu">If you don't specify a name the visualization will be invalidated. By specifying a name
		/// you determine the guid of a visualization içnside the visualization or a contained submodule (depending of the 
		/// currently displayed visualization.</param>
		/// <param name="optRect">The optional invalidation rectangle.</param>
		/// <returns>The updated PaintCommands of the visualization.</returns>
		public PaintCommandStream InvalidateVisualisation(string stStartVisu, OptionalRectangle optRect)
		{
			EventDescription evd = EventDescription.Invalidating;
			if (optRect != null && optRect.Valid)
				evd.rOptInvalidRect = new VisuSimpleRect(optRect.Rectangle);
			else
				evd.rOptInvalidRect = new VisuSimpleRect(InvalidationSize);
			
			if (stStartVisu != null)
				evd.addData = new AdditionalEventData(InvalidationDataHelper.ForStartVisu(stStartVisu).ResultingData);

			return GetPaintData(evd, false);
		}

		private uint ExternClientId { get { return _currentState.ExternClientId; } }
		public bool Connected
		{
			get
			{
				return _currentState.Connected;
			}
		}

		public bool RunningConnection
		{
			get
			{
				return _currentState.RunningConnection;
			}
		}

		public RuntimeConnectionState ConnectionState
		{
			get
			{
				return _currentState.ConnectionState;
			}
		}

		/// <summary>
		/// Serializes paint requests: a call made while another is running, or while events are
		/// still queued, is appended to the queue so events reach the target in order.
		/// </summary>
		private PaintCommandStream GetPaintData(EventDescription ed, bool bTryToPostOnly)
		{
			// A reentrant call only queues its event and falls through to return an empty stream,
			// because the outer call holds the busy flag.
			if (_bDuringGetPaintData || !_eventQueue.Empty)
			{
				_eventQueue.PushBack(ed, true);
			}

			if (!_bDuringGetPaintData)
			{
				try
				{
					_bDuringGetPaintData = true;

					// The oldest queued event is taken in place of the argument, so the caller's
					// event may be sent by a later call.
					if (!_eventQueue.Empty)
					{
						bool bSkippable;
						_eventQueue.GetFront(out ed, out bSkippable);
					}

					if (RunningConnection)
					{
						PaintCommandStream pcs = new PaintCommandStream();
						// A post-only request skips reading paint data and returns an empty
						// stream, but only when the current state supports posting.
						if (bTryToPostOnly && _currentState.PostEventSupported)
						{
							_currentState.PostEvent(ed, out _currentState);
							return pcs;
						}

						// One logical request can take several service calls; the state keeps a
						// continuation until the target has sent all data, and only the last
						// buffer ends up in the stream.
						do
						{
							// The client id is set on each round, because the state can change
							// inside the loop and the id comes from the current state.
							ed.dwClientId = ExternClientId;
							// Error states created here assign themselves as the current state in
							// their constructor, so the out assignment and that assignment agree.
							InputCommandBuffer bfRecv = _currentState.SendGetPaintData(ed, out _currentState);
							if (bfRecv != null)
							{
								ICommandReaderUtility commReader = APEnvironment.CreateCommandReaderHelper();
								commReader.Initialize(bfRecv);
								pcs = new PaintCommandStream(commReader.ReadOnlineCommands());
							}
						} while (!_currentState.SendGetPaintDataFinished);
						return pcs;
					}
				}
				finally
				{
					// Cleared in finally so that an exception from the target does not leave every
					// later request stuck in the queue.
					_bDuringGetPaintData = false;
				}
			}
			// Returned when the call was only queued or the connection is not running.
			return new PaintCommandStream();
		}

		protected Size InvalidationSize { get { return _onlineRenderer.Size; } }
		protected string StartVisualizationName { get { return _onlineRenderer.StartVisu; } }

		/// <summary>
		/// Changes this connection into a certain error state.
		/// </summary>
		/// <param name="errorState">The new error state.</param>
		internal void RaiseErrorStateSet(RuntimeConnectionErrorState errorState)
		{
			// Adds the error message to the message list unless the state asks not to show it,
			// then notifies listeners.
			Debug.Assert(errorState != null);
			// only add an error message if no message was already added in the concrete case
			// when called inside RuntimeConnectionStates the error message has been set to empty!
			if (errorState.ShowError)
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, errorState.ErrorMessage));
			
			if (ErrorStateSet != null)
				ErrorStateSet(this, EventArgs.Empty);
		}

		public abstract void OnVisibilityChanged(bool bVisible, int iProjectHandleVisu, Guid gdVisu);

		/// <summary>
		/// Performs initialisation of the concrete leaf state
		/// </summary>
		/// <returns>The initial state.</returns>
		protected abstract RuntimeConnectionStateBase CreateInitialState();

		/// <summary>
		/// The current connection state.
		/// </summary>
		public RuntimeConnectionStateBase CurrentState
		{
			get
			{
				return _currentState;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("CurrentState");
				_currentState = value;
			}
		}

		public Guid ApplicationGuid
		{
			get
			{
				return _appGuid;
			}
		}

		/// <summary>
		/// Drives state transitions until a state's Connect returns false; the offline state always
		/// returns false after choosing a connecting or error state.
		/// </summary>
		public void Connect(int nProjectHandle, Guid gdStartVisuObject)
		{
			do
			{
			} while (_currentState.Connect(nProjectHandle, gdStartVisuObject, out _currentState));
		}

		public string ErrorMessage
		{
			get
			{
				// Connection states other than the error state return null here, so this is only
				// meaningful in the error state.
				Debug.Assert(_currentState.ErrorMessage != null);
				return _currentState.ErrorMessage;
			}
		}

		/// <summary>
		/// The state is asked to clean up first, for example to stop polling or remove the client,
		/// and the result is then replaced by a new initial state in every case.
		/// </summary>
		public void Disconnected()
		{
			_currentState.Disconnected(out _currentState);
			_currentState = CreateInitialState();
		}


		#endregion

		public event EventHandler ErrorStateSet;

		#region members

		private Guid _appGuid;

		private OnlineRenderer _onlineRenderer;
		EventQueue _eventQueue = new EventQueue();

		private bool _bDuringGetPaintData;
		protected RuntimeConnectionStateBase _currentState;
		// current client ID send from outside
		private int _iCurrentClientID = -1;
		//Variable for the OnlineApplication call of visu dlls - this will be the access point for all communication regularding visualization
		private IOnlineVarRef _onlVarRefClientID;
		#endregion
	}
}
