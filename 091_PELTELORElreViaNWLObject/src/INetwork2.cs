using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface represents an INetwork with reference to its NWLImplementationObject.
	/// </summary>
	[ReleasedInterface]
	public interface INetwork2 : INetwork
	{
		/// <summary>Gets the  NWLImplementationObject (or null).</summary>
		INWLImplementationObject ImplObj { get; set;}
	}
}
