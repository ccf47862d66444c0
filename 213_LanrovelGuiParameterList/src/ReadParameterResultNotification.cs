using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    ///     implements the result notification for reading single parameters
    /// </summary>
    internal class ReadParameterResultNotification : IParameterResultNotification
    {
        /// <summary>
        /// Keeps the cell, not the row, so the row is taken when the result arrives and follows any
        /// re-sorting.
        /// </summary>
        private readonly IParameterListController controller;
        private readonly DataGridViewCell cell;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ReadParameterResultNotification" /> class.
        /// </summary>
        /// <param name="controller">The controller to use for notification.</param>
        /// <param name="cell">The cell belonging to the parameter</param>
        public ReadParameterResultNotification(IParameterListController controller, DataGridViewCell cell)
        {
            this.controller = controller;
            this.cell = cell;
        }

        private delegate void NotifyFinishedDelegate(IParameterResult result);

        /// <summary>
        ///     called when the reading of an asynchronous read request is finished.
        /// </summary>
        /// <param name="result">The result of the read request</param>
        public void NotifyFinished(IParameterResult result)
        {
            // Read results can come from a worker thread; grid access is marshalled to the main UI
            // thread.
            if (SystemManager.Main.InvokeRequired)
            {
                // Invoke blocks the calling thread until the re-entered call has updated the grid
                // on the UI thread.
                SystemManager.Main.Invoke(new NotifyFinishedDelegate(NotifyFinished), new[] {result});
                return;
            }
            controller.NotifyParameterResult(cell.OwningRow, result);
        }
    }
}
