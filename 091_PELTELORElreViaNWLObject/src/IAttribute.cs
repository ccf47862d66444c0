using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>This interface describes an attribute name-value pair</summary>
	[ReleasedInterface]
	public interface IAttribute
	{
		/// <summary>Gets the attribute name</summary>
		string Name { get; }											

		/// <summary>Gets the attribute value</summary>
		string Value { get;	}	
	}
}
