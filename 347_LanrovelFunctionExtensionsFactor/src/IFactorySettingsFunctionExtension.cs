using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Engineering.ComponentModel;


namespace Lanrovel.FunctionExtensions.FactorySettings
{
    /// <summary>
    /// Function extension that allows to restore the factory setting on a device.
    /// By default, all device parameters are going to reset.
    /// The option control allows to exclude (reset=no) specific settings.
    /// </summary>
    public interface IFactorySettingsFunctionExtension
    {
        #region public properties
        /// <summary>
        /// PropertyInfo that indicates that the function is available/executable. The function has to be marked by an attribute.
        /// e.g.
        /// [Availability(typeof(IFactorySettingsFunctionExtension), "CanFactorySettings")]
        /// static IFunction.FactorySetting() { ...
        /// </summary>
        bool CanFactorySettings { get;  }

        /// <summary>
        /// PropertyInfo that indicates that the function is available/executable offline. The function has to be marked by an attribute.
        /// e.g.
        /// [AvailabilityOffline(typeof(IFactorySettingsFunctionExtension), "CanFactorySettingsOffline")]
        /// static IFunction.FactorySetting() { ...
        /// </summary>
        bool CanFactorySettingsOffline { get;  }

        /// <summary>
        /// Control for advanced settings
        /// </summary>
        Control GetResetOptionControl { get; }
        #endregion

        #region public event
        /// <summary>
        /// e.g. event to enable/disable the start and close buttons
        /// </summary>
        event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
        #endregion
    }
}
