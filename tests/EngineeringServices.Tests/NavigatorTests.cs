/*
 * Drives the navigator through a hand-written navigation control. Before a control is registered,
 * a selection request is dropped; after Register it reaches the control, and the navigator passes
 * the control's SelectionChanged on once. Display texts come from the control, and where it
 * returns null the element's DisplayName is used. Unregister leaves the navigator with no
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Model;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Implementations.Navigator;
using Lanrovel.Model.ProjectManager;
using Xunit;

[Collection("SystemManager")]
public class NavigatorTests
{
    private class Element : IProjectElement
    {
        /// <summary>
        /// Id is the display name, so two elements with the same name share an Id.
        /// </summary>
        public string Id => DisplayName;
        public string DisplayName { get; set; }
    }

    private class DeviceTree : INavigationControl
    {
        private readonly List<IProjectElement> selection = new List<IProjectElement>();
        public ReadOnlyCollection<IProjectElement> SelectedElements => new ReadOnlyCollection<IProjectElement>(selection);
        /// <summary>
        /// Returns the current selection whatever the parent is.
        /// </summary>
        public IList<IProjectElement> GetSortedElements(IProjectElement parent) => selection;
        public void SelectElements(IEnumerable<IProjectElement> elements)
        {
            selection.Clear();
            selection.AddRange(elements);
            // Raised after the list is refilled, so handlers reading SelectedElements see the new
            // selection.
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Null for every element but "Axis", which lets the test see the navigator fall back to
        /// the DisplayName.
        /// </summary>
        public string GetDisplayText(IProjectElement element) => element.DisplayName == "Axis" ? "Axis (X4)" : null;
        public event EventHandler<EventArgs> SelectionChanged;
        public event EventHandler DisplayTextsChanged;
    }

    [Fact]
    public void NavigatorSelectsThroughTheRegisteredTreeAndNamesItsElements()
    {
        SystemManager.Initialize().Add(new NavigatorModule());
        SystemManager.Startup();
        SystemManager.RegisterInstance(Fake<IConnectionManager>.Create());
        SystemManager.RegisterInstance(Fake<IProjectManager>.Create());
        var navigator = SystemManager.GetService<INavigator>();
        var axis = new Element { DisplayName = "Axis" };
        var drive = new Element { DisplayName = "Drive" };
        navigator.SelectElement(drive);
        Assert.Empty(navigator.SelectedElements);

        var tree = new DeviceTree();
        int changes = 0;
        navigator.SelectionChanged += (s, e) => changes++;
        navigator.Register(tree);
        navigator.SelectElement(axis);

        Assert.Same(axis, navigator.SelectedElements.Single());
        Assert.Equal(1, changes);
        Assert.Equal("Axis (X4)", navigator.GetDisplayText(axis));
        Assert.Equal("Drive", navigator.GetDisplayText(drive));

        navigator.Unregister(tree);
        Assert.Empty(navigator.SelectedElements);
    }
}
