using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Creates instances of <see cref="IGenericObjectService"/>.
	/// </summary>
	[TypeGuid("{7D29F0A2-55DA-471F-81EE-9C11783C51D7}")]
	public sealed class GenericObjectServiceFactory : IGenericObjectServiceFactory
	{
		/// <summary>
		/// Creates a new instance of <see cref="IGenericObjectService"/>.
		/// </summary>
		/// <param name="type">Type of the object.</param>
		/// <returns>New instance of <see cref="IGenericObjectService"/>.</returns>
		public IGenericObjectService Create(Type type)
		{
			// Each call returns a fresh service bound to the given type; nothing is cached, and
			// the type is passed on unchecked.
			return new GenericObjectService(type);
		}
	}
}
