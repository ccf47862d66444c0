using PELTELOR.ElreVia.TraceObject.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
	[TypeGuid("{1C2ACAC5-35D6-4F83-B11F-DF306C83E706}")]
	[StorageVersion("3.5.14.0")]
	public class HiddenAndTransientDeviceTraceObject : TraceObject, IHiddenObject, ITransientObject
	{
		/// <summary>
		/// Accepts any name, including an empty one, for an object that is both hidden and
		/// transient.
		/// </summary>
		public override bool CheckName(string stName)
		{
			return true;	// a hidden and transient tracemanager has no meaningful name (constant empty one)
		}
	}
}
