using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PrintEngine
{
  /// <summary>
  /// Forwards engine progress to the preview dialog and keeps its UI responsive by pumping the
  /// message queue between steps.
  /// </summary>
  internal class PreviewProgressCallback : IProgressCallback
  {
    private OurPrintPreviewDialog _dialog;
    private bool _bFinished;
    private long _nLastPumpMessagesTick;
    private bool _bAbortable = true;

    public PreviewProgressCallback(OurPrintPreviewDialog dialog)
    {
      _dialog = dialog;
    }

    #region IProgressCallback implementation
    public bool Abortable
    {
      get
      { return _bAbortable; }
      set
      { _bAbortable = value; }
    }

    public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
    {
      _dialog.NextTask(stTask, nItemsTotal, stItemsUnit);
      PumpMessages(true);
    }

    public void TaskProgress(string stItem)
    {
      TaskProgress(stItem, 1);
    }

    public void TaskProgress(string stItem, int nItemsCompletedIncrement)
    {
      _dialog.TaskProgress(stItem, nItemsCompletedIncrement);
      PumpMessages(false);
    }

    public void Finish()
    {
      PumpMessages(true);
      _bFinished = true;
    }

    /// <summary>
    /// Reading this pumps messages first so a click on the dialog's cancel button is seen before
    /// the flag is read.
    /// </summary>
    public bool Aborting
    {
      get
      {
        PumpMessages(false);
        return _dialog.Canceled;
      }
    }
    #endregion

    public bool Finished
    {
      get
      { return _bFinished; }
    }

    /// <summary>
    /// A forced pump ignores the throttle; 2000000 ticks are 0.2 s at 100 ns per tick, so unforced
    /// pumps run at most 5 times a second.
    /// </summary>
    private void PumpMessages(bool bForce)
    {
      // DoEvents() processes the message queue.
      // With ALT-TABbing the Application runs the risk of destroying our dialog while we were processing the queue!
      // We reduce this risk by calling DoEvents() at most 5 times a second.
      if (bForce || DateTime.Now.Ticks - _nLastPumpMessagesTick > 2000000)
      {
        Application.DoEvents();
        _nLastPumpMessagesTick = DateTime.Now.Ticks;
      }
    }
  }
}
