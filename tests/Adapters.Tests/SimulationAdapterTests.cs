/*
 * Exercises the simulation adapter with device descriptions parsed from inline LXD XML. Each test
 * reads the XML with LXDReader and creates a simulated device with id "1". It then opens the only
 * channel and finds the device as its only connection before reading and writing codes. The
 * descriptions give each code a data type, a default and, for the float codes, limits or a display
 * factor. ShutDown runs in finally, so the adapter is shut down even when an assertion fails.
 */
using System.IO;
using System.Linq;
using System.Xml;
using DorsaVo;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Xunit;

namespace Adapters.Tests
{
  public class SimulationAdapterTests
  {
    /// <summary>
    /// Code 3 is an INTEGER_32 with default 42, which is the value the first read returns.
    /// </summary>
    private const string DeviceLxd =
      "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Device><CodeList>" +
      "<Code Number=\"3\"><DataType Value=\"INTEGER_32\"/><Default Value=\"42\"/></Code>" +
      "</CodeList></Device></DorsaVo>";

    // The simulated device answers a code with the default of its description, keeps what is
    // written to it, and refuses a value of another type than the description's.
    [Fact]
    public void SimulatedDeviceAnswersReadsAndWritesOfItsCodes()
    {
      LXD lxd;
      using (var reader = XmlReader.Create(new StringReader(DeviceLxd)))
      {
        lxd = new LXDReader().Read(reader);
      }

      var adapter = new CommunicationAdapterSimulation();
      try
      {
        // The id "1" passed here comes back as the connection's Id.
        adapter.CreateDevice("1", lxd.Device);
        var channel = adapter.SearchAvailableChannels().Single();
        Assert.True(adapter.Open(channel).ResultObject);
        var connection = adapter.SearchAvailableConnections(channel).Single();
        Assert.Equal("1", connection.Id);

        // Code 3 is addressed by its number, with 0 as the next argument, as an Int32 of size 4.
        var code = adapter.CreateItemDefinitionByCode(connection, 3, 0, ItemDataType.Int32, 4).ResultObject;
        Assert.Equal(42, adapter.Read(channel, code).ResultObject);
        Assert.False(adapter.Write(channel, code, 7).HasError);
        Assert.Equal(7, adapter.Read(channel, code).ResultObject);
        // The string "7" does not match the INTEGER_32 type, so the write reports an error. The
        // read after it still gives 7, so the refused write left the stored value unchanged.
        Assert.True(adapter.Write(channel, code, "7").HasError);
        Assert.Equal(7, adapter.Read(channel, code).ResultObject);
      }
      finally
      {
        adapter.ShutDown();
      }
    }

    /// <summary>
    /// Code 4 has limits from 0.5 to 10.5. Code 5 has default 25 and a display factor of 10 over 1.
    /// </summary>
    private const string FloatLxd =
      "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Device><CodeList>" +
      "<Code Number=\"4\"><DataType Value=\"FLOAT_32\"/><Default Value=\"1\"/><Limits LowLimit=\"0.5\" HighLimit=\"10.5\"/></Code>" +
      "<Code Number=\"5\"><DataType Value=\"FLOAT_32\"/><Default Value=\"25\"/><DisplayFactor Numerator=\"10\" Denominator=\"1\"/></Code>" +
      "</CodeList></Device></DorsaVo>";

    // A float code keeps its fractions: a fractional value is written within fractional limits,
    // and a display factor that gives 2.5 in device units does not round it to 2.
    [Fact]
    public void SimulatedDeviceKeepsTheFractionsOfFloatCodes()
    {
      LXD lxd;
      using (var reader = XmlReader.Create(new StringReader(FloatLxd)))
      {
        lxd = new LXDReader().Read(reader);
      }

      var adapter = new CommunicationAdapterSimulation();
      try
      {
        adapter.CreateDevice("1", lxd.Device);
        var channel = adapter.SearchAvailableChannels().Single();
        Assert.True(adapter.Open(channel).ResultObject);
        var connection = adapter.SearchAvailableConnections(channel).Single();

        var limited = adapter.CreateItemDefinitionByCode(connection, 4, 0, ItemDataType.Float, 4).ResultObject;
        // 2.5 lies between 0.5 and 10.5, so the write succeeds, and the read returns 2.5f rather
        // than a rounded whole number.
        Assert.False(adapter.Write(channel, limited, 2.5f).HasError);
        Assert.Equal(2.5f, adapter.Read(channel, limited).ResultObject);
        var scaled = adapter.CreateItemDefinitionByCode(connection, 5, 0, ItemDataType.Float, 4).ResultObject;
        // The default 25 with factor 10/1 reads as 25 / 10 = 2.5 in device units, and the float
        // keeps the .5.
        Assert.Equal(2.5f, adapter.Read(channel, scaled).ResultObject);
      }
      finally
      {
        adapter.ShutDown();
      }
    }
  }
}
