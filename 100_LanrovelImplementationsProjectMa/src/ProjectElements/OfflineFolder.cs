/*
 * Offline folder node that can find a direct child offline folder by its display name.
 */
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.ProjectManager.ProjectElements
{
    internal class OfflineFolder : ProjectElement, IOfflineFolder
    {
        public OfflineFolder GetSubFolder(string subFolderName)
        {
            foreach (var projectElement in Children)
            {
                var element = projectElement as OfflineFolder;
                if (element == null)
                    continue;

                // Ordinal, case-sensitive match. The first matching child wins, non-folder
                // children are skipped, and null means none matched.
                if (element.DisplayName == subFolderName)
                    return element;
            }
            return null;
        }
    }
}
