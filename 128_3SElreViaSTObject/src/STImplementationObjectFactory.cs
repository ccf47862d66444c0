/*
 * Registers ST as a standard implementation language. It supplies the name, icons and type
 * selector shown for it and creates empty STImplementationObject instances. The name comes from
 * the Strings resources and the icon from an embedded resource.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.STObject;
using ImplementationObject = PELTELOR.ElreVia.ImplementationObject;

namespace _3S.ElreVia.STObject
{
	[TypeGuid("{CC393387-A21C-4f68-A3E3-84C36951965D}")]
	public class STImplementationObjectFactory : ImplementationObject.IImplementationObjectFactory
	{
		#region IImplementationObjectFactory Members

		public static Guid Guid
		{
			// Reads the TypeGuid attribute of this class by reflection, so it always equals the
			// guid declared on the class. Without that attribute, indexing [0] throws.
			get { return ((TypeGuidAttribute)typeof(STImplementationObjectFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FactoryName"); }
		}

		public string Description
		{
			// Description and LargeIcon reuse Name and SmallIcon.
			get { return Name; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.STObject.Resources.STSmall.ico"); }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// ST is a standard language, so the wizards list it among the implementation languages.
		/// </summary>
		public ImplementationObject.EEmbeddedObjectTypeSelector EmbeddedObjectType
		{
			get { return ImplementationObject.EEmbeddedObjectTypeSelector.Standard; }
		}

		/// <summary>
		/// The new object has no owner yet, so its document stays uninitialized until OwnerObject
		/// is set.
		/// </summary>
		public ImplementationObject.IImplementationObject Create()
		{
			return new STImplementationObject();
		}
		#endregion
	}
}
