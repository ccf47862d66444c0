/*
 * Builds project creation contexts for file-based paths. SupportsConfiguration accepts a path only
 * when it parses as an absolute Uri with an extension on a fixed list. CreateContext reads an
 * existing file into a V3ProjectContext, and when there is no file it creates a fresh
 * V3ProjectFormat from the current profile.
 */
using System;
using System.IO;
using System.Linq;

using PELTELOR.ElreVia.ObjectManager.V3ProjectFormat;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using ELREVIA.ProjectFormat;
using ELREVIA.ProjectFormat.Engine;
using ELREVIA.ProjectFormat.ProjectContext;

namespace PELTELOR.ElreVia.ObjectManager.ProjectImplementation
{
    [TypeGuid("{BB2DDBDD-516E-48F6-A612-CBF0BBD9C329}")]
    public class V3ProjectCreationContextFactory : IProjectCreationContextFactory
    {
        /// <summary>
        /// Compared case-insensitively against Path.GetExtension, which takes the text from the
        /// last dot onward, so each entry must contain no further dots.
        /// </summary>
        private readonly string[] _wellKnownExtensions =
        {
          ".project",
          ".library",
          ".template",
          ".compiled-library",
          ".compiled-library-v3",
          ".compiled-library-ge33",
        };

        public IProjectCreationContext CreateContext(IProjectConfiguration configuration, IStorage storage)
        {
            IProjectContext projectContext = null;
            IProjectFormat format;
            if (!TryGetUri(configuration.Path, out var uri))
            {
                throw new ArgumentException("Path is not supported.");
            }
            if (storage.ExistsFile(uri))
            {
                // When the file exists, the format is built around the context read from it, and
                // that same context is returned as well.
                projectContext = CreateFromStream(configuration.Path, uri, storage);
                format = new V3ProjectFormat.V3ProjectFormat((V3ProjectContext) projectContext, null, storage);
            }
            else
            {
                // When no file exists yet, the format is built from profile information and the
                // project context stays null.
                format = new V3ProjectFormat.V3ProjectFormat(
                    new CmpMgrProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile), null, true);
            }

            return new ProjectCreationContext(format, null, projectContext);
        }

        private V3ProjectContext CreateFromStream(string path, Uri uri, IStorage storage)
        {
            // The stream is not disposed here; it is handed to the new context.
            Stream stream = storage.OpenReadFile(uri);
            string name = storage.GetFileNameWithoutExtension(uri);
            return new V3ProjectContext(path, stream, name, APEnvironment.Profile, APEnvironment.ProfileName);
        }

        public bool SupportsConfiguration(IProjectConfiguration configuration, IStorage storage)
        {
            if (!TryGetUri(configuration.Path, out var uri))
            {
                return false;
            }

            string extension = Path.GetExtension(uri.AbsoluteUri);
            return _wellKnownExtensions.Any(p => p.Equals(extension, StringComparison.InvariantCultureIgnoreCase));
        }

        private bool TryGetUri(string path, out Uri uri)
        {
            try
            {
                // A relative path such as A.project throws in the Uri constructor, so it is
                // reported as unsupported.
                uri = new Uri(path);
                return true;
            }
            catch
            {
                uri = null;
                return false;
            }
        }
    }
}
