/*
 * Sets up the set accessor of an abstract function block property: it reports IsGet false, creates
 * AbstractFunctionblockPropertyAccessorObject, shows a localized name read from the resources
 * keyed by Strings, and allows abstract creation; everything else comes from
 * InterfaceAccessorFactory.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parser;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{89F20114-2C2D-45C8-B015-EDD4F2264FA6}")]
	public class AbstractFunctionblockPropertySetAccessorFactory : InterfaceAccessorFactory
	{
		public override bool IsGet
		{
			get
			{
				return false;
			}
		}

		public override Type ObjectType
		{
			get
			{
				return typeof(AbstractFunctionblockPropertyAccessorObject);
			}
		}

		public override string Name
		{
			get
			{
				return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(
					typeof(Strings), 
					"SetAccessorNameAbstract");
			}
		}

		/// <summary>
		/// True here, while the interface accessor factories return false.
		/// </summary>
		protected override bool CanCreateAbstract
		{
			get
			{
				return true;
			}
		}
	}
}
