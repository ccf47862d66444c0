using System;
using System.IO;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class EditorPlugInTests
   {
      static EditorPlugInTests()
      {
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.DeviceEditorEthercat");
      }

      [Theory]
      [InlineData("{A1ADFFA9-28CB-44d1-9528-C0F208F82EF3}", "PELTELOR.ElreVia.Ethercat.EthercatEditorFactory")]
      [InlineData("{08B707CA-9525-4a82-B9AA-AB030F3A4CA7}", "PELTELOR.ElreVia.Ethercat.FSoEEditorFactory")]
      [InlineData("{6AC51038-26C6-45cf-AE84-8BAD4908AB05}", "PELTELOR.ElreVia.Ethercat.EL6224.EL6224EditorFactory")]
      [InlineData("{CE8290E4-B939-46EE-A028-21B36F21C08C}", "PELTELOR.ElreVia.Ethercat.IO_Link_Gateways.EnIIoLinkOptionEditorFactory")]
      [InlineData("{3992C588-7BDB-4A7C-908D-F444808D8CD2}", "PELTELOR.ElreVia.Ethercat.Import.EthercatDeviceDescriptionConverterFactory")]
      [InlineData("{7FCAC9A3-5A17-46B3-8519-BC2F1B0DA25E}", "PELTELOR.ElreVia.Ethercat.EthercatDeviceDescriptionConverter")]
      [InlineData("{EBA7F20C-EDE3-464e-A642-346E73B1E79E}", "PELTELOR.ElreVia.Ethercat.UpdateParameterFactory")]
      [InlineData("{4F4611EE-4A7F-4d83-B59B-AD0469B2E32B}", "PELTELOR.ElreVia.Ethercat.ExportXML")]
      public void TheComponentManagerCreatesTheEditorPlugIns(string stTypeGuid, string stClass)
      {
         // Compares the full type name exactly, so an instance of a subclass or wrapper would
         // fail.
         object plugIn = ComponentManager.Singleton.CreateInstance(new Guid(stTypeGuid));
         Assert.Equal(stClass, plugIn.GetType().FullName);
      }

      /// <summary>
      /// Two Device elements in the one declared group, the first also with a sync manager, so the
      /// import must yield two descriptions.
      /// </summary>
      private const string Esi = @"<?xml version='1.0'?>
<EtherCATInfo>
  <Vendor><Id>#x2</Id><Name>Test Vendor</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>Terminals</Type><Name>Terminals</Name></Group></Groups>
    <Devices>
      <Device Physics='YY'>
        <Type ProductCode='#x03ea3052' RevisionNo='#x00100000'>EL1002</Type>
        <Name>EL1002 2Ch. Dig. Input</Name>
        <GroupType>Terminals</GroupType>
        <Sm StartAddress='#x1000' ControlByte='#x00' Enable='1'>Inputs</Sm>
      </Device>
      <Device Physics='YY'>
        <Type ProductCode='#x0bba3052' RevisionNo='#x00100000'>EL3002</Type>
        <Name>EL3002 2Ch. Ana. Input</Name>
        <GroupType>Terminals</GroupType>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

      [Fact]
      public void AnEsiFileIsReadIntoOneDeviceDescriptionPerDevice()
      {
         TestSystem.Start();
         // A bare mock, so any literal conversion during the import gets Moq defaults. The
         // property is static and keeps this value for later tests.
         TestLanguageModelManager17.ConverterFromIEC = Mock.Of<IConverterFromIEC>();
         // The "N" format gives 32 hex digits without dashes, so every run gets its own file name.
         string stFile = Path.Combine(Path.GetTempPath(), "EcTest_" + Guid.NewGuid().ToString("N") + ".xml");
         File.WriteAllText(stFile, Esi, Encoding.UTF8);
         // The error list is static, so it is cleared before the import so that the empty check
         // below sees only this import's errors.
         TestMessageServiceWithKeys.Errors.Clear();
         try
         {
            var converter = (IDeviceDescriptionConverter)ComponentManager.Singleton.CreateInstance(new Guid("{7FCAC9A3-5A17-46B3-8519-BC2F1B0DA25E}"));
            using (Stream stream = File.OpenRead(stFile))
            {
               // The stream is disposed before the finally block, so the file is closed when it is
               // deleted.
               Assert.True(converter.Import(stream, stFile));
            }
            Assert.Equal(2, converter.DeviceDescriptionCount);
            Assert.Empty(TestMessageServiceWithKeys.Errors);
         }
         finally
         {
            File.Delete(stFile);
         }
      }

      [Fact]
      public void AFileThatIsNoEsiGivesNoDeviceDescription()
      {
         TestSystem.Start();
         string stFile = Path.Combine(Path.GetTempPath(), "EcTest_" + Guid.NewGuid().ToString("N") + ".xml");
         TestLanguageModelManager17.ConverterFromIEC = Mock.Of<IConverterFromIEC>();
         // Well-formed XML with a different root element, so the converter must reject the file's
         // content rather than fail to parse it.
         File.WriteAllText(stFile, "<EtherCATDict/>", Encoding.UTF8);
         try
         {
            var converter = (IDeviceDescriptionConverter)ComponentManager.Singleton.CreateInstance(new Guid("{7FCAC9A3-5A17-46B3-8519-BC2F1B0DA25E}"));
            using (Stream stream = File.OpenRead(stFile))
            {
               // The return value is not checked here; the outcome is judged by the count and the
               // single message below.
               converter.Import(stream, stFile);
            }
            Assert.Equal(0, converter.DeviceDescriptionCount);
            // The converter reports that a dictionary file is no device description.
            Assert.Single(((IDeviceDescriptionConverterMessages)converter).Messages);
         }
         finally
         {
            File.Delete(stFile);
         }
      }
   }
}
