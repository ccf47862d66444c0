using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload
{
	/// <summary>
	/// The LibraryDownloadProgressCallback class implements the interface for outputting the current
    /// state of an activity involving a large number of elements.
	/// </summary>
	internal class LibraryDownloadProgressCallback : IProgressCallback
	{
		#region private fields

		private LibraryDownloadController _downloadController;
		private bool _bAbortable = true;
		private bool _bFinished = false;
		private long _nLastPumpMessagesTick = 0;

		#endregion
		#region ctor/dtor

		public LibraryDownloadProgressCallback(LibraryDownloadController downloadController)
		{
			_downloadController = downloadController;
		}

		#endregion
        #region IProgressCallback implementation
        /// <summary>
        /// Gets or sets a value indicating whether the operation can be aborted
        /// </summary>
        public bool Abortable
        {
            get { return _bAbortable; }
            set { _bAbortable = value; }
        }
        /// <summary>
        /// Display the start of an activity.
        /// </summary>
        /// <param name="stTask">Brief description of the activity</param>
        /// <param name="nItemsTotal">Number of elements being processed</param>
        /// <param name="stItemsUnit">The 'unit' being handled, e.g. "Files", or "Object"</param>
        public void NextTask( string stTask, int nItemsTotal, string stItemsUnit )
		{
			_downloadController.NextTask(stTask, nItemsTotal, stItemsUnit);
			// A forced pump, so the new task text appears at once instead of waiting out the
			// throttle.
			PumpMessages(true);
		}

		/// <summary>
		/// Update the display of the current progress of the activity.
		/// </summary>
		/// <param name="stItem">A string description of the current item being handled</param>
		public void TaskProgress(string stItem)
		{
			// Counts as exactly one completed item.
			TaskProgress( stItem, 1 );
		}

        /// <summary>
        /// Update the display of the current progress of the activity.
        /// </summary>
        /// <param name="stItem">A string description of the current item being handled</param>
        /// <param name="nItemsCompletedIncrement">Amount of items completed </param>
        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
		{
            _downloadController.TaskProgress( stItem, nItemsCompletedIncrement );
			// This pump is throttled, because progress calls can be very frequent.
			PumpMessages(false);
		}
		/// <summary>
		/// Cleanup after an activity has been completed or cancelled
		/// </summary>
		public void Finish()
		{
			// Pump once more before reporting Finished, so the last progress update gets painted.
			PumpMessages(true);
			_bFinished = true;
		}

		/// <summary>
		/// Determine whether an acitivity has been aborted by the user.
		/// Activities must determine whether the activity was aborted
		/// in a timely fashion, in order to give the appearance that the program is
		/// responsive.
		/// </summary>
		public bool Aborting
		{
			// The Cancel click is only handled when messages are pumped. Pumping here lets a
			// pending cancel set Canceled before it is read.
			get {PumpMessages(false);
				return _downloadController.Canceled; }
		}

        public bool Finished
		{
			get {return _bFinished;}
		}
		#endregion
        #region private methods

		private void PumpMessages(bool bForce)
		{
			// One tick is 100 ns, so 2,000,000 ticks is 200 ms. Unforced pumps therefore happen at
			// most about five times a second.
			if (bForce || ((DateTime.Now.Ticks - _nLastPumpMessagesTick) > 2000000))
			{
				Application.DoEvents();
				_nLastPumpMessagesTick = DateTime.Now.Ticks;
			}
		}
        #endregion
    }
}
