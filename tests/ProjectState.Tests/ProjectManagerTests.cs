/*
 * Starts the project-manager module alone and builds a project with one online folder under it.
 * Data elements are created once per element, initialised with their owner and reused. Marking the
 * folder as modified makes the whole project report modified, and resetting the project clears the
 * mark.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Model.ProjectManager;
using Xunit;

namespace ProjectState.Tests
{
    /// <summary>
    /// Runs one after another with the other tests that rebuild the static SystemManager.
    /// </summary>
    [Collection("SystemManager")]
    public class ProjectManagerTests
    {
        /// <summary>
        /// Data element that only remembers the project element passed to Initialize.
        /// </summary>
        private class SavedState : IDataElement
        {
            public IProjectElement Owner { get; private set; }

            /// <summary>
            /// The manager calls this when it creates the element, so Owner is the folder the
            /// element is attached to.
            /// </summary>
            public void Initialize(IProjectElement projectElement) => Owner = projectElement;
        }

        [Fact]
        public void ProjectTreeKeepsDataElementsAndTheirModifiedState()
        {
            SystemManager.Initialize().Add(new ProjectManagerModule());
            SystemManager.Startup();
            var factory = SystemManager.GetService<IObjectFactory>();
            var manager = SystemManager.GetService<IProjectManager>();

            IProject project = factory.CreateProject("Line 1");
            IOnlineFolder folder = factory.CreateOnlineFolder("Online");
            // The folder goes under the project, so later lookups from the folder can reach the
            // project.
            manager.Insert(project, folder);

            // The first request creates the element and initialises it with the folder.
            var state = manager.GetDataElement<SavedState>(folder);
            Assert.Same(folder, state.Owner);
            // A second request returns the same instance, not a new one.
            Assert.Same(state, manager.GetDataElement<SavedState>(folder));
            Assert.Same(project, manager.GetProject(folder));
            // A freshly built project starts out unmodified.
            Assert.False(manager.IsModified(project));

            // Marks the folder as modified, giving the data element as the part that changed.
            manager.SetIsModified(folder, state);
            // The mark on the child folder makes the project report modified.
            Assert.True(manager.IsModified(project));
            // With false as the second argument, the same project answers false although its
            // folder is marked.
            Assert.False(manager.IsModified(project, false));

            // Resetting from the project clears the mark set on the folder below it.
            manager.ResetIsModified(project);
            Assert.False(manager.IsModified(project));
        }
    }
}
