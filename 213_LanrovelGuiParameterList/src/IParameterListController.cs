using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// interface for controller used for initializing and updating parameter lists
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]

    public interface IParameterListController
    {
        /// <summary>
        /// creates column in a data grid
        /// </summary>
        void CreateColumns(DataGridView dataGridView);
 
        /// <summary>
        /// recreates functional columns (address, par, ...)
        /// </summary>
        void UpdateColumns(DataGridView dataGridView);

        /// <summary>
        /// initializes a data grid row
        /// </summary>
        void InitializeRow(DataGridViewRow row, IParameter parameter);

        /// <summary>
        ///refreshes the parameter display of a row
        /// </summary>
        void RefreshRow(DataGridViewRow row);

        /// <summary>
        /// notifies the controller that a parameter read or write error is reported
        /// </summary>
        void NotifyParameterResult(DataGridViewRow row, IParameterResult parameterResult);

        /// <summary>
        /// notifies the controller that a write process is started for a parameter
        /// </summary>
        void NotifyStartWrite(DataGridViewCell cell, IParameterValue parameterValue);

        /// <summary>
        /// notifies the controller that a parameter write error is reported for a parameter
        /// </summary>
        void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult);

        /// <summary>
        /// gets the parameter value for the cell
        /// </summary>
        IParameterValue GetParameterValue(DataGridViewCell cell);

        /// <summary>
        /// gets parameter value for a row
        /// </summary>
        IParameterValue GetParameterValue(DataGridViewRow row);

        /// <summary>
        /// gets the result last read or write error reported for a parameter
        /// </summary>
        /// <returns>
        /// null if no error; otherwise the result of last read or write
        /// </returns>
        IParameterResult GetParameterResult(DataGridViewRow row);

        /// <summary>
        /// gets the column index that should be used for editing
        /// </summary>
        int EditColumnIndex { get; }

        /// <summary>
        /// determines whether edit is allowed for a cell
        /// </summary>
        bool IsEditAllowed(DataGridViewCell cell);

        /// <summary>
        /// gets the text used by a parameter list
        /// </summary>
        string GetInfoText(DataGridViewRow row);

        /// <summary>
        /// gets all search text for a parameter
        /// </summary>
        IEnumerable<string> GetSearchTexts(IParameter parameter);

        /// <summary>
        /// Is called after all rows are created. Used to perform some other actions afterwards.
        /// </summary>
        /// <param name="grid">DataGridView with the parameters</param>
        void AfterRowsCreated(DataGridView grid);

        /// <summary>
        /// the current row
        /// </summary>
        DataGridViewRow CurrentRow { get; set; }

        /// <summary>
        /// automatic increments or decremets the value of a parameter
        /// </summary>
        event EventHandler<ParameterValueChangingEventArgs> ParameterValueChanging;
    }
}
