// Contracts that the repository's core names and no part declares, written from their implementers here and their
// callers (the visual editor's toolbox reads the HTML5 control's display name).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>The compile information of a repository content (only handed on: the contents give none).</summary>
    public interface ICompileInfo
    {
    }

    /// <summary>An HTML5 control's identification that has a display name of its own.</summary>
    public interface IHtml5VisualElementIdentification2 : IHtml5VisualElementIdentification
    {
        string DisplayName { get; }
    }
}
