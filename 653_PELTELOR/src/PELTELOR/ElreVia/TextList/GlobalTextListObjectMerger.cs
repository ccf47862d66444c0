using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Merger for an <see cref="GlobalTextListObject"/>.
	/// </summary>
	internal class GlobalTextListObjectMerger : IObjectMerger
	{
		#region IObjectMerger Members
		/// <summary>
		/// Saves every open editor on the target first, so the merge works on the latest state and
		/// the editors' pending changes are not lost or written over the merged result.
		/// </summary>
		public void Merge(IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid)
		{
			IEditor[] aeEditors = APEnvironment.Engine.EditorManager.GetEditors(nTargetProjectHandle, targetObjectGuid);

			// The object should be checked out, so it _has_ to be open in an editor
			System.Diagnostics.Debug.Assert(aeEditors != null);

			// Save all opened editors
			foreach (IEditor eEditor in aeEditors)
				eEditor.Save(true);

			IMetaObject moTargetObject = null;
			try
			{
				// Locks the target for modification; the finally block must always hand it back
				// via SetObject, even if the merge throws.
				moTargetObject = APEnvironment.ObjectMgr.GetObjectToModify(nTargetProjectHandle, targetObjectGuid);
				System.Diagnostics.Debug.Assert(moTargetObject != null);
				GlobalTextListObject tgtObj = moTargetObject.Object as GlobalTextListObject;
				System.Diagnostics.Debug.Assert(tgtObj != null);
				GlobalTextListObject srcObj = sourceObject as GlobalTextListObject;
				System.Diagnostics.Debug.Assert(srcObj != null);
				// Rows of the source are moved into the target, so the source object is changed as
				// well.
				TextListMergeHelper.MergeTextLists(tgtObj, srcObj);
			}
			finally
			{
				// Release the locked object
				if (moTargetObject != null)
					APEnvironment.ObjectMgr.SetObject(moTargetObject, true, null);
			}
		}
		#endregion
	}
}
