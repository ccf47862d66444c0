/*
 * Declares test-automation calls that add an instance of a named POU type to a symbol publishing
 * meta object, or remove one by name.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Application
{
	[ReleasedInterface]
	public interface ITestAutomationSupportService
	{
		void AddMappedToNewInstance( IMetaObject symbolPublishingMo, string instanceName, string pouTypeName );

		void RemoveInstance( IMetaObject symbolPublishingMo, string instanceName );
	}
}
