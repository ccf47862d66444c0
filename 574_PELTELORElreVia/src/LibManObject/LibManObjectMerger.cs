/*
 * Merges a source library manager object into a target one. Open editors on the target are saved
 * first. Then every library of the source is cloned into the target, placeholder redirections are
 * copied when both objects support them, and the target is written back.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class LibManObjectMerger : IObjectMerger
    {
		public void Merge(IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid)
        {
			var allEditors = APEnvironment.Engine.EditorManager.GetEditors(nTargetProjectHandle, targetObjectGuid);
			Debug.Assert(allEditors != null);

			foreach (var editor in allEditors)
				editor.Save(false);

			IMetaObject mo = null;

			try {
				mo = APEnvironment.ObjectMgr.GetObjectToModify(nTargetProjectHandle, targetObjectGuid);
				Debug.Assert(mo != null);

				var lm = mo.Object as ILibManObject;
				Debug.Assert(lm != null);

				// Items are cloned so the target does not share item instances with the source.
				var all = ((ILibManObject)sourceObject).GetAllLibraries(false);
				Debug.Assert(all != null);

				foreach (var item in all)
					lm.Add((ILibManItem)item.Clone());

				if (sourceObject is ILibManObject5 sourceObject5) {

					if (lm is ILibManObject5 lm5) {
						if (sourceObject5.PlaceholderRedirection != null 
							&& lm5.PlaceholderRedirection != null)
						{
							foreach (var name in sourceObject5.PlaceholderRedirection.GetRedirectedPlaceholderNames()) {
								lm5.PlaceholderRedirection.SetRedirectedPlaceholderResolution(
									name,
									sourceObject5.PlaceholderRedirection.GetRedirectedPlaceholderResolution(name));
							}
						}
					}
				}
			}
			finally {
				// SetObject runs in finally, so the object taken for modification is handed back
				// even if adding a library throws.
				if (mo != null)
					APEnvironment.ObjectMgr.SetObject(mo, true, null);
			}
		}
	}
}
