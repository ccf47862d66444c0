using System;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;

namespace Lanrovel.Oscilloscope2.Common
{
    /// <summary>
    /// A singleton class used to manage global tool settings.
    /// </summary>
    public class GlobalToolSettings
    {
        #region Properties

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static GlobalToolSettings Instance => _instance ?? (_instance = new GlobalToolSettings());

        /// <summary>
        /// Gets or sets a reference to the environment adapter used for accessing the global tool options stored by GlobalToolSettingsPageControl.
        /// Therefore will be set to the environment adapter of the first tool that starts using the global tool settings, normally it will be OscilloscopeControlAdapter.
        /// </summary>
        public IFrameEnvironmentAdapter EnvironmentAdapter { get; set; }

        /// <summary>
        /// Gets or sets the summarization color configuration used for displaying multiple channel cursor representations in a different color.
        /// </summary>
        public SummarizationMethod CursorValuesSummarizationSelection
        {
            get
            {
                // The cache is static. Once loaded, the option is never reread, and while no
                // adapter is set the in-memory value is returned.
                if (EnvironmentAdapter == null || _isLoadedFromConfiguration)
                {
                    return _summarizationMethod;
                }

                try
                {
                    // A missing option defaults to "DeltaY", and any stored text other than
                    // "RootMeanSquare" also means DeltaY. The key must match the one the setter
                    // writes.
                    _summarizationMethod = EnvironmentAdapter.GetGlobalToolOptionValue("Oscilloscope2.Settings.SummarizationSelection", "DeltaY") == "RootMeanSquare"
                        ? SummarizationMethod.RootMeanSquare
                        : SummarizationMethod.DeltaY;
                    _isLoadedFromConfiguration = true;
                    // The first successful read raises the change event, so handlers may run
                    // inside a property get.
                    this.CursorValuesSummarizationSelectionChanged?.Invoke(this, new SummarizationSelectionEventArgs(_summarizationMethod));
                }
                catch (Exception ex)
                {
                    // A failed load is retried on the next read and may report the error again.
                    _isLoadedFromConfiguration = false;
                    EnvironmentAdapter.ShowQuietError("Loading from configuration file failed.", ex);
                }

                return _summarizationMethod;
            }

            set
            {
                // The value is kept in memory even when no adapter exists or saving fails. Because
                // the loaded flag is left unset, a value set before an adapter exists is replaced
                // by the stored option on the first read afterwards.
                _summarizationMethod = value;

                try
                {
                    EnvironmentAdapter?.SetGlobalToolOptionValue("Oscilloscope2.Settings.SummarizationSelection", value == SummarizationMethod.DeltaY
                        ? "DeltaY"
                        : "RootMeanSquare");
                }
                catch (Exception ex)
                {
                    EnvironmentAdapter?.ShowQuietError("Saving to configuration file failed.", ex);
                }

                // Raised on every set, including when the value is unchanged.
                this.CursorValuesSummarizationSelectionChanged?.Invoke(this, new SummarizationSelectionEventArgs(value));
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Gets and sets the summarization selection changed event.
        /// </summary>
        public event EventHandler<SummarizationSelectionEventArgs> CursorValuesSummarizationSelectionChanged;

        #endregion

        #region Fields

        private static GlobalToolSettings _instance;

        private static bool _isLoadedFromConfiguration;

        private static SummarizationMethod _summarizationMethod;

        #endregion
    }
}
