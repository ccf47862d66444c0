using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Finds the objects of a project around a visualization.
	/// </summary>
	internal static class CollectorUtils
	{
		/// <summary>The application the object stands under (or is), or null where it stands under none.</summary>
		internal static IMetaObjectStub GetParentApplicationIf(int nProjectHandle, Guid gdObject)
		{
			while (gdObject != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdObject))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					return mos;
				gdObject = mos.ParentObjectGuid;
			}
			return null;
		}
	}
}
