using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

// The application object that the plc logic object creates below itself; no part declares it.
// It stands here because its implementation (part 122) uses this part. Only the members callers use.
namespace PELTELOR.ElreVia.ApplicationObject
{
	[ReleasedInterface]
	public interface IApplicationObject : IObject
	{
		// The device the application belongs to (630's utilities read it from any application object).
		System.Guid DeviceGuid { get; }

		// The application this one is a child of; Guid.Empty for a top-level application (read by 507).
		System.Guid ParentApplicationGuid { get; }

		// The application's own guid, its object guid (617's LDA export and easy export read it).
		System.Guid ApplicationGuid { get; }
	}
}
