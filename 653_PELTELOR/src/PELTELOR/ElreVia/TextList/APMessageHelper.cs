using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Shows the progress of a text-list import or export as the engine's lengthy operation, from
    /// APStartProgress to APStopProgress.
    /// </summary>
    internal class APMessageHelper
    {
        private IProgressCallback _progress;

        /// <param name="nProjectHandle">The project whose text lists are imported or exported.</param>
        internal APMessageHelper(int nProjectHandle)
        {
        }

        internal void APStartProgress()
        {
            _progress = APEnvironment.Engine.StartLengthyOperation();
        }

        internal void APStopProgress()
        {
            if (_progress != null)
            {
                _progress.Finish();
                _progress = null;
            }
        }

        /// <summary>
        /// Starts the next task, counting up to nMaximum.
        /// </summary>
        internal void NextTask(string stTask, int nMaximum)
        {
            _progress?.NextTask(stTask, nMaximum, string.Empty);
        }

        /// <summary>
        /// Moves the task on by nIncrement; -1 moves it on by one step.
        /// </summary>
        internal void TaskProgress(string stItem, int nIncrement)
        {
            if (_progress == null)
                return;
            if (nIncrement < 0)
                _progress.TaskProgress(stItem);
            else
                _progress.TaskProgress(stItem, nIncrement);
        }
    }
}
