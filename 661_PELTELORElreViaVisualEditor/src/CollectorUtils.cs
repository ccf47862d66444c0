using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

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
		/// <summary>The applications of the project.</summary>
		internal static IMetaObjectStub[] GetAllProjectApplications(int nProjectHandle)
		{
			return GetObjects(nProjectHandle, mos => typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType));
		}

		/// <summary>
		/// The visualizations of the application: those whose application it is (not those of an application below it).
		/// </summary>
		internal static IMetaObjectStub[] GetAllToplevelVisualizations(int nProjectHandle, Guid gdApplication)
		{
			return GetObjects(nProjectHandle, mos => typeof(IVisualObject).IsAssignableFrom(mos.ObjectType)
				&& GetParentApplicationIf(nProjectHandle, mos.ParentObjectGuid) is IMetaObjectStub app && app.ObjectGuid == gdApplication);
		}

		private static IMetaObjectStub[] GetObjects(int nProjectHandle, Predicate<IMetaObjectStub> match)
		{
			List<IMetaObjectStub> result = new List<IMetaObjectStub>();
			foreach (Guid gdObject in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
				if (mos != null && match(mos))
					result.Add(mos);
			}
			return result.ToArray();
		}
	}
}
