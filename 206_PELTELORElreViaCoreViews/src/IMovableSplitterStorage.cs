/*
 * Stores and restores a view's splitter parameters under an option key and a persistence Guid;
 * restoring also takes a default position and ratio. Both calls take the same key and Guid pair,
 * so a restore finds only what was stored under that pair.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IMovableSplitterStorage
	{
		void StoreSplitterParameters (IViewHasMovableSplitter view, IOptionKey optionKey, Guid persistenceGuid);
		void RestoreSplitterParameters (IViewHasMovableSplitter view, IOptionKey optionKey, Guid persistenceGuid, MovableSplitterPosition defaultPosition, float defaultRatio);
	}
}
