using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.WpfInfrastructure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter
{
    /// <summary>
    ///     Implements the functionality of the Component Type filter.
    /// </summary>
    public class ComponentTypeFilter : BindableObject, IFilterViewModel
    {
        private readonly ComponentType allComponentTypesFilterItem;

        private readonly ILogbookViewModel logbookViewModel;

        private readonly IEnumerable<ComponentType> componentTypes;

        private ComponentType selectedComponentType;

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="logbookViewModel">The LogbookViewModel for referencing.</param>
        /// <param name="componentTypes">The current ComponentTypes.</param>
        public ComponentTypeFilter(ILogbookViewModel logbookViewModel, IEnumerable<ComponentType> componentTypes)
        {
            this.logbookViewModel = logbookViewModel;
            this.componentTypes = componentTypes;
            // This instance is the one compared against in IsVisible, so the "All" entry is
            // recognized by Equals rather than by Id 0.
            allComponentTypesFilterItem = new ComponentType(0, Resources.FilterAll);

            Initialize();
        }

        /// <summary>
        ///     Gets the list of possible Component Types.
        /// </summary>
        public ObservableCollection<ComponentType> ComponentTypes { get; } = new ObservableCollection<ComponentType>();

        /// <summary>
        ///     Gets or sets the currently selected component type.
        /// </summary>
        public ComponentType SelectedComponentType
        {
            get
            {
                return selectedComponentType;
            }
            set
            {
                selectedComponentType = value;
                OnPropertyChanged("SelectedComponentType");
                logbookViewModel.RefreshItems();
                logbookViewModel.ResetInitialSettings();
            }
        }

        /// <summary>
        ///     Checks if an item should be visible by checking if the item belongs to the selected ComponentType.
        /// </summary>
        /// <returns>True, if the item should be visible.</returns>
        public bool IsVisible(IMergedLogbookItem mergedLogbookItem)
        {
            if (mergedLogbookItem == null || SelectedComponentType == null)
            {
                return false;
            }

            if (SelectedComponentType.Equals(allComponentTypesFilterItem))
            {
                return true;
            }

            if (mergedLogbookItem.Component == null)
            {
                return false;
            }

            // Items are matched when the component's Type equals the selected type's Id; entries
            // without a component are hidden unless "All" is selected.
            return mergedLogbookItem.Component.Type == SelectedComponentType.Id;
        }

        /// <summary>
        ///     Resets the selected filter to all modules.
        /// </summary>
        public void Reset()
        {
            SelectedComponentType = allComponentTypesFilterItem;
        }

        private void Initialize()
        {
            ComponentTypes.Clear();
            ComponentTypes.Add(allComponentTypesFilterItem);

            List<ComponentType> compTypes = new List<ComponentType>();

            // componentTypes must not be null, because the loop enumerates it without a check.
            foreach (ComponentType componentType in componentTypes)
            {
                compTypes.Add(componentType);
            }

            // The types are sorted by name, ignoring case; "All" is added before sorting, so it
            // always stays first.
            compTypes.Sort((c1, c2) => { return string.Compare(c1.Name, c2.Name, StringComparison.OrdinalIgnoreCase); });

            foreach (ComponentType cmpType in compTypes)
            {
                ComponentTypes.Add(cmpType);
            }

            // The field is set directly so that building the list neither refreshes the view nor
            // clears the initial settings.
            selectedComponentType = allComponentTypesFilterItem;
        }
    }
}
