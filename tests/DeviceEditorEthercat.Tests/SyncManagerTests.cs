/*
 * Reads sync manager channels from a connector's host parameters and checks what an absent or
 * unreadable count gives. A second test writes and reads a bitfield inside a byte buffer. The
 * reading test first puts a literal converter for IEC integers into TestLanguageModelManager17,
 * and that converter turns each sub-element's string into a number. The count parameter says how
 * many channel parameters follow it.
 */
using System;
using System.Collections.Generic;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class SyncManagerTests
   {
      /// <summary>
      /// Id of the count parameter; the channel parameters follow it at Count + 1, Count + 2 and so
      /// on.
      /// </summary>
      private const long Count = 0x50000000;

      /// <summary>
      /// Builds a parameter whose sub-elements are looked up by string id. The indexer reads the
      /// dictionary directly, so an id that was not given throws KeyNotFoundException unless the
      /// code asks Contains first.
      /// </summary>
      private static IParameter Sync(params (string id, string value)[] subs)
      {
         var values = new Dictionary<string, string>();
         foreach (var (id, value) in subs)
            values[id] = value;
         var collection = new Mock<IDataElementCollection>();
         collection.Setup(c => c.Contains(It.IsAny<string>())).Returns<string>(values.ContainsKey);
         collection.Setup(c => c[It.IsAny<string>()]).Returns<string>(id => Mock.Of<IDataElement>(e => e.Value == values[id]));
         return Mock.Of<IParameter>(p => p.SubElements == collection.Object);
      }

      /// <summary>
      /// Puts the parameters into a connector's host parameter set; a missing id gives false from
      /// Contains and null from GetParameter.
      /// </summary>
      private static IConnector Connector(Dictionary<long, IParameter> parameters)
      {
         var set = new Mock<IParameterSet>();
         set.Setup(s => s.Contains(It.IsAny<long>())).Returns<long>(parameters.ContainsKey);
         set.Setup(s => s.GetParameter(It.IsAny<long>())).Returns<long>(id => parameters.TryGetValue(id, out IParameter p) ? p : null);
         return Mock.Of<IConnector>(c => c.HostParameterSet == set.Object);
      }

      [Fact]
      public void SyncManagersOfTheHostParametersAreRead()
      {
         TestSystem.Start();
         // The host's literal converter reads IEC integer literals such as 16#26.
         var converter = new Mock<IConverterFromIEC>();
         // value and typeClass only name the out arguments in the setup expression, and the
         // callback assigns the results.
         object value;
         TypeClass typeClass;
         converter.Setup(c => c.GetLiteralValue(It.IsAny<string>(), out value, out typeClass))
            .Callback(new LiteralCallback((string st, out object v, out TypeClass t) =>
            {
               // Worked example: "16#26" loses its three-character prefix and "26" is parsed as
               // hex, giving 38, while "4096" is parsed as decimal; every literal is typed DINT.
               v = st.StartsWith("16#") ? Convert.ToInt64(st.Substring(3), 16) : long.Parse(st);
               t = TypeClass.DINT;
            }));
         // The static field stays set for every later test that asks the language model manager
         // for a converter.
         TestLanguageModelManager17.ConverterFromIEC = converter.Object;

         var full = Sync(("physicalAddress", "4096"), ("length", "128"), ("flagtypedir", "16#26"), ("flagevent", "1"),
            ("flagctrl", "16#64"), ("synctype", "3"), ("flagvirtual", "1"), ("oponly", "1"));
         var plain = Sync(("physicalAddress", "6144"), ("length", "0"), ("flagtypedir", "16#20"), ("flagevent", "0"),
            ("flagctrl", "0"), ("synctype", "4"));
         var channels = SyncManager.GetSyncManagersFromDevice(Connector(new Dictionary<long, IParameter>
         {
            [Count] = Mock.Of<IParameter>(p => p.Value == "2"), [Count + 1] = full, [Count + 2] = plain,
         }));

         // The count "2" yields two channels, read in id order from Count + 1 and Count + 2.
         Assert.Equal(2, channels.Length);
         Assert.Equal((4096u, 128u, (byte)0x26, (byte)1, (byte)0x64, (byte)3, (byte)1, (byte)1),
            (channels[0].uiPhysStartAdr, channels[0].uiLength, channels[0].byFlagTypeDir, channels[0].byFlagEvent, channels[0].byFlagCtrl,
             channels[0].byType, channels[0].byVirtual, channels[0].byOpOnly));
         // The optional virtual and operational-only flags keep their default where the parameter has none.
         Assert.Equal((6144u, (byte)0x20, (byte)4, (byte)0, (byte)0),
            (channels[1].uiPhysStartAdr, channels[1].byFlagTypeDir, channels[1].byType, channels[1].byVirtual, channels[1].byOpOnly));
      }

      /// <summary>
      /// Signature matching GetLiteralValue, so the callback can set both out arguments.
      /// </summary>
      private delegate void LiteralCallback(string st, out object value, out TypeClass typeClass);

      [Fact]
      public void MissingOrUnreadableCountGivesNoSyncManager()
      {
         // A missing count parameter, a count that is not a number, and a null connector each give
         // an empty array rather than an exception.
         Assert.Empty(SyncManager.GetSyncManagersFromDevice(Connector(new Dictionary<long, IParameter>())));
         Assert.Empty(SyncManager.GetSyncManagersFromDevice(Connector(new Dictionary<long, IParameter> { [Count] = Mock.Of<IParameter>(p => p.Value == "two") })));
         Assert.Empty(SyncManager.GetSyncManagersFromDevice(null));
      }

      [Fact]
      public void BitfieldIsWrittenAndReadWithinItsBitsOnly()
      {
         var bits = new PELTELOR.ElreVia.Ethercat.DataType(2, 4);
         byte[] data = { 0xFF, 0x00 };
         // Worked example: 0x0A is 1010, and its low three bits 010 replace bits 4 to 2 of 0xFF
         // (1111 1111), giving 1110 1011.
         PELTELOR.ElreVia.Ethercat.PrmDataUtil.SetValue(data, 0, bits, 0x0A);
         // 0x0A is cut to the three bits 2..4 (010), the bits around them keep their values.
         Assert.Equal(0xEB, data[0]);
         // Reading back bits 2 to 4 gives 010, which is 2.
         Assert.Equal(2, PELTELOR.ElreVia.Ethercat.PrmDataUtil.GetValue(data, 0, bits));
         // Reading at offset 5 of the two-byte buffer gives 0, while writing at offset 2 throws
         // ArgumentOutOfRangeException.
         Assert.Equal(0, PELTELOR.ElreVia.Ethercat.PrmDataUtil.GetValue(data, 5, bits));
         Assert.Throws<ArgumentOutOfRangeException>(() => PELTELOR.ElreVia.Ethercat.PrmDataUtil.SetValue(data, 2, bits, 1));
      }
   }
}
