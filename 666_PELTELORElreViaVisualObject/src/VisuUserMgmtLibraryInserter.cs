/*
 * Exposes one method through IVisuUserMgmtLibraryInserter that passes the project handle and
 * visual manager guid unchanged to VisualModeHelperUtilities.TryToInsertVisuUserMgmtLibrary.
 */
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[TypeGuid("{202F43F7-A2DC-4203-9B33-6560DEFAFF3C}")]
	public sealed class VisuUserMgmtLibraryInserter : IVisuUserMgmtLibraryInserter {

		public void TryToInsertVisuUserMgmtLibrary(int nProjectHandle, Guid visualManagerObjectGuid) {
			VisualModeHelperUtilities.TryToInsertVisuUserMgmtLibrary(nProjectHandle, visualManagerObjectGuid);
		}
	}
}
