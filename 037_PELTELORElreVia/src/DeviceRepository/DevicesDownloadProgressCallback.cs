/*
 * Passes a running download's progress into DeviceDownloadDialog and reports its cancel state back
 * as Aborting. Between updates it pumps Windows messages, with a throttle, so the form stays
 * responsive during the download.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class DevicesDownloadProgressCallback : IProgressCallback
	{
		private readonly DeviceDownloadDialog _dialog;
		private bool _bFinished;
		private long _nLastPumpMessagesTick;
		private bool _bAbortable = true;


		public DevicesDownloadProgressCallback(DeviceDownloadDialog dialog)
		{
			_dialog = dialog;
		}

		#region IProgressCallback Members

		public bool Abortable
		{
			get
			{
				return _bAbortable;
			}
			set
			{
				_bAbortable = value;
			}
		}

		public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
		{
			if (_dialog != null)
				_dialog.NextTask(stTask, nItemsTotal, stItemsUnit);
			PumpMessages(true);
		}

		public void TaskProgress(string stItem)
		{
			TaskProgress(stItem, 1);
		}

		public void TaskProgress(string stItem, int nItemsCompletedIncrement)
		{
			_dialog?.TaskProgress(stItem, nItemsCompletedIncrement);
			PumpMessages(false);
		}

		public void Finish()
		{
			PumpMessages(true);
			// Once Finished is true, the dialog makes a fresh callback for its next download
			// instead of reusing this one.
			_bFinished = true;
		}

		public bool Aborting
		{
			get
			{
				// Pumping first lets a pending click on the dialog's cancel button be handled
				// before Canceled is read.
				PumpMessages(false);
				return _dialog != null && _dialog.Canceled;
			}
		}

		public bool Finished
		{
			get { return _bFinished; }
		}

		#endregion

		private void PumpMessages(bool bForce)
		{
			// Only run Application.DoEvents() occasionally, when it hasn't been done in the preceding
			// 200 ms. to improve performance

			bool bNecessary = bForce || (DateTime.Now.Ticks - _nLastPumpMessagesTick > 2000000);
			// DateTime ticks are 100 ns, so 2,000,000 ticks make up the 200 ms interval.
			if (bNecessary)
			{
				Application.DoEvents();
				_nLastPumpMessagesTick = DateTime.Now.Ticks;
			}
		}
	}
}
