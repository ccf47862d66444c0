/*
 * Holds the active logbook filters and combines them into one predicate for the view. An item
 * passes only if it is an IMergedLogbookItem and every registered filter accepts it. Filters are
 * added by RegisterFilter and all dropped by Reset; after either call the typed properties are
 * re-announced. Update forwards new device and logbook data to filters that build their choices
 * from it. ResetFilterCommand resets each filter and then runs the refresh callback supplied by
 * the owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel
{
    public class LogbookFilter : BindableObject
    {
        /// <summary>
        /// Must not be null, because ResetFilter invokes it without a check.
        /// </summary>
        private readonly System.Action refreshAction;
        /// <summary>
        /// Filter checks the filters in registration order. The list can hold several filters of
        /// one type, but the typed properties expose only the first.
        /// </summary>
        private readonly List<IFilterViewModel> filterList = new List<IFilterViewModel>();

        public LogbookFilter(System.Action refreshAction)
        {
            this.refreshAction = refreshAction;
            ResetFilterCommand = new DelegateCommand(ResetFilter);
        }

        /// <summary>
        /// Appends the filter, then raises change notifications for all five typed properties so
        /// bindings pick up the new instance.
        /// </summary>
        internal void RegisterFilter(IFilterViewModel filter)
        {
            // Special handling for component filter.
            // When all components are selected, do not filter for components at all.
            // This is more performant than checking for each log entry in the filter properties
            if (filter.GetType() == typeof(ComponentFilter) && filterList.OfType<ComponentFilter>().Any())
            {
                // Only an existing ComponentFilter set to the FilterAll entry is replaced; a more
                // specific one stays, so both then apply and the properties still return the older
                // one.
                ComponentFilter currentFilter = filterList.OfType<ComponentFilter>().FirstOrDefault();
                // A null filter or null selection counts as not "all", so nothing is removed.
                var allFilteredSelectedComponentFilter = currentFilter?.SelectedComponent?.Name == Resources.FilterAll;

                if (allFilteredSelectedComponentFilter)
                {
                    filterList.Remove(currentFilter);
                }
            }

            filterList.Add(filter);

            // update clients
            OnPropertyChanged(nameof(ComponentFilter));
            OnPropertyChanged(nameof(ComponentTypeFilter));
            OnPropertyChanged(nameof(TargetGroupFilter));
            OnPropertyChanged(nameof(SeverityFilter));
            OnPropertyChanged(nameof(LayerFilter));
        }

        internal void Reset()
        {
            filterList.Clear();

            // update clients
            OnPropertyChanged(nameof(ComponentFilter));
            OnPropertyChanged(nameof(ComponentTypeFilter));
            OnPropertyChanged(nameof(TargetGroupFilter));
            OnPropertyChanged(nameof(SeverityFilter));
            OnPropertyChanged(nameof(LayerFilter));
        }

        /// <summary>
        /// Returns null when no filter of that type is registered, for example after Reset.
        /// </summary>
        public LayerFilter LayerFilter => filterList.OfType<LayerFilter>().FirstOrDefault();
        public ComponentFilter ComponentFilter => filterList.OfType<ComponentFilter>().FirstOrDefault();
        public ComponentTypeFilter ComponentTypeFilter => filterList.OfType<ComponentTypeFilter>().FirstOrDefault();
        public TargetGroupFilter TargetGroupFilter => filterList.OfType<TargetGroupFilter>().FirstOrDefault();
        public SeverityFilter SeverityFilter => filterList.OfType<SeverityFilter>().FirstOrDefault();

        /// <summary>
        /// Stops at the first filter that rejects the item. With no filters registered, every
        /// IMergedLogbookItem passes, and any other object is always hidden.
        /// </summary>
        public bool Filter(object item)
        {
            if (item is IMergedLogbookItem logbookItem)
            {
                foreach (IFilterViewModel filter in this.filterList)
                {
                    if (filter.IsVisible(logbookItem) == false)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public void Update(IDevice device, Contracts.Model.Logbook logbook)
        {
            foreach (IFilterViewModel item in this.filterList)
            {
                // Only filters implementing IDynamicFilterViewModel receive the new data; the
                // others keep their options.
                if (item is IDynamicFilterViewModel dynamicFilter)
                {
                    dynamicFilter.Update(device, logbook);
                }
            }
        }

        public ICommand ResetFilterCommand { get; }

        /// <summary>
        /// Resets each filter's own selection but keeps it registered, unlike Reset. It then runs
        /// refreshAction so the view applies Filter again.
        /// </summary>
        private void ResetFilter()
        {
            foreach (IFilterViewModel item in this.filterList)
            {
                item.Reset();
            }
            refreshAction.Invoke();
        }
    }
}
