/*
 * Watches the machine's Internet connection state by polling it every 30 seconds on a Windows
 * Forms timer and raising an event only when the polled state differs from the last one.
 * GetInternetConnectionState is the single query point; it turns the connected flag, the
 * connection name and a bit mask returned through NativeMethods into an InternetConnectionState
 * snapshot. Turning Enabled on takes a baseline snapshot before the timer starts, so each tick
 * compares the new snapshot with the one stored in currentState. The snapshot's value equality
 * decides whether a change is reported.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace Lanrovel.PackageManagerSysTray
{
	internal class InternetConnectionWatcher : IDisposable
	{
		/// <summary>
		/// Last reported snapshot; it is set when Enabled becomes true and replaced on each
		/// detected change.
		/// </summary>
		InternetConnectionState currentState;

		readonly Timer timer = new Timer();

		// Constructors
		public InternetConnectionWatcher()
		{
			// Set the update intervall to 30 seconds.
			timer.Interval = 30000;
			timer.Tick += timer_Tick;
		}

		/// <summary>
		/// Chains to the default constructor first, so the interval and tick handler are in place
		/// before Enabled may start the timer.
		/// </summary>
		public InternetConnectionWatcher(bool enabled)
			: this()
		{
			Enabled = enabled;
		}

		public bool Enabled
		{
			get { return timer.Enabled; }
			set
			{
				// The baseline is taken before the timer starts, so the first tick compares
				// against the state at enable time instead of firing a change at once.
				if (value)
					currentState = GetInternetConnectionState();
				timer.Enabled = value;
			}
		}

		public static InternetConnectionState GetInternetConnectionState()
		{
			InternetConnectionState info = new InternetConnectionState();

			// The 1024-character buffer matches the length passed to the native call, which writes
			// the connection name into it.
			StringBuilder name = new StringBuilder(1024);
			int flags;

			info.Online = NativeMethods.InternetGetConnectedStateEx(out flags, name, 1024, 0) != 0;
			info.Name = name.ToString();

			// Each property tests one bit of the returned flags; a bit that is set gives true.
			info.Configured = (flags & 64) > 0;
			info.Lan = (flags & 2) > 0;
			info.ModemConnection = (flags & 1) > 0;
			info.Offline = (flags & 32) > 0;
			info.ProxyConnection = (flags & 4) > 0;
			info.RasInstalled = (flags & 16) > 0;

			return info;
		}

		public event EventHandler<StateChangedEventArgs> InternetConnectionStateChanged;

		void timer_Tick(object sender, EventArgs e)
		{
			// Locking on the timer keeps a poll-compare-update pass from overlapping another on
			// the same watcher.
			lock (timer)
			{
				InternetConnectionState info = GetInternetConnectionState();
				// Uses the value equality below, so a fresh object with identical fields counts as
				// no change.
				if (!currentState.Equals(info))
				{
					currentState = info;
					if (InternetConnectionStateChanged != null)
						InternetConnectionStateChanged(this, new StateChangedEventArgs(currentState));
				}
			}
		}

		public class InternetConnectionState
		{
			public string Name { get; internal set; }

			public bool Online { get; internal set; }

			public bool Configured { get; internal set; }

			public bool ModemConnection { get; internal set; }

			public bool Lan { get; internal set; }

			public bool ProxyConnection { get; internal set; }

			public bool RasInstalled { get; internal set; }

			public bool Offline { get; internal set; }

			/// <summary>
			/// Two snapshots are equal when all eight properties match; Name is compared with
			/// object.Equals, so two null names also count as equal.
			/// </summary>
			public bool Equals(InternetConnectionState other)
			{
				if (other == null)
					return false;
				if (ReferenceEquals(this, other))
					return true;
				return Equals(other.Name, Name) && other.Online.Equals(Online) && other.Configured.Equals(Configured) && other.ModemConnection.Equals(ModemConnection) && other.Lan.Equals(Lan) && other.ProxyConnection.Equals(ProxyConnection) && other.RasInstalled.Equals(RasInstalled) && other.Offline.Equals(Offline);
			}

			public override bool Equals(object obj)
			{
				if (obj == null)
					return false;
				if (ReferenceEquals(this, obj))
					return true;
				// Requires the exact type, so an instance of a derived type is never equal to a
				// base instance.
				if (obj.GetType() != typeof(InternetConnectionState))
					return false;
				return Equals((InternetConnectionState)obj);
			}

			public override int GetHashCode()
			{
				// Folds each field in by multiplying by 397 and XOR-ing, wrapping on overflow; for
				// a null Name and Online true, result becomes 0*397^1 = 1, then with Configured
				// false 1*397^0 = 397.
				unchecked
				{
					var result = Name != null ? Name.GetHashCode() : 0;
					result = (result * 397) ^ Online.GetHashCode();
					result = (result * 397) ^ Configured.GetHashCode();
					result = (result * 397) ^ ModemConnection.GetHashCode();
					result = (result * 397) ^ Lan.GetHashCode();
					result = (result * 397) ^ ProxyConnection.GetHashCode();
					result = (result * 397) ^ RasInstalled.GetHashCode();
					result = (result * 397) ^ Offline.GetHashCode();
					return result;
				}
			}
		}

		public void Dispose()
		{
			if (timer != null)
			{
				// Stops ticking before the timer is disposed, so no further poll is started.
				timer.Enabled = false;
				timer.Dispose();
			}
		}
	}

	/// <summary>
	/// Carries the new snapshot to InternetConnectionStateChanged handlers.
	/// </summary>
	internal class StateChangedEventArgs : EventArgs
	{
		public InternetConnectionWatcher.InternetConnectionState State { get; private set; }

		public StateChangedEventArgs(InternetConnectionWatcher.InternetConnectionState state)
		{
			State = state;
		}
	}
}
