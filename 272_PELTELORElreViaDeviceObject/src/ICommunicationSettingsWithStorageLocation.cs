/*
 * Extends communication settings with a choice of storage place: paired Set/Get methods for
 * gateway, address and login prompt, plus the project-level settings exposed as a separate view.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
    [ReleasedInterfaceAttribute]
    public interface ICommunicationSettingsWithStorageLocation : ICommunicationSettings
    {
        bool SaveLocally { get; set; }

        void SetLocalCommunicationSettings(Guid guidGateway, IDeviceAddress address);
        bool GetLocalCommunicationSettings(out Guid guidGateway, out IDeviceAddress address);

        void SetLocalPromptAtLogin(bool bPromptAtLogin);
        bool GetLocalPromptAtLogin(out bool bPromptAtLogin);

        ICommunicationSettings ProjectCommunicationSettings { get; }
    }
}
