using System;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>
    /// Scope in which the notify handler knows what is being extracted: the derived class sets the
    /// current category when it is created, and disposing it ends that category.
    /// </summary>
    internal abstract class AbstractNotifyHandlerSetCurrentCategory : IDisposable
    {
        protected readonly IExtractProjectArchiveNotifyHandler _notifyHandler;

        protected AbstractNotifyHandlerSetCurrentCategory(IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            _notifyHandler = notifyHandler;
        }

        public void Dispose()
        {
            var notifyHandler2 = _notifyHandler as IExtractProjectArchiveNotifyHandler2;
            if (notifyHandler2 != null)
            {
                notifyHandler2.SetCurrentCategory(null);
            }
        }
    }
}
