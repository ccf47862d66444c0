/*
 * Holds an internal attribute name as a constant, on an abstract class that cannot be created
 * directly.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing
{
	[ReleasedClass]
	public abstract class InternalAttributes
	{
		public const string MAPPED_TO_NEW_GVL = "opcua_mapped_to_new_gvl";
	}
}
