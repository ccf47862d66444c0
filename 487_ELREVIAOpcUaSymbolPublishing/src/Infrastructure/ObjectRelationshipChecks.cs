/*
 * Placement rules for the publishing object: it accepts only a communication manager object as
 * parent, and it accepts any child type.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Infrastructure {
	using PELTELOR.ElreVia.Core.Objects;
	using ELREVIA.CommunicationManager;

	internal static class ObjectRelationshipChecks {
		internal static bool AcceptsParentObject(IObject parentObject) {
			if (parentObject is ICommunicationManagerObject) {
				return true;
			}
			return false;
		}

		internal static bool AcceptsChildObject(System.Type childObjectType) {
			return true;
		}
	}
}
