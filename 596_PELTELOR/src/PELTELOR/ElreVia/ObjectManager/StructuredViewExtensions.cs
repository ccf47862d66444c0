/*
 * Forwards object manager calls using the structured view's project handle, so callers need not
 * pass the handle.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal static class StructuredViewExtensions
    {
        public static bool ExistsObject(this StructuredView structuredView, Guid objectGuid)
        {
            return APEnvironment.ObjectMgr.ExistsObject(structuredView.ProjectHandle, objectGuid);
        }

        public static IMetaObject GetObjectToModify(this StructuredView structuredView, Guid objectGuid)
        {
            return APEnvironment.ObjectMgr.GetObjectToModify(structuredView.ProjectHandle, objectGuid);
        }

        public static void RemoveObject(this StructuredView structuredView, Guid objectGuid)
        {
            APEnvironment.ObjectMgr.RemoveObject(structuredView.ProjectHandle, objectGuid);
        }

        public static void RaiseNodesPasting(this StructuredView structuredView, SVNodesPastingEventArgs e)
        {
            // via ISVInterceptionProvider on Engine-level!
            ((ISVInterceptionProvider)APEnvironment.ObjectMgr).RaiseNodesPasting(structuredView, e);
        }

        public static IUndoManager GetUndoManager(this StructuredView structuredView)
        {
            return APEnvironment.ObjectMgr.GetUndoManager(structuredView.ProjectHandle);
        }
    }
}
