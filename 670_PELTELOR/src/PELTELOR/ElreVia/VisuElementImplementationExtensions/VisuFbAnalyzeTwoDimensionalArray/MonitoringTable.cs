using System.Collections.Generic;

using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.VisuFbAnalyzeTwoDimensionalArray
{
    /// <summary>
    /// Holds the monitored rows of a two-dimensional array, keyed by the row index.
    /// </summary>
    internal sealed class MonitoringTable
    {
        #region --- fields ---

        /// <summary>
        /// Keeps one MonitoringRow per visible array row; changing the range registers only new
        /// rows and releases only rows that left it.
        /// </summary>
        IArrayVariableDescription _arrayVariableDescription;
        private IVisuOnlineManager _onlineManager = null;
        private IVisualElementIEC _owningElement = null;

        // The current range of displayed rows.
        private int _iMonitoringYIndexFrom = int.MaxValue;
        /// <summary>
        /// From above To marks an empty range, so the first SetCurrentRange creates every row and
        /// deletes none.
        /// </summary>
        private int _iMonitoringYIndexTo = int.MinValue;

        private bool _bMonitoringActive = false;

        // Dictionary, where the MonitoringRow instances are stored. The key is the row index.
        private Dictionary<int, MonitoringRow> _htMonitoringRows = new Dictionary<int, MonitoringRow>();
        #endregion

        #region --- Initialization ---
        internal MonitoringTable(IArrayVariableDescription arrayVariableDescription, IVisuOnlineManager onlineManager, IVisualElementIEC owningElement)
        {
            _arrayVariableDescription = arrayVariableDescription;
            _onlineManager = onlineManager;
            _owningElement = owningElement;
        }
        #endregion

        internal int MonitoringYIndexFrom
        {
            get { return _iMonitoringYIndexFrom; }
            set { _iMonitoringYIndexFrom = value; }
        }

        internal int MonitoringYIndexTo
        {
            get { return _iMonitoringYIndexTo; }
            set { _iMonitoringYIndexTo = value; }
        }

        /// <summary>
        /// Inclusive bounds. Example: a range of 0..9 changed to 5..14 releases rows 0..4, creates
        /// rows 10..14 and keeps rows 5..9. A range with From above To removes every row.
        /// </summary>
        internal void SetCurrentRange(
            int iMonitoringYIndexFrom,
            int iMonitoringYIndexTo,
            IGlobalContext globalContext)
        {

            // Calculate the differences between the old and the new range.
            // Create either new nodes (if an area was added to the range),
            // or remove some already existing nodes (if some arrya index was removed from the range)
            Dictionary<int, object> rowsToBeCreated = new Dictionary<int, object>();
            Dictionary<int, object> rowsToBeDeleted = new Dictionary<int, object>();

            // Collect the rows that were displayed until now
            Dictionary<int, object> rowsToBeKept = new Dictionary<int, object>();
            // Very large ranges allocate one dictionary entry per index, and a bound of
            // int.MaxValue would make the loop overflow.
            if (_iMonitoringYIndexFrom <= _iMonitoringYIndexTo)
            {
                for (int iRowIndex = _iMonitoringYIndexFrom; iRowIndex <= _iMonitoringYIndexTo; iRowIndex++)
                {
                    rowsToBeKept.Add(iRowIndex, null);
                }
            }
            if (iMonitoringYIndexFrom <= iMonitoringYIndexTo)
            {
                for (int iRowIndex = iMonitoringYIndexFrom; iRowIndex <= iMonitoringYIndexTo; iRowIndex++)
                {
                    if (!rowsToBeKept.ContainsKey(iRowIndex))
                    {
                        rowsToBeCreated.Add(iRowIndex, null);
                    }
                }
            }

            // Determine rows that should be displayed
            Dictionary<int, object> rowsToBeDisplayed = new Dictionary<int, object>();
            if (iMonitoringYIndexFrom <= iMonitoringYIndexTo)
            {
                for (int iRowIndex = iMonitoringYIndexFrom; iRowIndex <= iMonitoringYIndexTo; iRowIndex++)
                {
                    rowsToBeDisplayed.Add(iRowIndex, null);
                }
            }
            // Add existing rows that need to be no longer displayed
            if (_iMonitoringYIndexFrom <= _iMonitoringYIndexTo)
            {
                for (int iRowIndex = _iMonitoringYIndexFrom; iRowIndex <= _iMonitoringYIndexTo; iRowIndex++)
                {
                    if (!rowsToBeDisplayed.ContainsKey(iRowIndex))
                    {
                        rowsToBeDeleted.Add(iRowIndex, null);
                    }
                }
            }

            // Delete Nodes that are not needed any longer.
            foreach (int iDeletedRowIndex in rowsToBeDeleted.Keys)
            {
                MonitoringRow monitoringRow = null;
                if (_htMonitoringRows.TryGetValue(iDeletedRowIndex, out monitoringRow))
                {
                    // Release happens before removal; a row that is removed without release keeps
                    // its variables registered.
                    monitoringRow.Release(globalContext);
                    _htMonitoringRows.Remove(iDeletedRowIndex);
                }
            }
            // Add newly needed nodes
            foreach (int iNewRowIndex in rowsToBeCreated.Keys)
            {
                MonitoringRow monitoringRow = MonitoringRow.CreateInstance(iNewRowIndex, _arrayVariableDescription.FirstColumnIndex, _arrayVariableDescription.ColumnNames, _onlineManager, _owningElement, globalContext);

                // Online Pattern: the diagramm will only be active, if the visuElement is.
                // If the Visu-Element is passive, the list holds the _bMonitoringActive=false
                if (_bMonitoringActive)
                {
                    monitoringRow.Resume(globalContext);
                }
                _htMonitoringRows.Add(iNewRowIndex, monitoringRow);
            }

        }


		#region --- Extend service VisuEnvironment  -----------------------------------------------------------------------

		internal bool Resume(IGlobalContext globalContext)
		{
			bool bResult = true;

			// Calling Resume again while active does nothing and returns true, even if an earlier
			// resume partly failed.
			if (!_bMonitoringActive)
			{
				foreach (MonitoringRow monitoringRow in _htMonitoringRows.Values)
				{
					if (!monitoringRow.Resume(globalContext))
						bResult = false;
				}

				// Set the activation flag for the trace only
				// if the connection has been aktiviert for all variables.
				// If some variable could not be activated, no trace-reading will occur.
				_bMonitoringActive = bResult;
			}
			return bResult;
		}

		/// <summary>
		/// Rows stay in the dictionary after release; a later SetCurrentRange only creates rows
		/// that are outside the old range.
		/// </summary>
		internal void Release(IGlobalContext globalContext)
		{
            foreach (MonitoringRow monitoringRow in _htMonitoringRows.Values)
            {
                monitoringRow.Release(globalContext);
            }

			_bMonitoringActive = false;
		}

		internal void Suspend(IGlobalContext globalContext)
		{
			if (_bMonitoringActive)
			{
				foreach (MonitoringRow monitoringRow in _htMonitoringRows.Values)
				{
					monitoringRow.Suspend(globalContext);
				}
			}
			_bMonitoringActive = false;
		}

		/// <summary>
		/// Returns null when the row is not in the monitored range or the column is unknown.
		/// </summary>
		internal IVisuOnlineVariable GetOnlineVariable(int iRowIndex, int iColumnIndex)
		{
			IVisuOnlineVariable resultVariable = null;
			MonitoringRow monitoringRow = null;
			_htMonitoringRows.TryGetValue(iRowIndex, out monitoringRow);
			if (monitoringRow != null)
				resultVariable = monitoringRow.GetOnlineVariable(iColumnIndex);

			return resultVariable;
		}

		#endregion
	}

}
