/*
 * Holds an immutable pairing of a category and an item id behind IProjectArchiveItem; the
 * constructor stores both as given without any null checks.
 */
namespace PELTELOR.ElreVia.ProjectArchive
{
    internal class ProjectArchiveItem : IProjectArchiveItem
    {
        private readonly IProjectArchiveCategory _category;
        private readonly string _stId;

        internal ProjectArchiveItem(IProjectArchiveCategory category, string stId)
        {
            _category = category;
            _stId = stId;
        }

        public IProjectArchiveCategory Category
        {
            get { return _category; }
        }

        public string Id
        {
            get { return _stId; }
        }
    }
}
