using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// The embedded diff viewer main panel also shows comparison of the object properties in additional edit panels
	/// </summary>
	[ReleasedInterface]
	public interface IDiffViewerWithProperties : IEmbeddedDiffViewer, IEnumerable<IEmbeddedDiffViewer>
	{
		/// <summary>
		/// The embedded diff viewer main panel to display object's content
		/// </summary>
		IEmbeddedDiffViewer ContentDiffViewer { get; }

		/// <summary>
		/// List of additional embedded diff viewers for property comparison
		/// </summary>
		IList<IObjectPropertyDiffViewer> ObjectPropertyDiffViewers { get; }

		/// <summary>
		/// Embedded diff viewer which differences are currently displayed
		/// </summary>
		IEmbeddedDiffViewer ActiveDiffViewerPage { get;}
	}
}
