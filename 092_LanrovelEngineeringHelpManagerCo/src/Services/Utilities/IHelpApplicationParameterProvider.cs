/*
 * Per-device source of a parameter's technology application id and topic id, which the provider
 * factory keeps in its registration collection.
 */
using System;

using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities
{
    public interface IHelpApplicationParameterProvider
    {
        IDevice Device { get; }

        String GetTechApplicationId(IParameter parameter);

        Int32 GetTopicId(IParameter parameter);
    }
}
