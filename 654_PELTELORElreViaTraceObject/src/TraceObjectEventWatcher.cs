/*
 * Asks pasted trace objects to update their GUIDs. AttachEvents hooks project switching and
 * closing. Each newly primary project gets a structure-change handler, which is removed again when
 * that project closes. When a change adds a pasted node whose type implements ITraceObject4, the
 * object is opened for modification, asked to update its GUIDs under its name, and written back.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.TraceObject
{
    static class TraceObjectEventWatcher
    {
        public static void AttachEvents()
        {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
        }

        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null)
                APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle).Changed += OnProjectStructureChanged;
        }

        private static void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            APEnvironment.ObjectMgr.GetProjectStructure(e.ProjectHandle).Changed -= OnProjectStructureChanged;
        }

        private static void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                foreach (IPSChange change in e.Changes)
                    if (change.Action == PSChangeAction.Add && (change as IPSAdd).PastedObject != null && IsTrace4Object(change.AffectedNode))
                        UpdateLMGuids(change.AffectedNode);
        }

        static bool IsTrace4Object(IPSNode n)
        {
            return typeof(ITraceObject4).IsAssignableFrom(n.ObjectType);
        }

        static void UpdateLMGuids(IPSNode n)
        {
            System.Diagnostics.Debug.Assert(IsTrace4Object(n));

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(n.ProjectHandle, n.ObjectGuid);
            if (mo == null)
                return;

            try
            {
                (mo.Object as ITraceObject4).UpdateGuids(mo.Name, false);
            }
            finally
            {
                // The object is set back in finally, so it is written back even if UpdateGuids
                // throws.
                APEnvironment.ObjectMgr.SetObject(mo, true);
            }
        }
    }
}
