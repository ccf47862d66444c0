// LoadingStuffHelper is in no part: written from its callers (the repository's installing and updating, the library
// reader and LoadNeededLibrariesAction) on the library manager's loader (090's ILibraryLoader, 574's library manager
// implements it). It loads the libraries that visualization elements are read from or installed with into the
// primary project as system libraries, resolves the project once all are asked for, and unloads them again.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class LoadingStuffHelper
    {
        private int _nProjectHandle = -1;
        private readonly List<string> _loadedLibraries = new List<string>();
        private readonly List<string> _loadedPlaceholders = new List<string>();

        /// <summary>The libraries are loaded into the primary project, which must be open.</summary>
        public void AssurePrimaryProject()
        {
            if (_nProjectHandle >= 0)
            {
                return;
            }
            var primary = APEnvironment.Engine.Projects.PrimaryProject;
            if (primary == null)
            {
                throw new InvalidOperationException("There is no primary project to load the visualization libraries into.");
            }
            _nProjectHandle = primary.Handle;
        }

        public void AssureLibraryLoaded(IManagedLibrary lib, bool bSystemLibrary)
        {
            if (lib == null)
            {
                throw new ArgumentNullException("lib");
            }
            Load(lib.DisplayName, bSystemLibrary, false);
        }

        public void AssureLibraryLoadedWithDependencies(string stLibDisplayName, bool bSystemLibrary, LibraryPlaceholderDefinitions placeholders)
        {
            AssureLibraryLoadedWithDependencies(stLibDisplayName, bSystemLibrary, placeholders, null);
        }

        /// <summary>Loads the library with all it references; the placeholders (those of the main library first) are
        /// loaded through the visualization's library resolver, each once.</summary>
        public void AssureLibraryLoadedWithDependencies(string stLibDisplayName, bool bSystemLibrary, LibraryPlaceholderDefinitions placeholders, LibraryPlaceholderDefinitions placeholdersMain)
        {
            AssurePrimaryProject();
            foreach (LibraryPlaceholderDefinitions definitions in new[] { placeholdersMain, placeholders })
            {
                if (definitions == null)
                {
                    continue;
                }
                foreach (LibraryPlaceholderDefinition definition in definitions)
                {
                    if (!_loadedPlaceholders.Contains(definition.Placeholder))
                    {
                        APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(definition.Placeholder, definition.Resolution, _nProjectHandle, Guid.Empty, VisuLibraryResolver.Guid);
                        _loadedPlaceholders.Add(definition.Placeholder);
                    }
                }
            }
            Load(stLibDisplayName, bSystemLibrary, true);
        }

        /// <summary>Resolves the libraries of the project once all are asked for.</summary>
        public void FinishLoadAllProjects(IProgressCallback callback)
        {
            if (_nProjectHandle < 0 || (_loadedLibraries.Count == 0 && _loadedPlaceholders.Count == 0))
            {
                return;
            }
            if (callback != null)
            {
                callback.TaskProgress(string.Join(", ", _loadedLibraries));
            }
            APEnvironment.LibraryLoader.ResolveAllLibraries(_nProjectHandle, Guid.Empty);
        }

        /// <summary>Unloads what this helper loaded, the last first.</summary>
        public void UndoAll()
        {
            if (_nProjectHandle < 0)
            {
                return;
            }
            for (int i = _loadedLibraries.Count - 1; i >= 0; i--)
            {
                APEnvironment.LibraryLoader.UnloadSystemLibrary(_loadedLibraries[i], _nProjectHandle, Guid.Empty);
            }
            for (int i = _loadedPlaceholders.Count - 1; i >= 0; i--)
            {
                APEnvironment.LibraryLoader.UnloadSystemPlaceholderLibrary(_loadedPlaceholders[i], _nProjectHandle, Guid.Empty, VisuLibraryResolver.Guid);
            }
            _loadedLibraries.Clear();
            _loadedPlaceholders.Clear();
            _nProjectHandle = -1;
        }

        private void Load(string stLibDisplayName, bool bSystemLibrary, bool bLinkAll)
        {
            AssurePrimaryProject();
            if (_loadedLibraries.Contains(stLibDisplayName))
            {
                return;
            }
            if (bSystemLibrary)
            {
                ((ILibraryLoader4)APEnvironment.LibraryLoader).LoadSystemLibrary(stLibDisplayName, _nProjectHandle, Guid.Empty, bLinkAll);
            }
            else
            {
                APEnvironment.LibraryLoader.LoadLibrary(stLibDisplayName, _nProjectHandle, Guid.Empty, false);
            }
            _loadedLibraries.Add(stLibDisplayName);
        }
    }
}
