// Written for the build: the system bus grids' notification of a write they start (no part holds it in this folder),
// as the speed profile grid's sibling (TechnologyApplication/Speed) is: the result reaches the grid on its UI thread.
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using SystemManager = Lanrovel.Engineering.SystemManager;

namespace Lanrovel.ParameterDialogs.Devicei900.Communication.Systembus
{
    internal class WriteParameterResultNotification : IParameterResultNotification
    {
        private readonly IGrid grid;
        private readonly DataGridViewCell cell;

        public WriteParameterResultNotification(IGrid grid, DataGridViewCell cell)
        {
            this.grid = grid;
            this.cell = cell;
        }

        public void NotifyFinished(IParameterResult result)
        {
            if (SystemManager.Main != null && SystemManager.Main.InvokeRequired)
            {
                SystemManager.Main.Invoke(new System.Action<IParameterResult>(this.NotifyFinished), new object[] { result });
                return;
            }

            this.grid.NotifyWriteResult(this.cell, result);
        }
    }
}
