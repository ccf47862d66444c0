/*
 * Tests the logbook view filters on a two-entry logbook file served through
 * EngineeringSystem.Files. The entries differ in layer (1 and 3), severity (2 and 1), instance (7
 * and 9) and event id (18 and 19). Each test uploads the file through IErrorManagement, resolves
 * it with ILogbookResolver, then registers filters into a LogbookFilter whose refresh callback
 * counts into refreshed. Filter view models are fakes sharing initialSettings, so presets apply
 * until some filter calls ResetInitialSettings.
 */
using System;
using System.Linq;
using System.Threading;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceControl.Tests
{
    /// <summary>
    /// The filters of the logbook view on the entries that the error management uploads and the
    /// resolver merges (the view model itself is WPF and does not run here).
    /// </summary>
    [Collection("Engineering system")]
    public class LogbookViewTests
    {
        private readonly IDevice device = Fake<IDevice>.Create();

        /// <summary>
        /// Null means no presets; ResetInitialSettings on any view model fake sets it back to null.
        /// </summary>
        private FilterSettings initialSettings;

        /// <summary>
        /// Number of refresh callbacks from the LogbookFilter.
        /// </summary>
        private int refreshed;

        public LogbookViewTests()
        {
            EngineeringSystem.Reset();
            EngineeringSystem.Description = new LXDDevice(new LXD());
            // Version 0x1001 is the one whose checksum is checked, and Logbooks.File writes a
            // matching checksum.
            EngineeringSystem.Files[Logbooks.Path] = Logbooks.File(
                0x1001,
                Logbooks.Entry(layer: 1, severity: 2, instance: 7, textList: 5, eventId: 18, parameter: new byte[2]),
                Logbooks.Entry(layer: 3, severity: 1, instance: 9, textList: 5, eventId: 19, parameter: new byte[2]));
        }

        [Fact]
        public void TheUploadedEntriesAreFilteredByLayerAndSeverityUntilTheFilterIsReset()
        {
            // The upload reads the file placed under Logbooks.Path; .Result blocks until the task
            // ends.
            var logbook = SystemManager.GetService<IErrorManagement>().UploadLogbook(this.device, CancellationToken.None, null).Result;
            var resolver = SystemManager.GetService<ILogbookResolver>();
            var items = resolver.ResolveLogbook(this.device, logbook, null).Items.ToList();
            var filter = new LogbookFilter(() => this.refreshed++);
            filter.RegisterFilter(new SeverityFilter(this.ViewModel()));
            filter.RegisterFilter(new LayerFilter(this.ViewModel(), resolver));

            // Update fills the layer list from the logbook: "All" first, then layers 1 and 3.
            filter.Update(this.device, logbook);
            Assert.Equal(new[] { "All", "1", "3" }, filter.LayerFilter.Layers.Select(layer => layer.Text));
            // Index 2 is layer 3, so only the entry with event id 19 passes.
            filter.LayerFilter.SelectedLayer = filter.LayerFilter.Layers[2];
            Assert.Equal(new[] { 19 }, items.Where(filter.Filter).Select(item => (int)item.Item.EventId));
            // Severity and layer must both match: the layer 3 entry is not a Warning, so nothing
            // passes.
            filter.SeverityFilter.SelectedSeverity = "Warning";
            Assert.Empty(items.Where(filter.Filter));

            // The counter is zeroed so the next assert counts only the refreshes caused by the
            // reset: one, after which both entries pass again.
            this.refreshed = 0;
            filter.ResetFilterCommand.Execute(null);
            Assert.Equal(2, items.Count(filter.Filter));
            Assert.Equal(1, this.refreshed);
        }

        [Fact]
        public void InitialSettingsPresetComponentAndLayerAndASecondComponentFilterReplacesOnlyAnAllSelection()
        {
            var modules = new ModuleInformation();
            // Component ids 7 and 9 match the instances of the two entries, so selecting the OPC
            // UA component keeps only event 19.
            modules.Add(new Component("Axis", 7));
            modules.Add(new Component(ComponentFilters.OpcUAFilter, 9));
            var logbook = SystemManager.GetService<IErrorManagement>().UploadLogbook(this.device, CancellationToken.None, null).Result;
            var resolver = SystemManager.GetService<ILogbookResolver>();
            var items = resolver.ResolveLogbook(this.device, logbook, modules).Items.ToList();
            // Presets the OPC UA component and layer 5, a layer that no entry has.
            this.initialSettings = new FilterSettings { ComponentName = ComponentFilters.OpcUAFilter, Layer = 5 };
            var filter = new LogbookFilter(() => this.refreshed++);
            var preset = new ComponentFilter(this.ViewModel(), modules);
            filter.RegisterFilter(preset);
            var layers = new LayerFilter(this.ViewModel(), resolver);
            filter.RegisterFilter(layers);

            filter.Update(this.device, logbook);
            Assert.Equal(new[] { "All", "Axis", ComponentFilters.OpcUAFilter }, preset.Components.Select(component => component.Name));
            Assert.Equal(new[] { 19 }, items.Where(preset.IsVisible).Select(item => (int)item.Item.EventId));
            // The preset layer is selected and, as the next assert shows, added to the list after
            // 1 and 3, with "All" carrying value -1.
            Assert.Equal(5, layers.SelectedLayer.Value);
            Assert.Equal(new[] { -1, 1, 3, 5 }, layers.Layers.Select(layer => layer.Value));
            // A second read while the initial settings still stand selects the listed layer again.
            filter.Update(this.device, logbook);
            Assert.Contains(layers.SelectedLayer, layers.Layers);

            // While the preset component filter holds a non-All selection, registering another
            // ComponentFilter leaves the preset in place.
            filter.RegisterFilter(new ComponentFilter(this.ViewModel(), modules));
            Assert.Same(preset, filter.ComponentFilter);
            // After Reset, the next registered component filter replaces the preset.
            preset.Reset();
            filter.RegisterFilter(new ComponentFilter(this.ViewModel(), modules));
            Assert.NotSame(preset, filter.ComponentFilter);
        }

        /// <summary>
        /// Each call builds a new fake, but all of them share initialSettings, so a reset by one
        /// filter clears the presets for all.
        /// </summary>
        private ILogbookViewModel ViewModel()
        {
            return Fake<ILogbookViewModel>.Create((method, args) =>
            {
                if (method == "ResetInitialSettings")
                {
                    this.initialSettings = null;
                }

                // Only InitialSettings is answered; every other member returns null or zero
                // through Fake.
                return method == "get_InitialSettings" ? this.initialSettings : null;
            });
        }
    }
}
