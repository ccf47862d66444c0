using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration.RequiredAddOns
{
	internal static class Helper
	{
		/// <summary>
		/// The types that one object needs and that no installed plug-in serves, by the same rule as
		/// the project's inspection.
		/// </summary>
		internal static IEnumerable<Guid> CollectMissingTypes(IMetaObjectStub6 metaObject)
		{
			LHashSet<Guid> missingTypeGuids = new LHashSet<Guid>();
			Common.CollectTypeGuids(metaObject, missingTypeGuids, new LHashSet<Guid>());
			return missingTypeGuids;
		}
	}
}
