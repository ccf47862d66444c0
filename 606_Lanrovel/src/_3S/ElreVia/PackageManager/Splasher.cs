/*
 * Shows a SplashForm on its own background STA thread with its own message loop, leaving the
 * caller free to work. Static fields hold the single form and thread. Close waits for the form to
 * load, then closes it and clears the state so Show can start again.
 */
using System.Windows.Forms;
using System.Threading;
using System;

namespace _3S.ElreVia.PackageManager
{
	internal class Splasher
	{
		private static SplashForm _form	= null;
		private static Thread _thread	= null;
		private static ManualResetEvent _ready = new ManualResetEvent(false);

		public static void Show()
		{
			if (_thread == null)
			{
				_ready.Reset();
				_thread = new Thread(new ThreadStart(ThreadProc));
				_thread.IsBackground = true;
				_thread.SetApartmentState(System.Threading.ApartmentState.STA);
				_thread.Start();
			}
		}

		public static void Close()
		{
			if (_thread != null)
			{
				// Blocks until the form's Load handler has run, so _form is set and has a handle
				// for Invoke.
				_ready.WaitOne();
				try
				{
					_form.Invoke((MethodInvoker)_form.Close);
				}
				catch (Exception) // PRQA S 2219
				{
					// do nothing
				}
				_form	= null;
				_thread	= null;
			}
		}

		public static void SetStatusInfo(int nCompletedJobs, int nTotalJobs)
		{
			// Counts sent before the form thread assigns _form are dropped.
			if (_form != null)
			{
				_form.SetStatusInfo(nCompletedJobs, nTotalJobs);
			}
		}

		private static void ThreadProc()
		{
			SplashForm form = new SplashForm();
			form.Load += delegate { _ready.Set(); };
			_form = form;
			Application.Run(form);
		}
	}
}
