using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace UtilitiesPlugin.Tests
{
   public class UtilitiesPluginTests
   {
      private static readonly IObjectManager ObjectMgr;

      static UtilitiesPluginTests()
      {
         // The host loads the plug-in by its assembly name.
         Assembly.Load("Lanrovel.PlcDesigner.Utilities.Plugin");
         ComponentManager.Singleton.CreateSystemInstances();
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
      }

      private static ILanrovelUtilities Utilities => ComponentManager.Singleton.GetSystemInstance<ILanrovelUtilities>();

      // Object names are unique per host (top level device), and IEC names ignore case: a name taken
      // under one controller is free under another, and a taken one gets the next "_n" suffix.
      [Fact]
      public void ObjectNamesAreUniquePerHostIgnoringCase()
      {
         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         Guid plc1 = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(), "Plc1", -1);
         Guid app1 = ObjectMgr.AddObject(nHandle, plc1, Guid.NewGuid(), Mock.Of<IObject>(), "App", -1);
         ObjectMgr.AddObject(nHandle, app1, Guid.NewGuid(), Mock.Of<IObject>(), "Motor", -1);
         ObjectMgr.AddObject(nHandle, app1, Guid.NewGuid(), Mock.Of<IObject>(), "motor_1", -1);
         Guid plc2 = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(), "Plc2", -1);

         IMetaObjectStub host1 = ObjectMgr.GetMetaObjectStub(nHandle, plc1);
         IMetaObjectStub host2 = ObjectMgr.GetMetaObjectStub(nHandle, plc2);

         Assert.Equal("MOTOR_2", Utilities.CreateUniqueObjectName(nHandle, "MOTOR", host1));
         Assert.Equal("MOTOR", Utilities.CreateUniqueObjectName(nHandle, "MOTOR", host2));
         Assert.False(Utilities.CheckUniqueObjectName(nHandle, "mOtOr", host1));
         Assert.True(Utilities.CheckUniqueObjectName(nHandle, "mOtOr", host2));
      }

      // The CRC-32 of "123456789" is 0xCBF43926; byte arrays handed in as a list are one stream.
      [Fact]
      public void Crc32OfByteArraysIsTheKnownValueAndAListIsOneStream()
      {
         Assert.Equal(0xCBF43926u, Utilities.Checksum32Bit(Encoding.ASCII.GetBytes("123456789")));
         Assert.Equal(0xCBF43926u, Utilities.Checksum32Bit(new List<byte[]> { Encoding.ASCII.GetBytes("1234"), Encoding.ASCII.GetBytes("56789") }));
      }
   
      // A cyclic task's T# interval is read in µs, also when it is given in µs.
      [Fact]
      public void ACycleTimeInMicrosecondsIsReadAsSuch()
      {
         var task = Mock.Of<ITaskObject>(t => t.KindOf == KindOfTask.Cyclic && t.Interval == "T#500us" && t.Priority == "1");

         Assert.True(Utilities.Tasks.GetCycleTaskProperties(task, out long interval, out int priority));
         Assert.Equal(500L, interval);
      }

      // A SINT read from the device as one byte keeps its sign.
      [Fact]
      public void ANegativeSintIsReadFromItsByte()
      {
         Assert.Equal((sbyte)-1, Utilities.Online.ConvertByteArrayToGivenType(typeof(sbyte), new byte[] { 0xFF }));
      }

      // The plc switches come from the device description's DevDescProject custom item; what it
      // leaves out keeps its default.
      [Fact]
      public void ThePlcSwitchesAreReadFromTheDevDescProjectCustomItem()
      {
         var item = Mock.Of<ICustomItem>(i => i.Name == "DevDescProject" && i.Data ==
            "<DevDescProject><SupportsLicensePoints>true</SupportsLicensePoints><CreditPointsOffset>12</CreditPointsOffset>"
            + "<SupportOfSoftPlcParameters FixPointSupport=\"True\"/><SupportOfSeperatedParameterFile IsSupported=\"true\" Path=\"global.par\"/></DevDescProject>");
         var items = new Mock<ICustomItemList>();
         items.Setup(l => l.GetEnumerator()).Returns(() => new[] { item }.GetEnumerator());
         var device = Mock.Of<IDeviceObject>(d => d.CustomItems == items.Object);

         IDevDescCustomItemsPlc plc = Utilities.DevDesc.ReadDevDescCustomItemsPlc(device);

         Assert.True(plc.SupportsLicensePoints);
         Assert.Equal(12, plc.CreditPointsOffset);
         Assert.True(plc.SoftPlcParaMgrFixPoint.IsSupported);
         Assert.False(plc.SoftPlcParaMgrFixPoint.IsOverwritable);
         Assert.Equal("global.par", plc.SupportOfSeperatedParameterFile.Path);
         Assert.False(plc.SupportsMultiChecksumCall);
      }
   }
}
