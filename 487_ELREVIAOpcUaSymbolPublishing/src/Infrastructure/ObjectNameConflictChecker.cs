/*
 * Keeps publishing objects and POU-namespace objects of the same application from sharing a name,
 * compared case-insensitively. CheckNameConflict picks the direction by what is being named. A
 * publishing object is compared with the POU-namespace sub-objects of its owning application. Any
 * other POU-namespace object is compared with the publishing objects beneath the application's
 * communication manager. A clash returns false with the formatted ObjectName_NotUnique text;
 * objects of other namespaces pass.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Infrastructure {
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	using ELREVIA.CommunicationManager;
	using System;
	using System.Linq;

	[TypeGuid("{2CA4C5CC-6245-4ADC-AC0E-58332C8A2C88}")]
	public class ObjectNameConflictChecker : IObjectNameConflictChecker {
		public bool CheckNameConflict(int projectHandle, Guid parentObjectGuid, Guid namespaceGuid, IObject obj, string name, out string errorMessage) {
			errorMessage = string.Empty;

			// The type test must come first because a publishing object's own Namespace property
			// is also POU_NAMESPACE.
			if (obj is OpcUaSymbolPublishingObject) {
				return PublishingObjectNameDoesNotConflictWithPOU(projectHandle, parentObjectGuid, name, out errorMessage);
			}

			if (namespaceGuid == OpcUaSymbolPublishingObjectFactory.POU_NAMESPACE) {
				if (POUNameDoesNotConflictWithPublishingObject(projectHandle, parentObjectGuid, name, out errorMessage)) {
					return true;
				}
				return false;
			}

			return true;
		}

		private bool POUNameDoesNotConflictWithPublishingObject(int projectHandle, Guid parentObjectGuid, string name, out string errorMessage) {
			errorMessage = string.Empty;
			if (parentObjectGuid == Guid.Empty) {
				return true;
			}

			IMetaObjectStub parentObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentObjectGuid);
			// Only POUs whose direct parent is an application are checked; other parents pass.
			if (!typeof(IApplicationObject).IsAssignableFrom(parentObjectStub.ObjectType)) {
				return true;
			}

			// Only the first communication manager found below the application is searched.
			// Without one, the name is accepted.
			IMetaObjectStub deviceObjectStub = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(projectHandle, typeof(ICommunicationManagerObject), parentObjectGuid).FirstOrDefault();
			if (deviceObjectStub == null) {
				return true;
			}

			foreach (IMetaObjectStub publishingObjectStub in APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(projectHandle, typeof(IOpcUaSymbolPublishingObject), deviceObjectStub.ObjectGuid)) {
				// The invariant culture ignores case, so "Motor" and "MOTOR" clash.
				if (publishingObjectStub.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
					errorMessage = string.Format(Strings.ObjectName_NotUnique, name);
					return false;
				}
			}

			return true;
		}

		private static bool PublishingObjectNameDoesNotConflictWithPOU(int projectHandle, Guid parentObjectGuid, string name, out string errorMessage) {
			errorMessage = string.Empty;
			IMetaObjectStub applicationObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle, parentObjectGuid, typeof(IApplicationObject));
			if (applicationObjectStub == null) {
				return true;
			}

			// Only direct sub-objects of the application in POU_NAMESPACE are compared.
			foreach (Guid subObjectGuid in applicationObjectStub.SubObjectGuids) {
				IMetaObjectStub subObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjectGuid);
				if (subObjectStub.Namespace == OpcUaSymbolPublishingObjectFactory.POU_NAMESPACE && subObjectStub.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
					errorMessage = string.Format(Strings.ObjectName_NotUnique, name);
					return false;
				}
			}

			return true;
		}

		public void ChangeBaseName(Guid parentObjectGuid, Guid namespaceGuid, ref string baseName) {
		}

		internal static bool IsObjectNameValidIEC(string stName) {
			return APEnvironment.CreateIecIdentifierCreator().IsIECIdentifier(stName);
		}
	}
}
