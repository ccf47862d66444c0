/*
 * From the constructor, passes the given category to SetCurrentCategory when the handler
 * implements IExtractProjectArchiveNotifyHandler2; other handlers are skipped without error.
 */
namespace PELTELOR.ElreVia.ProjectArchive
{
    internal class NotifyHandlerSetCurrentCategory : AbstractNotifyHandlerSetCurrentCategory
    {
        public NotifyHandlerSetCurrentCategory(IExtractProjectArchiveNotifyHandler notifyHandler, IProjectArchiveCategory pac)
            : base(notifyHandler)
        {
            var notifyHandler2 = _notifyHandler as IExtractProjectArchiveNotifyHandler2;
            if (notifyHandler2 != null)
            {
                notifyHandler2.SetCurrentCategory(pac);
            }
        }
    }
}
