/*
 * Read-only help request: topic id, module, device, application and library file URLs, caller kind
 * and a validity flag.
 */
using System;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services
{
    public interface IHelpProvider
    {
        Int32 TopicId { get; }

        String ModuleFileUrl { get; }

        String DeviceFileUrl { get; }

        String ApplicationFileUrl { get; }

        String LibFileUrl { get; }

        HelpCaller GetHelpCaller { get; }

        Boolean IsValid { get; }
    }
}
