using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Embedded diff viewer object to display object properties
	/// </summary>
	[ReleasedInterface]
	public interface IObjectPropertyDiffViewer : IEmbeddedDiffViewer, IEmbeddedDiffViewerWithCaption
	{
	}
}
