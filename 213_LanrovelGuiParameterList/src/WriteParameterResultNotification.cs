using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System;
using System.Windows.Forms;
namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    /// implements the result notification for writing single parameters
    /// </summary>
    internal class WriteParameterResultNotification : IParameterResultNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WriteParameterResultNotification"/> class.
        /// </summary>
        /// <param name="controller">The IParameterListController to use for notification</param>
        /// <param name="cell">The cell belonging to the parameter</param>
        public WriteParameterResultNotification(IParameterListController controller, DataGridViewCell cell) {
            this.controller = controller;
            this.cell = cell;
        }
        private readonly IParameterListController controller;
        private readonly DataGridViewCell cell;

        private delegate void NotifyFinishedDelegate(IParameterResult result);

        #region IParameterResultNotification Members

        /// <summary>
        /// called when the write of an asynchronous write request is finished.
        /// </summary>
        /// <param name="result">the result of the write request</param>
        public void NotifyFinished(IParameterResult result)
        {
            // Exceptions, including failures inside the re-read, are swallowed so a failed
            // notification cannot break the write thread.
            try
            {
                if (SystemManager.Main.InvokeRequired)
                {
                    // Re-enters on the UI thread; the nested call does the grid update and the
                    // optional re-read.
                    SystemManager.Main.Invoke(new NotifyFinishedDelegate(NotifyFinished), new[] { result });
                    return;
                }
                // Write result is reported before any re-read, so the error state shows first and
                // the re-read then refreshes the value.
                controller.NotifyWriteResult(cell, result);
                // On a failed write the device value was not changed, so it is read again to
                // replace the edited value in the cell.
                if (result.HasError)
                {
                    // read value again after not successful write (value must not be changed)
                    SystemManager.GetService<IParameterManager>().StartRead(new ReadParameterResultNotification(controller, cell), result.Parameter);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
