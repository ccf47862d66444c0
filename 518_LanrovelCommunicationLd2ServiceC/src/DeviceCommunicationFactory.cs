/*
 * Creates one device communication per injected driver; every instance shares the same settings
 * factory, log, handle factory and the clock fetched once at construction.
 */
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Driver;

public class DeviceCommunicationFactory : IDeviceCommunicationFactory
{
    private readonly IClock clock;

    private readonly IDriver[] drivers;

    private readonly IHandleFactory handleFactory;

    private readonly ILog log;

    private readonly ISettingsFactory settingsFactory;

    public DeviceCommunicationFactory(
        ISettingsFactory settingsFactory, 
        ILog log,
        IHandleFactory handleFactory,
        IClockRepository clocks,
        IEnumerable<IDriver> drivers)
    {
        this.settingsFactory = settingsFactory;
        this.log = log;
        this.handleFactory = handleFactory;
        // Copying the drivers once keeps later calls from re-enumerating the injected sequence.
        this.drivers = drivers.ToArray();

        // This single clock is passed to every DeviceCommunication built below.
        clock = clocks.GetClock(500);
    }

    /// <summary>
    /// Each call builds fresh instances, so repeated calls return distinct objects; no drivers
    /// gives an empty array.
    /// </summary>
    public IDeviceCommunication[] FindAllDeviceCommunications() =>
        drivers.Select(driver => 
            new DeviceCommunication(settingsFactory, driver, log, handleFactory, clock))
            .OfType<IDeviceCommunication>()
            .ToArray();
}
