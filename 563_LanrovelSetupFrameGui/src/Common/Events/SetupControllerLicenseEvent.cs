/*
 * Prism event whose payload is an ILicenseInfo instance handed to each subscriber.
 */
using Lanrovel.Setup.Frame.Contracts.License;
using Prism.Events;

namespace Lanrovel.Setup.Frame.Gui.Common.Events
{
    public class SetupControllerLicenseEvent : PubSubEvent<ILicenseInfo>
    {
    }
}
