/*
 * A single callback hands the grid the parameter result of a write for one DataGridViewCell.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Common
{
    internal interface IGrid
    {
        void NotifyWriteResult(DataGridViewCell cell, IParameterResult result);
    }
}
