/*
 * Maps project ids to project handles without regard to case, filling itself from the engine's
 * open projects whenever an id is missing.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class ProjectIdCache
    {
        private Dictionary<string, int> _projectId2Handle = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);

        internal ProjectIdCache()
        {
        }

        /// <summary>
        /// After clearing, the next lookup rescans all projects.
        /// </summary>
        internal void Clear()
        {
            _projectId2Handle.Clear();
        }

        /// <summary>
        /// On a miss, every open project's id and handle is written in, overwriting existing
        /// entries, and the lookup is retried. An id that is still unknown returns -1 and is not
        /// stored, so each later lookup of that id rescans all projects again.
        /// </summary>
        internal int this[string id]
        {
            get
            {
                int result;

                if (!_projectId2Handle.TryGetValue(id, out result))
                {
                    foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                    {
                        _projectId2Handle[project.Id] = project.Handle;
                    }

                    if (!_projectId2Handle.TryGetValue(id, out result))
                    {
                        result = -1;
                    }
                }

                return result;
            }
        }
    }
}
