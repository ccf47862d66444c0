// Written from its callers in this part: the types that the object manager looks up again and again (resource
// lookups by the type of its string table, interface checks of objects), taken once.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal static class Typeof
	{
		internal static readonly Type Strings = typeof(Strings);
		internal static readonly Type IFolderObject = typeof(IFolderObject);
		internal static readonly Type IHasLocalizedDisplayName = typeof(IHasLocalizedDisplayName);
		internal static readonly Type IMergeableObject = typeof(IMergeableObject);
		internal static readonly Type IOrderedSubObjects = typeof(IOrderedSubObjects);
		internal static readonly Type IUnknownObject = typeof(IUnknownObject);
		internal static readonly Type TypeGuidAttribute = typeof(TypeGuidAttribute);
	}
}
