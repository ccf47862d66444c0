using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View;
using Lanrovel.Engineering.WpfInfrastructure;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter
{
    /// <summary>
    ///     Base class for all filters
    /// </summary>
    public abstract class FilterBase : BindableObject
    {
        internal FilterBase(FilterSettings filterSettings)
        {
            // The settings may be null; each filter then starts with its "All" selection.
            FilterSettings = filterSettings;
        }

        /// <summary>
        ///     Gets or sets the initial filter settings.
        /// </summary>
        /// <remarks>
        ///     This is an optional feature. It may not have been set for some filters, in which case the value is null.
        /// </remarks>
        public FilterSettings FilterSettings { get; private set; }

        /// <summary>
        ///     Resets the initial settings to null so that we won't go through initialization next time
        /// </summary>
        /// <remarks>
        ///     Call when the first time the filter is changed manually, to avoid a deadlock situation where the filter's
        ///     selected value can't be changed.
        /// </remarks>
        public void ResetFilterSettings()
        {
            // This clears only this filter's copy. The view model's InitialSettings is reset
            // separately, through ResetInitialSettings.
            FilterSettings = null;
        }
    }
}
