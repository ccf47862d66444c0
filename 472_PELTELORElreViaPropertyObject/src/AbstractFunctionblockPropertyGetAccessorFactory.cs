/*
 * Sets up the get accessor of an abstract function block property: it marks itself as a getter,
 * creates AbstractFunctionblockPropertyAccessorObject, shows a localized name read from the
 * resources keyed by Strings, and allows abstract creation; everything else comes from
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
	[TypeGuid("{5343040D-3EC7-4964-872B-612183FBBE77}")]
	public class AbstractFunctionblockPropertyGetAccessorFactory : InterfaceAccessorFactory
	{
		public override bool IsGet
		{
			get
			{
				return true;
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
					"GetAccessorNameAbstract");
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
