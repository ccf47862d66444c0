/*
 * Base class for periodic work on one simulated device. Start runs OnStart, then launches a
 * background thread named after the concrete type. That thread calls Execute and sleeps Interval
 * milliseconds in a loop until Stop clears the active flag. Subclasses override the three hooks,
 * and Initialize can take Interval from an XML attribute.
 */
using System.Globalization;
using System.Threading;
using System.Xml;

namespace Lanrovel.Adapters.Communication.Simulation
{
	public abstract class DeviceThread
	{
		private bool threadActive;

		private volatile Thread workerThread;

		protected DeviceThread(SimulatedDevice device)
		{
			Device = device;
			// Default period of 1000 ms between Execute calls.
			Interval = 1000;
		}

		protected DeviceThread(SimulatedDevice device, int interval)
		{
			Device = device;
			Interval = interval;
		}

		public SimulatedDevice Device { get; private set; }

		public int Interval { get; set; }

		public virtual void Initialize(XmlElement xmlElement)
		{
			if (xmlElement.HasAttribute("Interval")) {
				// Parsed with the invariant culture; a non-numeric value throws FormatException.
				Interval = int.Parse(xmlElement.GetAttribute("Interval"), CultureInfo.InvariantCulture);
			}
		}

		public void Start()
		{
			if (threadActive) {
				return;
			}

			OnStart();
			threadActive = true;
			Thread thread = new Thread(DoWork)
			{
				IsBackground = true,
				Name = GetType().Name
			};
			workerThread = thread;
			thread.Start();
		}

		public void Stop()
		{
			threadActive = false;
			// Stop does not wait for the worker, so an Execute already in progress can still be
			// running when OnStop is called.
			OnStop();
		}

		private void DoWork()
		{
			// The thread check ends an older loop once a later Start has replaced workerThread.
			// For example, after Stop then Start, the old thread wakes while threadActive is true
			// again, sees it is not the current worker and exits.
			while (threadActive && workerThread == Thread.CurrentThread) {
				Execute();
				Thread.Sleep(Interval);
			}
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void Execute()
		{
		}
	}
}
