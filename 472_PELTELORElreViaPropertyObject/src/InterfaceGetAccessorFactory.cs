/*
 * Sets up the get accessor factory for interface properties: it is a getter, takes its localized
 * name from the Strings resources, and does not allow abstract creation; ObjectType and the rest
 * come from InterfaceAccessorFactory.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{33c4d24f-f480-4adf-b2a3-2b15caac27ad}")]
	public class InterfaceGetAccessorFactory : InterfaceAccessorFactory
	{
		public override bool IsGet
		{
			get
			{
				return true;
			}
		}

		public override string Name
		{
			get
			{
				return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(
					typeof(Strings), 
					"GetAccessorNameItf");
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
