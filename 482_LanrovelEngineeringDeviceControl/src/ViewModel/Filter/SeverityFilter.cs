/*
 * Filters logbook entries by severity. The choices are "All" followed by the names of the Severity
 * enum, and an entry passes when its severity, cast to Severity and turned into its name, equals
 * the selected string. Each assignment to SelectedSeverity, including the one Reset makes, raises
 * the property change, asks the logbook view model to refresh its items and then clears its
 * initial settings.
 */
using System;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.Properties;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter
{
    /// <summary>
    ///     Implements the functionality of the Severity filter: "All" or one severity of the entries.
    /// </summary>
    public class SeverityFilter : FilterBase, IFilterViewModel
    {
        /// <summary>
        /// The view model that is refreshed on every change of selection; its InitialSettings also
        /// go to FilterBase.
        /// </summary>
        private readonly ILogbookViewModel logbookViewModel;

        private string selectedSeverity;

        public SeverityFilter(ILogbookViewModel logbookViewModel) :
                              base(logbookViewModel.InitialSettings)
        {
            this.logbookViewModel = logbookViewModel;
            // "All" goes in at index 0, so it comes before the enum names.
            Severities.Add(Resources.FilterAll);
            foreach (var severity in Enum.GetNames(typeof(Severity)))
            {
                Severities.Add(severity);
            }

            // Sets the backing field rather than the property, so construction triggers no refresh
            // and no reset of the initial settings.
            selectedSeverity = Resources.FilterAll;
        }

        /// <summary>
        ///     Gets the list of possible severities, "All" first.
        /// </summary>
        public ObservableCollection<string> Severities { get; } = new ObservableCollection<string>();

        /// <summary>
        ///     Gets or sets the currently selected severity.
        /// </summary>
        public string SelectedSeverity
        {
            get
            {
                return selectedSeverity;
            }
            set
            {
                selectedSeverity = value;
                OnPropertyChanged("SelectedSeverity");
                // The refresh runs before the initial settings are cleared.
                logbookViewModel.RefreshItems();
                logbookViewModel.ResetInitialSettings();
            }
        }

        public bool IsVisible(IMergedLogbookItem mergedLogbookItem)
        {
            // A null entry or a null selection hides the entry.
            if (mergedLogbookItem == null || SelectedSeverity == null)
            {
                return false;
            }

            if (SelectedSeverity == Resources.FilterAll)
            {
                return true;
            }

            // A severity value with no named Severity member turns into its digits through
            // ToString, so it matches no choice; an entry without an Item is hidden.
            return mergedLogbookItem.Item != null && ((Severity)mergedLogbookItem.Item.Severity).ToString() == SelectedSeverity;
        }

        public void Reset()
        {
            // Goes through the setter, so a reset also refreshes the view.
            SelectedSeverity = Resources.FilterAll;
        }
    }
}
