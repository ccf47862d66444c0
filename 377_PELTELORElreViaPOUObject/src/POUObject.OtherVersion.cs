/*
 * Declares POUObject on top of the default object information, holding an implementation object
 * that derived classes can reach.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ImplementationObject;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
	public class POUObject : ObjectInformationDefaults
	{
		protected IImplementationObject implObj;
	}
}
