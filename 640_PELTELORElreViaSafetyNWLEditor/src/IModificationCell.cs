/*
 * Declares the change state of a cell as read-write Boolean flags for added, deleted, changed,
 * accepted and inserted.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	internal interface IModificationCell {
		Boolean Added { get; set; }
		Boolean Deleted { get; set; }
		Boolean Changed { get; set; }
		Boolean Accepted { get; set; }

		/// <summary>
		/// DeletedAfter and DeletedBefore add the side of a deletion on top of the plain Deleted
		/// flag.
		/// </summary>
		Boolean DeletedAfter { get; set; }
		Boolean DeletedBefore { get; set; }
		Boolean Inserted { get; set; }
	}
}
