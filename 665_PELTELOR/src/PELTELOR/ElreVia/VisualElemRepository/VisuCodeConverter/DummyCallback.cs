using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    /// <summary>
    /// A progress callback that shows nothing: the code generator makes the language model load every precompile
    /// context without a progress display.
    /// </summary>
    internal sealed class DummyCallback : IProgressCallback
    {
        public bool Abortable { get; set; }

        public bool Aborting => false;

        public void NextTask(string stTask, int nMaximum, string stUnit)
        {
        }

        public void TaskProgress(string stItem)
        {
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
        }

        public void Finish()
        {
        }
    }
}
