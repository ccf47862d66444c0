/*
 * Passes the result of a parameter read to one profiles grid cell. Results with a Device data
 * source are handed to the grid's online handler, and all others pass only their value to the
 * offline handler. Calls arriving on another thread are first marshalled onto the thread of
 * SystemManager.Main.
 */
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed
{
    class ReadParameterResultNotification : IParameterResultNotification
    {
        readonly IProfilesGrid Grid;
        private readonly DataGridViewCell cell;

        private delegate void NotifyFinishedDelegate(IParameterResult result);

        public ReadParameterResultNotification(IProfilesGrid grid, DataGridViewCell cell)
        {
            Grid = grid;
            this.cell = cell;
        }

        public void NotifyFinished(IParameterResult result)
        {
            // Off that thread, the method re-invokes itself synchronously and returns. The second
            // call sees InvokeRequired false, so the grid is updated only on Main's thread.
            if (Lanrovel.Engineering.SystemManager.Main.InvokeRequired)
            {
                Lanrovel.Engineering.SystemManager.Main.Invoke(new NotifyFinishedDelegate(NotifyFinished),
                                                            new object[] {result});
                return;
            }

            if (result.DataSource == ParameterValueDataSource.Device)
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
