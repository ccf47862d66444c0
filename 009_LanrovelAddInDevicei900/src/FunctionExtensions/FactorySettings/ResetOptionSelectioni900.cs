using System;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;

namespace Lanrovel.AddIn.Devicei900.FunctionExtensions.FactorySettings
{
    /// <summary>
    /// Online marks a selection made on the connected device, Offline one for the project alone.
    /// Written from its callers (FactorySettingsTransferi900); no part holds it.
    /// </summary>
    public enum OnlineState
    {
        Online = 0,
        Offline = 1
    }

    /// <summary>
    /// The reset actions chosen on a reset options control, read by FactorySettingsTransferi900.
    /// </summary>
    public class ResetOptionSelectioni900
    {
        public OnlineState AppliedOnlineState { get; set; }

        public bool RemoveProtection { get; set; }

        public bool LoadDefaultSetting { get; set; }

        public bool ApplicationLoadFactorySetting { get; set; }

        public bool SaveUserData { get; set; }

        public bool DeleteLogbook { get; set; }

        public bool EnableInverter { get; set; }
    }

    /// <summary>
    /// A reset options control: the selection it shows, and a notice when it changes.
    /// </summary>
    public interface IResetOptions
    {
        ResetOptionSelectioni900 ResetOptions { get; }

        event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;
    }
}
