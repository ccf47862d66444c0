/*
 * Checks the safety online plug-in as the host's component manager loads it from the test output
 * folder. The static constructor points the component manager at that folder before any test
 * touches it. InstallDevice then adds a mocked identification and its mocked target settings to
 * the host's shared settings list, and returns a device whose string table yields the confirmation
 * text; the tests pass that device to SafetyOnlineTargetSettings. The list lives for the whole
 * run, so each installed device needs its own id.
 */
using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyOnline.OnlineCommands;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using Xunit;

namespace SafetyOnline.Tests
{
   public class SafetyOnlineTests
   {
      private static readonly Guid SafetyOnlineTargetSettingsTypeGuid = new Guid("{37EFBBB1-9217-4713-9E75-884223010CD1}");
      private const string UseStandardLogger = @"safety_sil3\use_standardlogger";
      private const string ConfirmConnection = @"safety_sil3\confirm_connection";

      /// <summary>The plug-ins (the safety online part, the parts it references) sit beside the tests.</summary>
      static SafetyOnlineTests()
      {
         // Runs once, before the first test; with the plug-ins folder "." the plug-ins are looked
         // for in the same folder as this assembly.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SafetyOnlineTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>A device of the given identification, whose device description sets the given target settings.</summary>
      private static IDeviceObject6 InstallDevice(string stId, Action<Mock<ITargetSettings>> setSettings)
      {
         var id = Mock.Of<IDeviceIdentification>(d => d.Type == 4096 && d.Id == stId && d.Version == "1.0.0.0");
         var settings = new Mock<ITargetSettings>();
         // These catch-all setups hand back the default the caller passes. setSettings runs after
         // them because Moq prefers the latest matching setup, so its specific values win over
         // these.
         settings.Setup(s => s.GetBoolValue(It.IsAny<string>(), It.IsAny<bool>())).Returns((string p, bool b) => b);
         settings.Setup(s => s.GetIntValue(It.IsAny<string>(), It.IsAny<int>())).Returns((string p, int n) => n);
         setSettings(settings);
         var manager = ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();
         ((TargetSettingsList)manager.Settings).Add(id, settings.Object);
         var table = new Mock<IStringTable2>();
         string stText = "Press the confirm key";
         // Matches only these exact arguments, with a null third one; Moq returns stText's value
         // at setup time through the out parameter.
         table.Setup(t => t.ResolveString("safety_sil3", "confirmconnectiontext", null, out stText)).Returns(true);
         return Mock.Of<IDeviceObject6>(d => d.DeviceIdentification == id && d.StringTable == table.Object);
      }

      [Fact]
      public void TheHostCreatesTheSafetyTargetSettingsAndADeviceReadsItsOwnValueOrTheRegisteredDefault()
      {
         Assert.IsAssignableFrom<ITargetSettingsUser>(ComponentManager.Singleton.CreateInstance(SafetyOnlineTargetSettingsTypeGuid));

         IDeviceObject6 standardLogger = InstallDevice("SafetyLogger", s => s.Setup(t => t.GetBoolValue(UseStandardLogger, false)).Returns(true));
         IDeviceObject6 plain = InstallDevice("SafetyPlain", s => { });
         Assert.True(SafetyOnlineTargetSettings.ResolveUseStandardLogger(standardLogger));
         // Plain has no specific setup, so the catch-all returns the default the resolver passes,
         // which must be false here.
         Assert.False(SafetyOnlineTargetSettings.ResolveUseStandardLogger(plain));
      }

      [Fact]
      public void TheConnectionTypeIsTheDevicesSettingWithItsTextAndMinusOneForADeviceWithoutSettings()
      {
         IDeviceObject6 byAction = InstallDevice("SafetyByAction", s => s.Setup(t => t.GetIntValue(ConfirmConnection, 0)).Returns(2));
         int nType;
         Assert.Equal("Press the confirm key", SafetyOnlineTargetSettings.ResolveConnectionTypeOrNull(byAction, out nType));
         Assert.Equal(2, nType);

         var unknown = Mock.Of<IDeviceObject6>(d => d.DeviceIdentification == Mock.Of<IDeviceIdentification>(i => i.Id == "NotInstalled" && i.Version == "1.0.0.0"));
         // This identification was never added to the settings list, so no connection type is
         // found: the text is null and the type is -1.
         Assert.Null(SafetyOnlineTargetSettings.ResolveConnectionTypeOrNull(unknown, out nType));
         Assert.Equal(-1, nType);
      }

      [Fact]
      public void ALoggerEntryMapsTheSafetyLevelsOneStepUpAndReadsItsViewFlags()
      {
         var entry = new LoggerEntry();
         // 0x4003: level 3 reads back one step up, as Error; with 0x4000 set and 0x8000 clear,
         // neither view flag is set.
         entry.SetSeverity(3 | 0x4000);   // a warning, not for the logger view
         Assert.Equal(LogSeverity.Error, entry.GetSeverity());
         Assert.False(entry.LogVisible);
         Assert.False(entry.MessageVisible);

         // 0x8004: level 4 becomes Fatal; with 0x8000 set, both flags read true.
         entry.SetSeverity(4 | 0x8000);   // an error, also for the message view
         Assert.Equal(LogSeverity.Fatal, entry.GetSeverity());
         Assert.True(entry.LogVisible);
         Assert.True(entry.MessageVisible);

         entry.SetSeverity(1);            // an invalid level
         Assert.Equal(LogSeverity.Debug, entry.GetSeverity());
      }

      /// <summary>A safety online command of the part that shows the device its batch arguments chose.</summary>
      private class DeviceCommand : AbstractSafetyOnlineAutoConnectCommand
      {
         public DeviceCommand() : base(new[] { "safety", "test" }) { }
         public Guid Device => SafetyOnlineDeviceGuid;
      }

      [Fact]
      public void ACommandWithoutADeviceArgumentActsOnTheDeviceInFrontAndNotOnTheDeviceOfItsLastRun()
      {
         var command = new DeviceCommand();
         Guid device = Guid.NewGuid();
         command.ExecuteBatch(new[] { device.ToString() });
         Assert.Equal(device, command.Device);

         command.ExecuteBatch(new string[0]);
         // An empty argument list resets the device to Guid.Empty rather than keeping the guid
         // from the first run.
         Assert.Equal(Guid.Empty, command.Device);
      }
   }
}
