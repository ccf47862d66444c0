using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using System;
using System.Linq;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter
{
    /// <summary>
    ///     Implements the functionality of the Component filter.
    /// </summary>
    public class ComponentFilter : FilterBase, IFilterViewModel
    {
        private readonly Component allComponentsFilterItem;

        private readonly Component cmpOpcuaFilterItem;

        private readonly ILogbookViewModel logbookViewModel;

        private readonly ModuleInformation moduleInformation;

        private Component selectedComponent;

        /// <summary>
        ///     The constructor.
        /// </summary>
        /// <param name="logbookViewModel">The LogbookViewModel for referencing.</param>
        /// <param name="moduleInformation">The current ModuleInformation.</param>
        public ComponentFilter(ILogbookViewModel logbookViewModel, ModuleInformation moduleInformation) :
                               base(logbookViewModel.InitialSettings)
        {
            this.logbookViewModel = logbookViewModel;
            this.moduleInformation = moduleInformation;
            // The "All" entry is matched by Equals in IsVisible, so it must remain this one
            // instance.
            allComponentsFilterItem = new Component(Resources.FilterAll, 0);

            // The component named in the initial settings is preselected only if it exists in the
            // uploaded module information; otherwise the filter starts at "All".
            if (FilterSettings?.ComponentName != null && moduleInformation?.Components != null)
            {
                // Try to find the component with the desired name
                var foundComponent = moduleInformation.Components.FirstOrDefault((item) => item.Name == FilterSettings.ComponentName);
                if (foundComponent != null)
                {
                    cmpOpcuaFilterItem = foundComponent;
                }
            }
            Initialize();
        }

        /// <summary>
        ///     Gets the list of possible Components.
        /// </summary>
        public ObservableCollection<Component> Components { get; } = new ObservableCollection<Component>();

        /// <summary>
        ///     Gets or sets the currently selected Component.
        /// </summary>
        public Component SelectedComponent
        {
            get
            {
                return selectedComponent;
            }
            set
            {
                selectedComponent = value;
                OnPropertyChanged("SelectedComponent");
                logbookViewModel.RefreshItems();
                // Any change made by the user ends the initial settings phase, so later filters
                // are no longer preset.
                logbookViewModel.ResetInitialSettings();
            }
        }

        /// <summary>
        ///     Checks if an item should be visible by checking if the item belongs to the selected Component.
        /// </summary>
        /// <returns>True, if the item should be visible.</returns>
        public bool IsVisible(IMergedLogbookItem mergedLogbookItem)
        {
            // A null selection hides every entry, whereas the "All" entry shows every entry,
            // including those with no component.
            if (mergedLogbookItem == null || SelectedComponent == null)
            {
                return false;
            }

            if (SelectedComponent.Equals(allComponentsFilterItem))
            {
                return true;
            }

            if (mergedLogbookItem.Component == null)
            {
                return false;
            }

            // Components are matched by InstanceId, not by name or by reference.
            return SelectedComponent.InstanceId == mergedLogbookItem.Component.InstanceId;
        }

        /// <summary>
        ///     Resets the selected filter to all modules.
        /// </summary>
        public void Reset()
        {
            SelectedComponent = allComponentsFilterItem;
        }

        private void Initialize()
        {
            Components.Clear();
            Components.Add(allComponentsFilterItem);

            List<Component> components = new List<Component>();
            if (moduleInformation != null)
            {
                // The module information may be null, but if it is present its Components list is
                // expected to be non-null.
                foreach (Component component in moduleInformation.Components)
                {
                    components.Add(component);
                }
            }
            // Components are sorted by name, ignoring case, after the "All" entry, which always
            // stays first.
            components.Sort((c1, c2) => { return string.Compare(c1.Name, c2.Name, StringComparison.OrdinalIgnoreCase); });

            foreach (Component component in components)
            {
                Components.Add(component);
            }

            if (cmpOpcuaFilterItem != null)
            {
                // The field is assigned directly so that initialization neither refreshes the view
                // nor resets the initial settings.
                selectedComponent = cmpOpcuaFilterItem;
            }
            else
            {
                selectedComponent = allComponentsFilterItem;
            }
        }
    }
}
