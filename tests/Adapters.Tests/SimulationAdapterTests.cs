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
        adapter.CreateDevice("1", lxd.Device);
        var channel = adapter.SearchAvailableChannels().Single();
        Assert.True(adapter.Open(channel).ResultObject);
        var connection = adapter.SearchAvailableConnections(channel).Single();
        Assert.Equal("1", connection.Id);

        var code = adapter.CreateItemDefinitionByCode(connection, 3, 0, ItemDataType.Int32, 4).ResultObject;
        Assert.Equal(42, adapter.Read(channel, code).ResultObject);
        Assert.False(adapter.Write(channel, code, 7).HasError);
        Assert.Equal(7, adapter.Read(channel, code).ResultObject);
        Assert.True(adapter.Write(channel, code, "7").HasError);
        Assert.Equal(7, adapter.Read(channel, code).ResultObject);
      }
      finally
      {
        adapter.ShutDown();
      }
    }
  }
}
