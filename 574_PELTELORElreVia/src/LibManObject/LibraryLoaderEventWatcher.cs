/*
 * Connects application and environment events to a LibraryLoader and a LanguageModelProvider. Idle
 * ticks are forwarded from construction on. The compiler-version, project-switch and clear-all
 * handlers are attached only when OnAllSystemInstancesAvailable runs. A primary project switch
 * resets the loader and loads the new project's libraries. It then listens to that project's
 * structure changes, which are fed to the loader one change at a time.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    public class LibraryLoaderEventWatcher
    {
        private readonly LibraryLoader _loader;
        private readonly LanguageModelProvider _languageModelProvider;

        public LibraryLoaderEventWatcher(LibraryLoader loader, LanguageModelProvider languageModelProvider)
        {
            Application.Idle += OnApplicationIdle;
            _loader = loader;
            _languageModelProvider = languageModelProvider;
        }

        public BasicLoadingService BasicLoadingService
        {
            get { return _loader.BasicLoadingService; }
        }

        private void OnApplicationIdle(object sender, EventArgs e)
        {
            _loader.OnApplicationIdle();
        }

        /// <summary>
        /// Must run once the environment services exist; until then compiler changes, project
        /// switches and language model clears are not observed.
        /// </summary>
        internal void OnAllSystemInstancesAvailable()
        {
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;

            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnPrimaryProjectSwitched;
            APEnvironment.LanguageModelMgr.AfterClearAll += OnAfterClearAll;
        }

        private void OnAfterClearAll(object sender, EventArgs e)
        {
            _languageModelProvider.ProvideLanguageModelForAll();
        }

        /// <summary>
        /// Unicode identifiers and loader state are reset even when no new project is opened; with
        /// a null new project nothing is loaded or subscribed.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldproject, IProject newproject)
        {
            Common.ResetUnicodeIdentifiers();
            _loader.Reset();
            if (newproject == null)
                return;

            BasicLoadingService.LoadAllLibrariesForProject(newproject.Handle);

            APEnvironment.Engine.Projects.Projects.ToArray();

            IProjectStructure2 projectStructure = (IProjectStructure2)APEnvironment.ObjectMgr.GetProjectStructure(newproject.Handle);
            projectStructure.Changed += OnProjectStructureChanged;
        }

        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            bool isLibraryItemChanged = false;

            // Once one change reports a library manager change, later changes skip that check, but
            // every change is still passed to the device handler.
            foreach (IPSChange change in e.Changes)
            {
                if (!isLibraryItemChanged)
                    isLibraryItemChanged = _loader.HandleChangeInLibManObject(change);

                _loader.HandleChangeInDeviceObject(change);
            }
        }

        private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            // Re-resolving placeholders and closing unused library projects need a primary
            // project; forcing the language model to reload libraries happens either way.
            var proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj != null)
            {
                APEnvironment.UnboundPlaceholderService.ResolveAllUnboundPlaceholdersForProject(proj);
                _loader.CloseUnusedLibraryProjects(proj.Handle);
            }
            _languageModelProvider.ForceLoadLibraries();
        }
    }
}
