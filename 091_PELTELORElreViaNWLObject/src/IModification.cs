using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>This interface describes the state of code modification.</summary>
	[ReleasedInterface]
	public interface IModification
	{
		/// <summary>Accesses whether code has been added</summary>
		bool Added { get; set; }  

		/// <summary>Accesses whether code has been deleted</summary>
		bool Deleted { get; set; }

		/// <summary>Accesses whether code has been changed</summary>
		bool Changed { get; set; }

		/// <summary>Accesses whether code entered has been accepted</summary>
		bool Accepted { get; set; }

		/// <summary>Accesses whether code has been deleted after the construct.</summary>
		bool DeletedAfter {	get; set; }

		/// <summary>Accesses whether code has been deleted before the construct</summary>
		bool DeletedBefore { get; set; }
	}

	/// <summary>Appended to IModification to include properties Inserted and ChangedContents.</summary>
	[ReleasedInterface]
	public interface IModification2 : IModification
	{
		/// <summary>
		/// Separates inserted code from code that was only added.
		/// </summary>
		bool Inserted { get; set; }						// Accesses whether code has been inserted
		/// <summary>
		/// True when only the contents changed and the structure is kept.
		/// </summary>
		bool ChangedContents { get; set; }				// Accesses whether code has been changed contents only
	}
}
