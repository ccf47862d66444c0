/*
 * Reports the outcome of one parameter write to the grid cell it came from, switching to the main
 * form's UI thread first; if the write failed, it starts a read of the same parameter for that
 * grid and cell.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using SystemManager = Lanrovel.Engineering.SystemManager;
using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed
{
    internal class WriteParameterResultNotification : IParameterResultNotification
    {
        #region Constructors
        public WriteParameterResultNotification(IProfilesGrid grid, DataGridViewCell cell)
        {
            Grid = grid;
            this.cell = cell;
        }

        #endregion

        #region Methods

        public void NotifyFinished(IParameterResult result)
        {
            // Invoke re-enters this method on the main form's thread and blocks until it returns,
            // so only the else branch touches the grid.
            if (SystemManager.Main.InvokeRequired)
            {
                SystemManager.Main.Invoke(new NotifyFinishedDelegate(NotifyFinished), new object[] { result });
            }
            else
            {
                Grid.NotifyWriteResult(cell, result);
                if (result.HasError)
                {
                    // The failed parameter is re-read.
                    SystemManager.GetService<IParameterManager>().StartRead(new ReadParameterResultNotification(Grid, cell), result.Parameter);
                }
            }
        }

        #endregion

        #region Fields

        private readonly IProfilesGrid Grid;
        private readonly DataGridViewCell cell;

        #endregion

        #region Nested class

        /// <summary>
        /// Gives Invoke a typed delegate for NotifyFinished.
        /// </summary>
        private delegate void NotifyFinishedDelegate(IParameterResult result);

        #endregion
    }

}
