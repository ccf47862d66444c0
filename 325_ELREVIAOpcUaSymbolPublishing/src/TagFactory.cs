/*
 * Builds one tag from its kind, name, base symbol type, cardinality and children, which must
 * already be built as T values.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing
{
	[ReleasedDelegate]
	public delegate T TagFactory<T>( EKindOfTag kind, string name, string baseSymbolType, int cardinality, T[] children );
}
