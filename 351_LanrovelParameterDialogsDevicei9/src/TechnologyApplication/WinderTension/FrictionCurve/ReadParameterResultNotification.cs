/*
 * Receives the result of a parameter read and passes it to the grid for the cell the read was
 * started for. Online results go to NotifyOnlineResult with the full result, and other sources go
 * to NotifyOfflineValue with only the value.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve
{
    internal class ReadParameterResultNotification :
       IParameterResultNotification
    {
        private readonly IGrid Grid;
        private readonly DataGridViewCell cell;

        public ReadParameterResultNotification(IGrid grid, DataGridViewCell cell)
        {
            this.Grid = grid;
            this.cell = cell;
        }

        delegate void NotifyFinishedDelegate(IParameterResult result);
        public void NotifyFinished(IParameterResult result)
        {
            // Off the UI thread, the method re-runs itself through Invoke, which waits for the UI
            // thread; the return stops the calling thread from handling it twice.
            if (SystemManager.Main.InvokeRequired)
            {
                SystemManager.Main.Invoke(new NotifyFinishedDelegate(this.NotifyFinished), new[] { result });
                return;
            }

            if (result.DataSource == ParameterValueDataSource.Online)
            {
                Grid.NotifyOnlineResult(cell, result);
            }
            else
            {
                Grid.NotifyOfflineValue(cell, result.ParameterValue);
            }
        }
    }
}
