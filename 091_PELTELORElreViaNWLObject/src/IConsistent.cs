using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface describes the alteration state of an object used in the modification approach of ElreVia.
	/// 
	/// </summary>
	[ReleasedInterface]
	public interface IConsistent
	{
		/// <summary>Indicates whether the object is consistent (no change or change accepted)</summary>
		bool IsConsistent {	get; }	
	}
}
