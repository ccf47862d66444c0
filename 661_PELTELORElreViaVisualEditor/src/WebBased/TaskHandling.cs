/*
 * Helpers for starting a task without waiting, and for waiting on a task from the UI thread while
 * pumping Windows Forms messages every 10 ms; the wait returns once the task has completed,
 * faulted or been canceled, without rethrowing.
 */
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    internal static class TaskHandling
    {
        internal static void CallAsyncTask(Task task)
        {
            Task.Run(() => task);
        }

        internal static void WaitAsyncTask(Task task)
        {
            while(!task.IsCompleted)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
