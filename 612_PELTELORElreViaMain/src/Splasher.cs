using System;
using System.Threading;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Main
{
	/// <summary>
	/// Provides the splash functionality. It shows spash screen immediately artifically.
	/// Splash functionality is used in the form of static properties and methods.
	/// </summary>
	internal class Splasher
	{
		/// <summary>
		/// Instance for splash form.
		/// </summary>
		private static SplashForm _form;

		/// <summary>
		/// Thread instance where spalshform lives.
		/// </summary>
		private static Thread _thread;

		/// <summary>
		/// Set once the splash form is loaded on its thread.
		/// </summary>
		private static readonly ManualResetEvent _ready = new ManualResetEvent(false);

		/// <summary>
		/// Called when SplashForm is created.
		/// </summary>
		public static event EventHandler<EventArgs> FormCreated;

		/// <summary>
		/// Designates the splash functionality to show the splash window.
		/// </summary>
		public static void Show()
		{
			// _thread is used to check whether splash form has been shown or not. We don't allow to create more than one splash form.
			if (_thread != null)
			{
				return;
			}

			// A background thread does not keep the process alive, so a splash still open when the
			// main thread ends never blocks exit.
			_ready.Reset();
			_thread = new Thread(ThreadProc);
			_thread.IsBackground = true;
			// Windows Forms needs a single-threaded apartment for the form and its message loop on
			// this thread.
			_thread.SetApartmentState(ApartmentState.STA);
			_thread.Start();
		}

		/// <summary>
		/// Designates the splash functionality to close the splash window.
		/// </summary>
		public static void Close()
		{
			// Check splash form is shown; a splash still starting is waited for.
			if (_thread == null)
			{
				return;
			}
			_ready.WaitOne();

			// Splasher might be closed from another thread. Invoke has to be used for this.
			try
			{
				// Close must run on the splash thread that owns the window, so it is marshalled
				// there; a plain call from here would fail the cross-thread check.
				_form.Invoke(new MethodInvoker(_form.Close));
			} // An InvalidOperationException might be thrown: "Invoke or BeginInvoke cannot be called on a control until the window handle has been created.". We can't help. Simply ignore.
			catch {}

			// Clearing both fields lets a later Show start a fresh splash thread.
			_form = null;
			_thread = null;
		}

		/// <summary>
		/// Sets the information shown on the splash window.
		/// </summary>
		/// <param name="stProfile"></param>
		/// <param name="stCurrentJob"></param>
		/// <param name="nCompletedJobs"></param>
		/// <param name="nTotalJobs"></param>
		public static void SetStatusInfo(string stProfile, string stCurrentJob, int nCompletedJobs, int nTotalJobs)
		{
			// Calls made before the thread has created the form, or after Close, are silently
			// dropped.
			if (_form == null)
			{
				return;
			}

			_form.SetStatusInfo(stProfile, stCurrentJob, nCompletedJobs, nTotalJobs);
		}

		/// <summary>
		/// thread procadure.
		/// </summary>
		private static void ThreadProc()
		{
			// _form is assigned on the splash thread, so SetStatusInfo running just after Show may
			// still find it null and do nothing.
			_form = new SplashForm();
			_form.Load += delegate { _ready.Set(); };
			// Raised before Application.Run, so handlers see the form before its window handle
			// exists; Invoke on it at this point throws.
			OnFormCreated();
			Application.Run(_form);
		}

		/// <summary>
		/// Handles FormCreated event.
		/// </summary>
		protected static void OnFormCreated()
		{
			if (FormCreated != null)
			{
				FormCreated(typeof(Splasher), EventArgs.Empty);
			}
		}
	}
}
