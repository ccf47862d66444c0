/*
 * Declares wizard contracts for developer controls. Each control is a wizard entry with Position
 * and SubPosition values and three firmware-based methods: Suitable, Show and Enable. The
 * controller interface refreshes navigation buttons and updates develop controls for a firmware.
 */
using Lanrovel.Engineering.Firmware.Contracts.Model;

namespace Lanrovel.OSLoader.Contracts
{
    public interface IDeveloperControl : IMyWizardEntry
    {
        int Position { get; }
        int SubPosition { get; }

        bool Suitable(IFirmware firmware);
        bool Show(IFirmware firmware);
        void Enable(IFirmware firmware);
    }

    public interface IMyWizardControllerEx
    {
        void RefreshNavigationButtons();
        void UpdateDevelopControls(IFirmware firmware);
    }
}
