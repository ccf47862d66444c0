using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface describes an implicit variable in a network.
	/// </summary>
	[ReleasedInterface]
	public interface IImplicitVariable
	{
		/// <summary>Gets the position of the implicit variable.</summary>
		long Position { get; }

		/// <summary>Gets the name of the implicit variable.</summary>
		string Name {get; }

		/// <summary>Gets the type name of the variable.</summary>
		string Type {get; }

		/// <summary>Gets the attribute list  of the variable.</summary>
		IAttribute[] Attributes {get; }
	}
}
