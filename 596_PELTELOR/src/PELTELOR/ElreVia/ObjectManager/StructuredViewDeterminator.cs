// Written from its callers (this part's project and project structure, the default navigators 372 and the navigator
// control 594), in no part: the object manager's choice of the structured view a root object is shown in. The
// installed determination providers are asked first (the first that names a view wins); otherwise devices go to
// the devices view and every other object to the POUs view.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ObjectManager
{
	[TypeGuid("{6E3C7E2A-3B0D-4F8C-9E21-7A5D4C1B2F90}"), SystemInterface("PELTELOR.ElreVia.ObjectManager.IStructuredViewDeterminator")]
	public class StructuredViewDeterminator : IStructuredViewDeterminator
	{
		private static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		private static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		public Guid GetStructuredViewGuidForRootObjectType(Type rootObjectType)
		{
			Guid? fromProvider = APEnvironment.StructuredViewDeterminationProviders?
				.Select(provider => provider.GetStructuredViewForRootObjectType(rootObjectType))
				.FirstOrDefault(guid => guid.HasValue);
			if (fromProvider.HasValue)
				return fromProvider.Value;
			return typeof(IDeviceObject).IsAssignableFrom(rootObjectType) ? GUID_SVDEVICES : GUID_SVPOUS;
		}

		public IStructuredView GetStructuredViewForRootObjectType(int nProjectHandle, Type rootObjectType)
		{
			return APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, GetStructuredViewGuidForRootObjectType(rootObjectType));
		}
	}
}
