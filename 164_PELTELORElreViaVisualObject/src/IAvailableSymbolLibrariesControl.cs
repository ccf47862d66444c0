/*
 * Declares a contract that lists symbol library infos and offers calls to store and load their
 * configuration.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableSymbolLibrariesControl
	{
		/// <exclude/>
		IEnumerable<ISymbolLibraryInfo> VisuSymbolLibraryInfos 
		{
			get;
		}
	
		/// <exclude/>
		void StoreSymbolLibraryConfiguration();

		/// <exclude/>
		void LoadSymbolLibraryConfiguration();
	}
}
