using PELTELOR.ElreVia.TraceObject.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
	[TypeGuid("{A16B0115-8E2D-4ED8-A74A-D81EDD6F0F85}")]
	[StorageVersion("3.5.14.0")]
	public class HiddenDeviceTraceObject : TraceObject, IHiddenObject
	{
		/// <summary>
		/// Accepts any name, including an empty one, so the name rules of the base class never
		/// reject a hidden trace.
		/// </summary>
		public override bool CheckName(string stName)
		{
			return true;	// a hidden tracemanager has no meaningful name (constant empty one)
		}
	}
}
