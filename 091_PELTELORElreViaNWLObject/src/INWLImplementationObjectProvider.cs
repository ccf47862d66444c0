using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface defines methods for retrieving INWLImplementationObject objects.
	/// </summary>
	[ReleasedInterface]
	public interface INWLImplementationObjectProvider
	{
		/// <summary>
		///  Gets the implementation object for a given <paramref name="obj"/>.
		///  Returns null if <paramref name="obj"/> cannot be resolved.
		/// </summary>
		/// <param name="obj">Object which has an associated INWLImplementationObject.</param>
		/// <returns>Implementation object of <paramref name="obj"/> (or null).</returns>
		INWLImplementationObject GetNWLImplementationObject(IObject obj);
	}
}
