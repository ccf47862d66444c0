using PELTELOR.ElreVia.TraceObject.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
	[TypeGuid("{CD412A96-3167-4F25-9996-025A2B7DB209}")]
	[StorageVersion("3.5.14.0")]
	public class TransientDeviceTraceObject : TraceObject, ITransientObject
	{
		/// <summary>
		/// Accepts any name, including an empty one, so the name rules of the base class never
		/// reject a transient trace.
		/// </summary>
		public override bool CheckName(string stName)
		{
			return true;	// a transient tracemanager has no meaningful name (constant empty one)
		}
	}
}
