/*
 * Keeps one online variable per column for a single row of a monitored two-dimensional array.
 * CreateInstance builds each column's variable name from its template by replacing the INDEX token
 * with the row number, registers it with the online manager and stores it under its absolute
 * column index. Resume, Suspend and Release pass the call on to every registered variable, and
 * GetOnlineVariable looks one up by column.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.VisuFbAnalyzeTwoDimensionalArray
{
    internal sealed class MonitoringRow
    {
        #region --- fields ---

        private int _iRowIndex = -1;
        /// <summary>
        /// Keys are absolute column indices, i.e. iFirstColumnIndex plus the position in the column
        /// template array.
        /// </summary>
        private Dictionary<int, IVisuOnlineVariable> _htOnlineVariables = null;
        #endregion


        /// <summary>
        /// A null template array yields a row with no variables. Example: first column 2 with three
        /// templates registers keys 2, 3 and 4.
        /// </summary>
        internal static MonitoringRow CreateInstance(int iRowIndex, int iFirstColumnIndex, string[] stColumVariables,
            IVisuOnlineManager onlineManager, IVisualElementIEC owningElement, IGlobalContext globalContext)
        {
            MonitoringRow row = new MonitoringRow();
            row._iRowIndex = iRowIndex;
            row._htOnlineVariables = new Dictionary<int, IVisuOnlineVariable>();
            if (stColumVariables != null)
            {
                string stRowIndex = Convert.ToString(iRowIndex);
                for (int iColumn = 0; iColumn < stColumVariables.Length; iColumn++)
                {
                    int iColumnIndex = iFirstColumnIndex + iColumn;
                    // Replace INDEX with the current row value.
                    string stVariableName = APEnvironment.TokenBasedReplacer.ReplaceTokenInString(stColumVariables[iColumn], "INDEX", stRowIndex);
                    IVisuOnlineVariable onlineVariable = onlineManager.RegisterVariable(owningElement, stVariableName, globalContext);

                    row._htOnlineVariables.Add(iColumnIndex, onlineVariable);

                }
            }
            return row;
        }

		#region --- Extend service VisuEnvironment  -----------------------------------------------------------------------

		/// <summary>
		/// Every variable is asked to resume even after one fails; the result is false if any of
		/// them failed.
		/// </summary>
		internal bool Resume(IGlobalContext globalContext)
		{
			bool bResult = true;
			foreach (IVisuOnlineVariable onlineVariable in _htOnlineVariables.Values)
			{
				if (!onlineVariable.Resume(globalContext))
					bResult = false;
			}
			return bResult;
		}

		internal void Release(IGlobalContext globalContext)
		{
			foreach (IVisuOnlineVariable onlineVariable in _htOnlineVariables.Values)
			{
				onlineVariable.Release(globalContext);
			}
		}

		internal void Suspend(IGlobalContext globalContext)
		{
			foreach (IVisuOnlineVariable onlineVariable in _htOnlineVariables.Values)
			{
				onlineVariable.Suspend(globalContext);
			}
		}

		internal IVisuOnlineVariable GetOnlineVariable(int iColumnIndex)
		{
			IVisuOnlineVariable resultVariable = null;
			// Returns null when no variable is registered for the column.
			_htOnlineVariables.TryGetValue(iColumnIndex, out resultVariable);
			return resultVariable;
		}

		#endregion

	}
}
