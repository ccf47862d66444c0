/*
 * Checks the parameter-group tree view model against a package loaded for the test device. The
 * top-level group comes up expanded, its first subgroup is selected, the selection is published
 * through ParameterGroupChangedEvent and stored in the shared settings. A second view model built
 * on the same settings reselects that stored group. Without a loaded description the tree is empty
 * and nothing is stored.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanrovel.Safety.ChecksumCalculator;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.EditorModule.ViewModels;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Model;
using Prism.Events;
using Xunit;

namespace Safety.Tests
{
    public class EditorModuleTests
    {
        [Fact]
        public void ParameterGroupTreeSelectsFirstSubgroupAndRestoresLastSelection()
        {
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var descriptions = new Lanrovel.Safety.DescriptionManager.DescriptionManager(new ChecksumCalculation(), settings);
            // The package is loaded under the same engineering device the settings hold, the
            // device the view model is given through those settings.
            Assert.True(descriptions.LoadSafetyOptionDescription(settings.DeviceInformation.EngineeringDevice, DescriptionManagerTests.MakePackage("0"), new CultureInfo("de-DE")).Success);
            var events = new EventAggregator();
            var published = new List<IParameterGroup>();
            // Every published group is recorded, so the assertions also check that construction
            // publishes exactly once.
            events.GetEvent<ParameterGroupChangedEvent>().Subscribe(published.Add);

            var tree = new ParameterGroupsViewModel(descriptions, events, settings, null);

            var general = tree.ParameterGroups.Single();
            Assert.Equal("Allgemein", general.DisplayName);
            Assert.True(general.IsExpanded);
            var motion = general.Subgroups.Single();
            // General has the single subgroup Motion, and Motion, not General, ends up selected.
            Assert.True(motion.IsSelected);
            Assert.Equal(new[] { motion.ParameterGroup }, published);
            Assert.Same(motion.ParameterGroup, settings.LastSelectedParameterGroup);

            // A new tree (the editor reopened) selects the group the settings remember.
            published.Clear();
            // The same settings instance still holds LastSelectedParameterGroup from the first
            // tree.
            var reopened = new ParameterGroupsViewModel(descriptions, events, settings, null);
            Assert.True(reopened.ParameterGroups.Single().Subgroups.Single().IsSelected);
            Assert.Equal(new[] { motion.ParameterGroup }, published);
        }

        // A device whose safety option description is not loaded gets an empty tree with nothing
        // selected.
        [Fact]
        public void ParameterGroupTreeWithoutDescriptionIsEmpty()
        {
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var descriptions = new Lanrovel.Safety.DescriptionManager.DescriptionManager(new ChecksumCalculation(), settings);

            // Nothing was loaded for this TestDevice's engineering device.
            var tree = new ParameterGroupsViewModel(descriptions, new EventAggregator(), settings, null);

            Assert.Empty(tree.ParameterGroups);
            Assert.Null(settings.LastSelectedParameterGroup);
        }
    }
}
