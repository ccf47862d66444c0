/*
 * Resolves library placeholders that an environment update adds to the primary project. It
 * subscribes to the version compatibility manager's stage events. When a Compiler or Libraries
 * stage begins, it arms resolution and takes a snapshot of the placeholder names present. When the
 * Saving stage ends, it unsubscribes and resolves once, asking the library loader to resolve
 * unbound placeholders for every library of every library manager object. Passes repeat until a
 * pass adds no placeholder names that were not present before it.
 */
namespace _3S.ElreVia.VersionCompatibilityManager {
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

class PlaceholderResolutionManager {
	/// <summary>
	/// May be null; then no events are attached, and resolution never runs because only the event
	/// handlers arm it.
	/// </summary>
	private readonly IVersionCompatibilityManager4 _vcm4;
	/// <summary>
	/// Set when a Compiler or Libraries stage begins; while it is false, the Saving handler does
	/// nothing.
	/// </summary>
	private bool _bPerformResolution = false;
	/// <summary>
	/// Snapshot taken only while null, so the first armed stage fixes it for later stages; it is
	/// cleared after resolution.
	/// </summary>
	private HashSet<string> _placeholders = null;

	public PlaceholderResolutionManager(IVersionCompatibilityManager4 vcm4) {
		_vcm4 = vcm4;
		AttachToEvents();
	}

	private void AttachToEvents() {
		if (_vcm4 != null) {
			_vcm4.BeginUpdateEnvironmentStage += VCMBeginUpdateEnvironmentStage;
			_vcm4.EndUpdateEnvironmentStage += VCMEndUpdateEnvironmentStage;
		}
	}

	void VCMEndUpdateEnvironmentStage(object sender, UpdateEnvironmentEventArgs e) {
		if (UpdateEnvironmentStage.Saving == e.Stage) {
			// Detaching first makes this one-shot: later updates on the same manager no longer
			// reach this instance.
			DetachFromEvents();
			PerformPlaceholderResolution();
		}
	}

	private void PerformPlaceholderResolution() {
		if (!_bPerformResolution) {
			return;
		}

		if (_placeholders != null) {
			// remove the placeholders that were there before any changes on the supply chain resolution
			HashSet<string> actualPlaceholders = GetAllPlaceholdersInProject();
			// Only names added since the snapshot go to the loader; for example, snapshot {A} and
			// current {A,B,C} give {B,C}.
			actualPlaceholders.ExceptWith(_placeholders);

			while (actualPlaceholders.Any()) {
				// Collects the names found in each object before that object is resolved, which
				// shows which names this pass added.
				HashSet<string> placeholdersInObject = new HashSet<string>();
				// itrattore on all the libman objects
				foreach (var metaObjectStub in GetLibManObjectList()) {
					// The ?. operator lets a stub whose read result is null be skipped instead of
					// throwing.
					var libraryManager = (APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid)?.Object as ILibManObject);
					if (libraryManager != null) {
						placeholdersInObject.AddRange(GetAllPlaceholdersInObject(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid));

						// A null library list is treated as empty.
						IEnumerable<ILibManItem> librariesInObject = libraryManager.GetAllLibraries(true) ?? new ILibManItem[] { };
						foreach (ILibManItem libraryReference in librariesInObject) {
							try {
								// Failures for one library reference are swallowed, so the
								// remaining references and objects are still processed.
								APEnvironment.LibraryLoader.ResolveUnboundPlaceholdersRecursively(libraryManager.MetaObject.ProjectHandle, libraryManager.MetaObject.ObjectGuid, libraryReference, actualPlaceholders.ToList());
							} catch { }
						}
					}
				}
				// The next pass works on names that appeared during this pass. For example, if
				// resolving {B,C} adds D, the loop runs again with {D}; it stops once a pass adds
				// nothing.
				actualPlaceholders = GetAllPlaceholdersInProject();
				actualPlaceholders.ExceptWith(placeholdersInObject);
			}
		}
		_placeholders = null;
	}

	private void DetachFromEvents() {
		if (_vcm4 != null) {
			_vcm4.BeginUpdateEnvironmentStage -= VCMBeginUpdateEnvironmentStage;
			_vcm4.EndUpdateEnvironmentStage -= VCMEndUpdateEnvironmentStage;
		}
	}

	void VCMBeginUpdateEnvironmentStage(object sender, UpdateEnvironmentEventArgs e) {
		// Either stage arms resolution. The snapshot comes from the first of them, so names
		// present before it are never treated as new.
		if (e.Stage == UpdateEnvironmentStage.Compiler || e.Stage == UpdateEnvironmentStage.Libraries) {
			_bPerformResolution = true;
			if (_placeholders == null) {
				_placeholders = GetAllPlaceholdersInProject();
			}
		}
	}

	private ICollection<IMetaObjectStub> GetLibManObjectList() {
		List<IMetaObjectStub> objectsList = new List<IMetaObjectStub>();
		// Only objects of the primary project are scanned.
		int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
		// itrattore on all the libman objects
		foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(primaryProjectHandle)) {
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, objectGuid);
			// Keeps stubs whose object type implements ILibManObject; the check uses the stub, so
			// the object itself is not loaded.
			if (typeof(ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType)) {
				objectsList.Add(metaObjectStub);
			}
		}
		return objectsList;
	}

	private HashSet<string> GetAllPlaceholdersInProject() {
		HashSet<string> placeholders = new HashSet<string>();
		// itrattore on all the libman objects
		foreach (var metaObjectStub in GetLibManObjectList()) {
			// The union drops duplicates, so a name used in several objects counts once.
			placeholders.UnionWith(GetAllPlaceholdersInObject(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid));
		}
		return placeholders;
	}

	private static HashSet<string> GetAllPlaceholdersInObject(int projectHandle, Guid objectGuid) {
		var placeholders = new HashSet<string>();
		ILibManObject libManObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as ILibManObject;
		if (libManObject != null) {
			// Libraries are filtered to placeholder items, and only their names are kept.
			placeholders.AddRange(
				libManObject.GetAllLibraries(true).OfType<IPlaceholderLibManItem>().Select((IPlaceholderLibManItem plmi) => plmi.PlaceholderName)
			);
		}
		return placeholders;
	}
}
}  // namespace _3S.ElreVia.VersionCompatibilityManager
