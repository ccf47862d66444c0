using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Names and Types are parallel arrays, so index i refers to the same parameter in both.
	/// </summary>
	[ReleasedInterface]
	public interface IParamList
	{
		string[] Names { get; }	// Returns the list of names 
		string[] Types { get; }	// Returns the list of types a names
		/// <summary>
		/// Returns false when no parameter named st exists.
		/// </summary>
		bool SetType(string st, string stType);					// Sets the type of name st to stType
		void AppendParam(string st, string stType);				// Appends a new pair of name and type
		void InsertParam(int i, string st, string stType);		// Inserts a new pair of name and type at position i
		void RemoveParam(int i);		// Removes the i-th pair of name and type
	}
}
