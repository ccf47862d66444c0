/*
 * Holds the format, source and project context chosen for creating a project.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.ProjectFormat;
using ELREVIA.ProjectFormat.ProjectContext;

namespace PELTELOR.ElreVia.ObjectManager.ProjectImplementation
{
    public class ProjectCreationContext : IProjectCreationContext
    {
        public ProjectCreationContext(IProjectFormat format, IProjectSource source, IProjectContext projectContext)
        {
            // Only the format is required; source and project context may be null, and the V3
            // factory always passes a null source.
            Format = format ?? throw new ArgumentNullException(nameof(format));
            ProjectContext = projectContext;
            Source = source;
        }

        public IProjectFormat Format { get; }

        public IProjectSource Source { get; }

        public IProjectContext ProjectContext { get; }
    }
}
