/*
 * A version selection control that also reports its use case and the libraries the selection
 * affects.
 */
using PELTELOR.ElreVia.VersionCompatibilityManager;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal interface ILibVersionSelectionViewListener : IVersionSelectionControl
	{
		ELibVersionSelectionUsecase Usecase { get; }
		IEnumerable<LibraryIdentification> GetAffectedLibraries();
	}
}
