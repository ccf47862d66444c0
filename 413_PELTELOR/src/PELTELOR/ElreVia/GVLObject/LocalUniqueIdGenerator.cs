using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// The id generator of the GVL objects: the default generator, whose public members answer the
	/// Core.Objects IUniqueIdGenerator interface.
	/// </summary>
	internal class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
	}
}
