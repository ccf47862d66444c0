using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using Lanrovel.Model.Device;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter
{
    /// <summary>
    ///     Implements the functionality of the Layer filter.
    /// </summary>
    public class LayerFilter : FilterBase, IDynamicFilterViewModel
    {
        private LayerFilterItem selectedLayer;

        private readonly ILogbookViewModel logbookViewModel;

        private readonly ILogbookResolver logbookResolver;

        private readonly LayerFilterItem allLayers;

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="logbookViewModel">The LogbookViewModel for referencing.</param>
        /// <param name="logbookResolver">The LogbookResolver service for resolving <see cref="T:ILogbookLayers"/>.</param>
        public LayerFilter(ILogbookViewModel logbookViewModel, ILogbookResolver logbookResolver) :
                           base(logbookViewModel.InitialSettings)
        {
            this.logbookViewModel = logbookViewModel;
            this.logbookResolver = logbookResolver;

            // The value -1 marks "All"; IsVisible treats any negative value as showing every
            // entry.
            allLayers = new LayerFilterItem(-1, Resources.FilterAll);
            selectedLayer = allLayers;
        }

        /// <summary>
        ///     Gets the list of possible layers.
        /// </summary>
        public ObservableCollection<LayerFilterItem> Layers { get; } = new ObservableCollection<LayerFilterItem>();

        /// <summary>
        ///     Gets or sets the currently selected layer.
        /// </summary>
        public LayerFilterItem SelectedLayer
        {
            get
            {
                return selectedLayer;
            }
            set
            {
                selectedLayer = value;
                OnPropertyChanged("SelectedLayer");

                // Cancel restoring of the initial filter settings. We're talking about filtering, not about settings.
                ResetFilterSettings();

                logbookViewModel.RefreshItems();
                logbookViewModel.ResetInitialSettings();
            }
        }

        /// <summary>
        ///     Updates the filter values.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="logbook">The logbook to be used for the filter values.</param>
        public void Update(IDevice device, Logbook logbook)
        {
            // Update runs after every read, so "All" and each layer are added only if they are not
            // already present. Layers from an earlier read stay in the list.
            if (!Layers.Contains(allLayers))
            {
                Layers.Add(allLayers);
            }

            logbookViewModel.RefreshItems();

            if (logbook != null)
            {
                var layers = new List<int>();
                foreach (var item in logbook.Items)
                {
                    if (!layers.Contains(item.Layer))
                    {
                        layers.Add(item.Layer);
                    }
                }

                // if initial filter settings specify a layer that isn't part of the logbook, we must add it manually
                if (FilterSettings != null && FilterSettings.Layer != 0 && ! layers.Contains(FilterSettings.Layer))
                    layers.Add(FilterSettings.Layer);

                // Layers are listed in ascending numeric order after "All".
                layers.Sort();
                foreach (var layer in layers)
                {
                    var item = new LayerFilterItem(layer, logbookResolver.ResolveLayerText(device, layer));
                    if (Layers.All(x => x.Value != item.Value))
                    {
                        Layers.Add(item);
                    }
                    else
                    {
                        item = Layers.First(x => x.Value == item.Value);
                    }

                    // if initial setting exists and this is the layer to be set initially, select it
                    if (FilterSettings != null && FilterSettings.Layer == layer)
                    {
                        // assign the field directly so as to avoid any other logic inside SelectedLayer._set()
                        this.selectedLayer = item;
                        OnPropertyChanged(nameof(SelectedLayer));
                    }
                }
            }
        }

        /// <summary>
        ///     Resets the selected filter to all layers.
        /// </summary>
        public void Reset()
        {
            SelectedLayer = allLayers;
        }

        /// <summary>
        ///     Checks if an item should be visible by checking if the item is in the in the selected layer.
        /// </summary>
        /// <returns>True, if the item is in the in the selected layer.</returns>
        public bool IsVisible(IMergedLogbookItem mergedLogbookItem)
        {
            if (SelectedLayer == null)
            {
                return false;
            }

            if (SelectedLayer.Value < 0)
            {
                return true;
            }

            if (mergedLogbookItem == null)
            {
                return false;
            }

            // Item must be non-null here; only the merged item itself is checked for null.
            return mergedLogbookItem.Item.Layer == SelectedLayer.Value;
        }
    }
}
