/*
 * Merges a visual manager's settings from a source object into a target object identified by
 * project handle and guid. The target is fetched for modification, selected view settings are
 * copied, and, only when the target lies in the primary project, the global unicode and overlay
 * options are brought in line with the source. Changing a global option asks the user first when
 * the target project holds another visual manager. Any exception ends the merge quietly, and the
 * finally block writes the target back in every case where it was fetched for modification.
 */
namespace PELTELOR.ElreVia.VisualObject {
	//#####################################################################################################

	#region using

	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;

	#endregion using

	//#####################################################################################################

	internal class VisualManagerMerger : IObjectMerger {
		#region Methodes

		#region Methodes IObjectMerger

		public void Merge(IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid) {

			// The "as" cast gives null for any other object type, which makes the whole method do
			// nothing.
			VisualManagerObject source = sourceObject as VisualManagerObject;
			if (source != null) {
                // Declared outside the try so the finally block can tell whether the target was
                // fetched.
                IMetaObject targetMetaObject = null;
                try {
                    targetMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(nTargetProjectHandle, targetObjectGuid);
                    // If the target is not a VisualManagerObject this cast throws; the catch
                    // swallows it and, since targetMetaObject is already set, the finally still
                    // writes it back.
                    VisualManagerObject target = (VisualManagerObject)targetMetaObject.Object;

                    // The client size, best fit and extended settings and the target visualization stand in the
                    // manager's client objects (target and web visualization), which are merged as objects of their own.
                    target._ViewSettings.MemoryBufferSize = source._ViewSettings.MemoryBufferSize;
                    target._ViewSettings.PaintBufferSize = source._ViewSettings.PaintBufferSize;
                    target._ViewSettings.StartVisu = source._ViewSettings.StartVisu;
                    // The stored value is copied (its accessor does no target check).
                    target._ViewSettings.InternalVisualization = source._ViewSettings.InternalVisualization;
                    target._ViewSettings.UseCurrentVisuGlobally = source._ViewSettings.UseCurrentVisuGlobally;

                    // Merges into a non-primary project copy only the view settings above; the
                    // null check on PrimaryProject guards the handle comparison.
                    if (APEnvironment.Engine.Projects.PrimaryProject != null && targetMetaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle) {
                        Boolean exists = false;
                        // Acts only when the source disagrees with the current option, e.g. source
                        // Enabled with the option false enters, source Enabled with the option
                        // true is skipped.
                        if ((source.UnicodeSupport == UnicodeSupport.Enabled && !VisualOptionsWatcher.Singleton.UseUnicodeStrings) ||
                                (source.UnicodeSupport == UnicodeSupport.Disabled && VisualOptionsWatcher.Singleton.UseUnicodeStrings)) {
                            // Looks for any visual manager in the target project other than the
                            // target itself; the first match ends the loop.
                            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nTargetProjectHandle)) {
                                IMetaObjectStub metaobject = APEnvironment.ObjectMgr.GetMetaObjectStub(nTargetProjectHandle, guid);
                                if (typeof(VisualManagerObject).IsAssignableFrom(metaobject.ObjectType) && targetObjectGuid != metaobject.ObjectGuid) {
                                    exists = true;
                                    break;
                                }
                            }
                            // With no other manager the option changes without asking; otherwise
                            // it changes only if the user answers Yes.
                            if (!exists || APEnvironment.MessageService.Prompt(Strings.SetUnicodeConfirmation_Text, PromptChoice.YesNo, PromptResult.Yes, "VisualManagerObject_SetUnicodeConfirmation_Text") == PromptResult.Yes) {
                                switch (source.UnicodeSupport) {
                                    case UnicodeSupport.Enabled:
                                        VisualOptionsWatcher.Singleton.UseUnicodeStrings = true;
                                        break;
                                    case UnicodeSupport.Disabled:
                                        VisualOptionsWatcher.Singleton.UseUnicodeStrings = false;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        // Reset so the overlay search does not inherit the unicode search's
                        // result, which may have been true or may never have run.
                        exists = false;
                        // Same decision as for unicode, applied to the overlay option with its own
                        // confirmation text.
                        if ((source.OverlaySupport == OverlaySupport.Enabled && !VisualOptionsWatcher.Singleton.UseOverlay) ||
                                (source.OverlaySupport == OverlaySupport.Disabled && VisualOptionsWatcher.Singleton.UseOverlay)) {
                            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nTargetProjectHandle)) {
                                IMetaObjectStub metaobject = APEnvironment.ObjectMgr.GetMetaObjectStub(nTargetProjectHandle, guid);
                                if (typeof(VisualManagerObject).IsAssignableFrom(metaobject.ObjectType) && targetObjectGuid != metaobject.ObjectGuid) {
                                    exists = true;
                                    break;
                                }
                            }
                            if (!exists || APEnvironment.MessageService.Prompt(Strings.SetUseOverlayConfirmation_Text, PromptChoice.YesNo, PromptResult.Yes, "VisualManagerObject_SetUseOverlayConfirmation_Text") == PromptResult.Yes) {
                                switch (source.OverlaySupport) {
                                    case OverlaySupport.Enabled:
                                        VisualOptionsWatcher.Singleton.UseOverlay = true;
                                        break;
                                    case OverlaySupport.Disabled:
                                        VisualOptionsWatcher.Singleton.UseOverlay = false;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                    return;
                }
                catch {
                    // Any failure while fetching, casting, copying or prompting ends the merge;
                    // values already copied to the target stay.
                    return;
                }
                finally {
                    // Runs on both return paths, so a partly merged target is still stored; the
                    // IsToModify check limits the write to an object actually opened for
                    // modification.
                    if (targetMetaObject != null && targetMetaObject.IsToModify)
                        APEnvironment.ObjectMgr.SetObject(targetMetaObject, true, null);
                }
			}
		}

		#endregion Methodes IObjectMerger

		#endregion Methodes
	}

	//#####################################################################################################
}
