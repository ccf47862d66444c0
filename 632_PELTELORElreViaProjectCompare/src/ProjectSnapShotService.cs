/*
 * Public entry point for creating project snapshots. CreateSnapShotProject makes a temporary,
 * read-only meta-object snapshot and returns only its project handle. CreateSnapshotProjectSource
 * returns the snapshot source itself and chooses project-structure or meta-object nodes by
 * bProjectStructure.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{00B877BD-28D0-4256-8FF8-BC91C9EE47DC}")]
    public class ProjectSnapShotService : IProjectSnapShotService
    {
        public int CreateSnapShotProject(int sourceProject)
        {
            // The snapshot object is not kept here; it stays reachable through the event handlers
            // it registers with the object manager.
            MOSnapShot snapShotProject = new MOSnapShot(sourceProject, ProjectSourceFlags.Temporary, ProjectAttributes.ReadOnly);
            return snapShotProject.SnapshotHandle;
        }
        /// <summary>
        /// Create a snapshot for a given project
        /// </summary>
        /// <param name="sourceProject">handle for source project</param>
        public ISnapshotProjectSource CreateSnapshotProjectSource(int sourceProject, bool bProjectStructure, ProjectSourceFlags flags, params Guid[] projectAttributes)
        {
            ISnapshotProjectSource projectSource;
            if (bProjectStructure)
            {
                projectSource = new PSSnapShot(sourceProject, flags, projectAttributes);
            }
            else
            {
                projectSource = new MOSnapShot(sourceProject, flags, projectAttributes);
            }
            return projectSource;
        }
    }
}
