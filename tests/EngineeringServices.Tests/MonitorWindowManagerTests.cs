/*
 * Registers the monitor window module with two fakes: a project manager that always hands out one
 * MonitorDataElement, and a parameter manager that resolves parameters by Id. A device must start
 * with no monitor parameters. Setting two of them must keep their order and raise
 * MonitorParametersChanged once. Exporting must write both parameters as codes into an XML file.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.MonitorWindowManager;
using Lanrovel.Model.Device;
using Xunit;

[Collection("SystemManager")]
public class MonitorWindowManagerTests
{
    /// <summary>
    /// Only the Id, DisplayName and FullName getters answer; every other member of the fake returns
    /// null.
    /// </summary>
    private static IParameter Parameter(ParameterId id, string name) =>
        Fake<IParameter>.Create((member, args) => member == "get_Id" ? id : member == "get_DisplayName" || member == "get_FullName" ? name : null);

    [Fact]
    public void StoredMonitorParametersAreReturnedAndExported()
    {
        var speed = Parameter(new CodeId(51, 0), "Speed");
        var current = Parameter(new IndexId(0x2D88, 0), "Current");
        var dataElement = new MonitorDataElement();
        SystemManager.Initialize().Add(new MonitorWindowModule());
        SystemManager.Startup();
        SystemManager.RegisterInstance(Fake<IProjectManager>.Create((member, args) => member == "GetDataElement" ? dataElement : null));
        SystemManager.RegisterInstance(Fake<ILxdDescriptionManager>.Create());
        SystemManager.RegisterInstance(Fake<IParameterManager>.Create((member, args) =>
            member == "GetParameter" ? new[] { speed, current }.First(p => p.Id.Equals(args[1])) : null));
        var device = Fake<IDevice>.Create();
        var manager = (MonitorWindowManagerImplementation)SystemManager.GetService<IMonitorWindowManager>();

        Assert.Empty(manager.GetMonitorParameters(device));
        int changes = 0;
        manager.MonitorParametersChanged += (s, e) => changes++;
        manager.SetMonitorParameters(device, new ReadOnlyCollection<IParameter>(new[] { current, speed }));

        Assert.Equal(new[] { current, speed }, manager.GetMonitorParameters(device));
        Assert.Equal(1, changes);
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        try
        {
            manager.ExportMonitorConfiguration(file, device);
            var text = File.ReadAllText(file);
            // The index id 0x2D88 appears as its decimal value: 2*4096 + 13*256 + 8*16 + 8 =
            // 11656.
            Assert.Contains("Code=\"11656\"", text);
            Assert.Contains("Code=\"51\"", text);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
