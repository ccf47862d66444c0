/*
 * Holds the location of a project as a URI, either taken as given or built as a file URI from a
 * local path, and the location is fixed once constructed.
 */
using System;
using System.IO;
using ELREVIA.ProjectFormat;
using ELREVIA.ProjectFormat.ProjectContext;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.ObjectManager {
    public class ProjectContext : IProjectContext {
        public ProjectContext(Uri location) {
            Location = location ?? throw new System.ArgumentNullException(nameof(location));
        }

        public ProjectContext(string path) {
            if (string.IsNullOrEmpty(path)) {
                throw new System.ArgumentNullException(nameof(path));
            }
            // Relative paths resolve against the process's current directory, so the resulting URI
            // always holds an absolute path.
            path = System.IO.Path.GetFullPath(path);
            Location = new System.Uri("file://" + path);
        }

        public System.Uri Location {
            get;
        }
    }
}
