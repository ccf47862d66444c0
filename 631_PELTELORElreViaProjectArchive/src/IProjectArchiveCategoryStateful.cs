using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectArchive
{
    /// <summary>
    /// A project archive category that keeps state between the items of one extraction: the
    /// service creates it once per extraction, so the instance that extracted the items also
    /// receives <see cref="IProjectArchiveCategory.FinishArchiveItems"/>.
    /// </summary>
    [ReleasedInterface]
    public interface IProjectArchiveCategoryStateful : IProjectArchiveCategory
    {
    }
}
