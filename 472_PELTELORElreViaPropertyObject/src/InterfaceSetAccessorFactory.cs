/*
 * Sets up the set accessor factory for interface properties: IsGet is false, the name comes
 * localized from the Strings resources, and abstract creation is not allowed; ObjectType and the
 * rest come from InterfaceAccessorFactory.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{be50948b-63c1-4483-abde-d8b0c0dc0b13}")]
	public class InterfaceSetAccessorFactory : InterfaceAccessorFactory
	{
		public override bool IsGet
		{
			get
			{
				return false;
			}
		}

		public override string Name
		{
			get
			{
				return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(
					typeof(Strings), 
					"SetAccessorNameItf");
			}
		}

		protected override bool CanCreateAbstract
		{
			get
			{
				return false;
			}
		}
	}
}
