/*
 * Connection record that the connection manager keeps per project element. Initialize binds it to
 * a connectable element, and Connect and Disconnect set the connection and its state. A state
 * change is sent to ConnectionManagerComponent only between StartObservation and StopObservation.
 * Disconnect ends observation first, so its own change to Disconnected is not reported.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.ConnectionManager
{
	/// <summary>
	/// The connection data that the project manager keeps per connectable element: the connection,
	/// its state and the last identification result. While observed, a change of the state is
	/// reported through the connection manager's ConnectionStateChanged.
	/// </summary>
	internal class DeviceConnection : IDataElement, IDisposable
	{
		private ConnectionState connectionState = ConnectionState.Disconnected;
		private bool isObserved;

		public IConnectableElement Element { get; private set; }

		public IDevice Device
		{
			get { return Element as IDevice; }
		}

		public IConnection Connection { get; set; }

		public IIdentificationResult IdentificationResult { get; set; }

		public ConnectionState ConnectionState
		{
			get { return connectionState; }
			set
			{
				// Equal values return early, so setting the same state never notifies.
				if (connectionState == value)
				{
					return;
				}

				connectionState = value;
				if (isObserved)
				{
					(SystemManager.GetService<IConnectionManager> () as ConnectionManagerComponent)?.NotifyConnectionStateChanged (this);
				}
			}
		}

		public void Initialize (IProjectElement projectElement)
		{
			// Element becomes null when the project element is not connectable, and Device is then
			// null too.
			Element = projectElement as IConnectableElement;
		}

		public void Connect (IConnection connection)
		{
			Connection = connection;
			// A connection without a channel counts as connected, while a channel that is not
			// operational leaves the state Disconnected.
			ConnectionState = connection.Channel == null || connection.Channel.IsOperational
				? ConnectionState.Connected
				: ConnectionState.Disconnected;
		}

		public void Disconnect ()
		{
			StopObservation ();
			Connection = null;
			ConnectionState = ConnectionState.Disconnected;
		}

		public void StartObservation ()
		{
			isObserved = true;
		}

		public void StopObservation ()
		{
			isObserved = false;
		}

		public void Dispose ()
		{
			StopObservation ();
			IdentificationResult = null;
		}
	}
}
