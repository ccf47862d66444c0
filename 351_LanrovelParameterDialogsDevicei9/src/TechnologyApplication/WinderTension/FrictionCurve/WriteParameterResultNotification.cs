/*
 * Receives the result of a parameter write for one grid cell. It switches to the UI thread the
 * same way the read callback does and reports the outcome to the grid. On error, it starts a read
 * of the same parameter with a read callback for the same grid and cell.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve
{
    /// <summary>
    /// Antwortfunktion beim Schreiben eines Parameters.
    /// </summary>
    internal class WriteParameterResultNotification :
        IParameterResultNotification
    {
        private readonly IGrid Grid;
        private readonly DataGridViewCell cell;

        public WriteParameterResultNotification(IGrid grid, DataGridViewCell cell)
        {
            this.Grid = grid;
            this.cell = cell;
        }

        delegate void NotifyFinishedDelegate(IParameterResult result);
        public void NotifyFinished(IParameterResult result)
        {
            if (SystemManager.Main.InvokeRequired)
            {
                SystemManager.Main.Invoke(new NotifyFinishedDelegate(this.NotifyFinished), new[] { result });
                return;
            }

            // The write outcome reaches the grid before any read-back is started.
            this.Grid.NotifyWriteResult(cell, result);

            if (result.HasError)
            {
                // Parameter zurücklesen

                var parameterManager = SystemManager.GetService<IParameterManager>();

                // The parameter manager is looked up again on each error, and the parameter to
                // read comes from the write result.
                parameterManager.StartRead(new ReadParameterResultNotification(this.Grid, this.cell), result.Parameter);
            }
        }
    }
}
