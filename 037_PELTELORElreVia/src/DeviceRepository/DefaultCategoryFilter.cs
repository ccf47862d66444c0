using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Factory that creates the device category filter object for the device repository
	/// </summary>
	[TypeGuid("{48FB1C70-4D42-4B7C-B698-6830C6B8F167}")]
	public class DefaultCategoryFilter : IDeviceCategoryFilterFactory
	{
		/// <summary>
		/// The default filter hides no category.
		/// </summary>
		public bool Match(IMetaObjectStub mos, Guid CategoryGuid, out bool bDoNotShowCategory, AddDeviceContext context)
		{
			bDoNotShowCategory = false;
			return false;
		}
	}
}
