using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The generic object service of one type, as its factory creates it. Written from the factory, its only caller, in no
	/// part: no caller asks the service for anything, so it holds the type it is bound to and no more.
	/// </summary>
	internal sealed class GenericObjectService : IGenericObjectService
	{
		private readonly Type _type;

		internal GenericObjectService(Type type)
		{
			_type = type;
		}
	}
}
