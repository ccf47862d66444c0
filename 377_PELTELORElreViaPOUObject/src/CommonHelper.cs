/*
 * Lets callers finish object creation with an optional extra call that only factories implementing
 * IImplementationObjectFactory3 receive.
 */
using System;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUObject
{
	public static class CommonHelper
	{
		/// <summary>
		/// Call IImplementationObjectFactory3.ObjectCreated(int, Guid), if it exists
		/// </summary>
		internal static void MaybePostProcessCreatedObject(IImplementationObjectFactory implfactory, int handle, Guid newObjectGuid)
		{
			// Any other factory type, or a null factory, fails the pattern test, so nothing
			// happens.
			if (implfactory is IImplementationObjectFactory3 factory)
				factory.ObjectCreated(handle, newObjectGuid);
		}
	}
}
