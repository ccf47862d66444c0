/*
 * Filters logbook entries by target group. The list of choices starts with a built "All" group
 * numbered 0, followed by the groups of the configuration. An entry's group number is first
 * translated through the configuration's mapping when the mapping contains it, and then compared
 * with the selected group's number. Each assignment to SelectedTargetGroup, including the one
 * Reset makes, refreshes the logbook view and then clears its initial settings.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter
{
    /// <summary>
    ///     Implements the functionality of the Target Group filter: "All" or one target group of the
    ///     device, an entry's group number translated through the device's mapping first.
    /// </summary>
    public class TargetGroupFilter : FilterBase, IFilterViewModel
    {
        private readonly ILogbookViewModel logbookViewModel;

        /// <summary>
        /// Supplies the list of groups when the filter is built and the number mapping on every
        /// IsVisible call.
        /// </summary>
        private readonly TargetGroupsConfiguration targetGroupsConfiguration;

        /// <summary>
        /// The "All" choice. IsVisible recognizes it through Equals against this instance before
        /// any number is compared.
        /// </summary>
        private readonly TargetGroup allTargetGroups;

        private TargetGroup selectedTargetGroup;

        public TargetGroupFilter(ILogbookViewModel logbookViewModel, TargetGroupsConfiguration targetGroupsConfiguration) :
                                 base(logbookViewModel.InitialSettings)
        {
            this.logbookViewModel = logbookViewModel;
            this.targetGroupsConfiguration = targetGroupsConfiguration;
            allTargetGroups = new TargetGroup(0, Resources.FilterAll);
            TargetGroups.Add(allTargetGroups);
            foreach (var targetGroup in targetGroupsConfiguration.TargetGroups)
            {
                TargetGroups.Add(targetGroup);
            }

            // Sets the backing field, so construction causes no refresh.
            selectedTargetGroup = allTargetGroups;
        }

        /// <summary>
        ///     Gets the list of possible target groups, "All" first.
        /// </summary>
        public ObservableCollection<TargetGroup> TargetGroups { get; } = new ObservableCollection<TargetGroup>();

        /// <summary>
        ///     Gets or sets the currently selected target group.
        /// </summary>
        public TargetGroup SelectedTargetGroup
        {
            get
            {
                return selectedTargetGroup;
            }
            set
            {
                selectedTargetGroup = value;
                OnPropertyChanged("SelectedTargetGroup");
                logbookViewModel.RefreshItems();
                logbookViewModel.ResetInitialSettings();
            }
        }

        public bool IsVisible(IMergedLogbookItem mergedLogbookItem)
        {
            if (mergedLogbookItem == null || SelectedTargetGroup == null)
            {
                return false;
            }

            // Whether another group counts as "All" here depends on TargetGroup.Equals.
            if (SelectedTargetGroup.Equals(allTargetGroups))
            {
                return true;
            }

            // Past "All", an entry without an Item can match no group.
            if (mergedLogbookItem.Item == null)
            {
                return false;
            }

            // For example, if the mapping contains 5 and GetTargetGroup(5) returns 2, the entry
            // shows when group 2 is selected. A number the mapping lacks is compared unchanged.
            var number = mergedLogbookItem.Item.TargetGroup;
            if (targetGroupsConfiguration.TargetGroupMapping.Contains(number))
            {
                number = targetGroupsConfiguration.TargetGroupMapping.GetTargetGroup(number);
            }

            return number == SelectedTargetGroup.Number;
        }

        public void Reset()
        {
            // Goes through the setter, so a reset also refreshes the view and clears the initial
            // settings.
            SelectedTargetGroup = allTargetGroups;
        }
    }
}
