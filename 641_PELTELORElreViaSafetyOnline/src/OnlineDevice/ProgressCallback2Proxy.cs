/*
 * Adapts an IProgressCallback to IProgressCallback2. Absolute progress goes straight through when
 * the wrapped callback already implements IProgressCallback2; otherwise it becomes a percentage of
 * the total stored by the last NextTask call. All other members pass directly to the wrapped
 * callback.
 */
using PELTELOR.ElreVia.Core;



namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
	/// <summary>
	/// convenience-Class as Adapter between IProgressCallback and IProgressCallback2
	/// Creates an IProgressCallback2-Interface which offers the IProgressCallback-IP-Callback 
	/// (extension method for IProgressCallback2.TaskProgressAbsolute returns quotie of nItemsCompleted and nItemsTotal
	/// </summary>
	class ProgressCallback2Proxy : IProgressCallback2
	{
		private IProgressCallback _native = null;
		/// <summary>
		/// Stays 0 until NextTask runs, so absolute progress reported before then is dropped.
		/// </summary>
		private int _nItemsTotal = 0;
		public ProgressCallback2Proxy(IProgressCallback native)
		{
			_native = native;
		}
		#region IProgressCallback2 Members

		public void TaskProgressAbsolute(string stItem, int nItemsCompleted)
		{
            IProgressCallback2 thisasIProgressCallback2 = _native as IProgressCallback2;
            if(thisasIProgressCallback2 != null)
			{
                thisasIProgressCallback2.TaskProgressAbsolute(stItem, nItemsCompleted);
			}
			else
			{
				// Guards the division below against a zero or negative total.
				if (_nItemsTotal > 0)
				{
					// 100L makes the product a long, so large counts cannot overflow int; 3 of 12
					// items gives 300 / 12 = 25.
					_native.TaskProgress(stItem, (int)(100L * nItemsCompleted / _nItemsTotal));
				}
			}
		}

		public bool Abortable
		{
			get
			{
				return _native.Abortable;
			}
			set
			{
				_native.Abortable = value;
			}
		}

		public bool Aborting
		{
			get
			{
				return _native.Aborting;
			}
		}

		// The host's IProgressCallback2 names the task without a unit.
		public void NextTask(string stTask, int nItemsTotal) { NextTask(stTask, nItemsTotal, null); }

		public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
		{
			_nItemsTotal = nItemsTotal;
			_native.NextTask(stTask, nItemsTotal, stItemsUnit);
		}

		public void TaskProgress(string stItem)
		{
			_native.TaskProgress(stItem);
		}

		public void TaskProgress(string stItem, int nItemsCompletedIncrement)
		{
			_native.TaskProgress(stItem, nItemsCompletedIncrement);
		}

		public void Finish()
		{
			_native.Finish();
		}


		#endregion
	}
}
