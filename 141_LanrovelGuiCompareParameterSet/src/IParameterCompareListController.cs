using System.Collections.Generic;
using System.Windows.Forms;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameters.Gui.Wpf.Controls.ParameterDetails;

namespace Lanrovel.Gui.CompareParameterSet
{
    /// <summary>
    /// Controller of the parameter comparison grid, handed out by a device add-in's function strategy
    /// factory: builds the columns, one row per compared parameter, and the info text of a cell.
    /// </summary>
    public interface IParameterCompareListController : IFunctionStrategy
    {
        void CreateColumns(DataGridView dataGridView);

        void UpdateColumns(DataGridView dataGridView);

        void InitializeRow(DataGridViewRow row, Row parameterRow);

        int TakeoverColumnIndex();

        void SetColumnsWidth(DataGridView dataGridView);

        IParameterValue GetParameterValue(DataGridViewCell cell);

        ParameterProperty GetInfoText(CompareController compareController, CompareParameterSet compareParameterSet);

        ParameterProperty GetInfoText(CompareController compareController, CompareParameterSet compareParameterSet, bool reference);

        RichTextBox InfoDisplayControl { get; set; }

        string GetSearchText(IParameter parameter);

        IList<DataGridViewRow> CreateRows(IList<CompareParameterSet> parameters);

        IParameterValue FindPartner(IParameterValue actualParameterValue, IList<IParameterValue> referenceDeviceParameterValues);
    }
}
