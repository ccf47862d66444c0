namespace PELTELOR.ElreVia.Safety
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// The implementation object provider.
	/// </summary>
	[ReleasedInterface]
	public interface ISafetyNWLImplementationObjectProvider
	{
		/// <summary>
		/// Gets the safety NWL implementation object.
		/// </summary>
		/// <param name="obj">The object to consider.</param>
		ISafetyNWLImplementationObject GetSafetyNWLImplementationObject(IObject obj);
	}
}
