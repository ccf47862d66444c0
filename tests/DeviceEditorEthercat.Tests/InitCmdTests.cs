/*
 * Deserializes EtherCAT init commands from XML into ECatCmdType and checks what the ECatCmd view
 * reports, once for a command addressed by Adp and Ado and once for a command addressed logically
 * by Addr.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class InitCmdTests
   {
      /// <summary>
      /// The XmlRootAttribute lets the serializer accept the root element InitCmd for ECatCmdType;
      /// the result is then wrapped in an ECatCmd.
      /// </summary>
      private static ECatCmd Read(string xml) =>
         new ECatCmd((ECatCmdType)new XmlSerializer(typeof(ECatCmdType), new XmlRootAttribute("InitCmd")).Deserialize(new StringReader(xml)));

      [Fact]
      public void InitCommandOfTheConfigurationIsReadThroughTheView()
      {
         IECatCmd cmd = Read("<InitCmd><Comment>set alias</Comment><Transition>IB</Transition><Transition>PS</Transition>"
            + "<BeforeSlave>true</BeforeSlave><Cmd>2</Cmd><Adp>1001</Adp><Ado>288</Ado><Data>0201</Data><Cnt>1</Cnt><Retries>3</Retries>"
            + "<Validate><Data>04</Data><Timeout>100</Timeout></Validate></InitCmd>");

         // The two Transition elements come back in document order.
         Assert.Equal(new[] { ECatCmdTransition.IB, ECatCmdTransition.PS }, cmd.Transitions.ToArray());
         Assert.True(cmd.AdpSpecified && cmd.BeforeSlave && cmd.CntSpecified && cmd.RetriesSpecified);
         Assert.False(cmd.LogicalAddressing);
         Assert.Equal((1001, 288, 3), (cmd.Adp, cmd.Ado, cmd.Retries));
         // The hex text "0201" becomes the bytes 2 and 1, and with Data given but no DataLength
         // element, DataLength reads 0.
         Assert.Equal(new byte[] { 2, 1 }, cmd.Data.ToArray());
         Assert.Equal(0, cmd.DataLength);
         Assert.Equal(new byte[] { 4 }, cmd.Validate.Data.ToArray());
         // A Validate without DataMask reports a null mask.
         Assert.Null(cmd.Validate.DataMask);
         Assert.Equal(100, cmd.Validate.Timeout);

         // With Addr instead of Adp and Ado the view reports logical addressing; without Data the
         // Data list is empty rather than null, and without Validate the view's Validate is null.
         IECatCmd logical = Read("<InitCmd><Transition>SO</Transition><Cmd>12</Cmd><Addr>65536</Addr><DataLength>4</DataLength></InitCmd>");
         Assert.True(logical.LogicalAddressing);
         Assert.False(logical.AdpSpecified || logical.RetriesSpecified);
         Assert.Equal((65536, 4, 0), (logical.Addr, logical.DataLength, logical.Data.Count));
         Assert.Null(logical.Validate);
      }
   }
}
