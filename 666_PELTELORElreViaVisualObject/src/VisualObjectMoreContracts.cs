using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A visualization instance object (Instantiation.VisualInstanceObject): the visualization it instantiates, by its
	/// identification and qualified name. Written from the implementer and its caller (the visual editor's instance editor).
	/// </summary>
	[ReleasedInterface]
	public interface IVisualInstanceObject : IObject
	{
		string QualifiedVisualizationName { get; }

		IVisualObjectIdentification VisualizationIdentification { get; set; }

		bool ExistsVisualObject();
	}

	/// <summary>
	/// Inserts the visualization user management library into the application of a visual manager, where the manager
	/// needs it. Written from the implementer (VisuUserMgmtLibraryInserter) and its caller (VisualObjectEventWatcher).
	/// </summary>
	[ReleasedInterface]
	public interface IVisuUserMgmtLibraryInserter
	{
		void TryToInsertVisuUserMgmtLibrary(int nProjectHandle, Guid visualManagerObjectGuid);
	}
}
