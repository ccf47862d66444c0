/*
 * Progress notifications that do nothing for a null callback and throw CancelledByUserException
 * when an abortable operation reports that the user is aborting.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ObjectManager
{
    public static class ProgressCallbackExtensions
    {
        public static void NotifyNextTask(this IProgressCallback callback, string stTask, int nItemsTotal, string stItemsUnit, bool abortable = true)
        {
            if (callback == null) return;

            // Abortable is set before NextTask so the abort check after it uses this task's
            // setting.
            callback.Abortable = abortable;
            callback.NextTask(stTask, nItemsTotal, stItemsUnit);
            if (callback.Abortable && callback.Aborting)
                throw new CancelledByUserException();
        }

        public static void NotifyTaskProgress(this IProgressCallback callback, string stItem)
        {
            if (callback == null) return;

            // The abort check uses whatever Abortable was last set by NotifyNextTask.
            callback.TaskProgress(stItem);
            if (callback.Abortable && callback.Aborting)
                throw new CancelledByUserException();
        }
    }
}
