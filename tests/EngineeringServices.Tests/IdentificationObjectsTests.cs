/*
 * Reads a CANopen firmware version through Fake proxies of the parameter services and expects
 * 0x00030002 to become version 3.2.0.0. A second call, with no device context, the value 1 and a
 * null data source, must report an error.
 */
using System;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Xunit;

[Collection("SystemManager")]
public class IdentificationObjectsTests
{
    /// <summary>
    /// Any call that is not matched answers null (zero for value types), so GetParameter finds a
    /// parameter only for index 0x1018 subindex 3, while Read returns the result for any call.
    /// </summary>
    private static IParameterManager DeviceAnswering(object value)
    {
        var parameterValue = Fake<IParameterValue>.Create((name, args) => name == "get_Value" ? value : null);
        var result = Fake<IParameterResult>.Create((name, args) => name == "get_ParameterValue" ? parameterValue : null);
        var parameter = Fake<IParameter>.Create();
        return Fake<IParameterManager>.Create((name, args) =>
            name == "GetParameter" && ((IndexId)args[1]).Index == 0x1018 && ((IndexId)args[1]).SubIndex == 3 ? parameter
            : name == "Read" ? (object)result : null);
    }

    [Fact]
    public void CanOpenFirmwareVersionIsReadFromTheRevisionObject()
    {
        var objects = new IdentificationObjectsCanOpen
        {
            Context = Fake<IDevice>.Create(),
            ParameterManager = DeviceAnswering(0x00030002u),
        };

        var version = objects.ReadFirmwareVersion(ParameterValueDataSource.Device);

        Assert.False(version.HasError);
        // 0x00030002: the upper half 0x0003 gives major 3 and the lower half 0x0002 gives minor 2.
        Assert.Equal(new Version(3, 2, 0, 0), version.ResultObject);
        Assert.True(new IdentificationObjectsCanOpen { ParameterManager = DeviceAnswering(1u) }.ReadFirmwareVersion(null).HasError);
    }
}
