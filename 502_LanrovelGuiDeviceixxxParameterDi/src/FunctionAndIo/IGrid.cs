/*
 * Lets a grid be told the result of a parameter write for one of its cells.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.FunctionAndIo
{
    using System.Windows.Forms;
    using Lanrovel.Engineering.Parameter.Contracts.Model;

    internal interface IGrid
    {
        void NotifyWriteResult(DataGridViewCell cell, IParameterResult result);
    }
}
