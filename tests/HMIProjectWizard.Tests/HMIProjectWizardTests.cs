using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls;
using Xunit;
using Helper = PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls.DeviceConnectControl.DeviceCommunicationHelper;

namespace HMIProjectWizard.Tests
{
   public class HMIProjectWizardTests
   {
      private static readonly Guid HMIProjectWizardTypeGuid = new Guid("{796B030E-45F1-4579-AFAD-D29D75B98CB0}");

      static HMIProjectWizardTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(HMIProjectWizardTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The host finds the wizard among the loaded parts by its type guid and creates it as a project wizard.</summary>
      [Fact]
      public void TheComponentManagerCreatesTheWizardByItsTypeGuid()
      {
         object wizard = ComponentManager.Singleton.CreateInstance(HMIProjectWizardTypeGuid);
         Assert.IsType<PELTELOR.ElreVia.HMIProjectWizard.HMIProjectWizard>(Assert.IsAssignableFrom<IProjectWizard>(wizard));
      }

      /// <summary>The wizard's dialog builds its pages and fills the device page from the host's device repository
      /// (none here that is an HMI device): nothing is chosen, so no device would be added.</summary>
      [Fact]
      public void TheWizardDialogOpensOnItsDevicePageWithNoDeviceChosen()
      {
         using (var dialog = new PELTELOR.ElreVia.HMIProjectWizard.HMIWizardDialog())
         {
            dialog.Initialize();
            Assert.Null(dialog.DeviceDescription);
         }
      }

      /// <summary>The connect page tells what was typed: a bracketed system address, an IP address (with port), a name, or nothing.</summary>
      [Fact]
      public void TheConnectPageTellsAnAddressAnIPAddressAndANameApart()
      {
         Assert.Equal(DeviceTrackingMode.SystemAddress, Helper.DetermineAddDeviceMode("[1a2b.3C4D]"));
         Assert.Equal(DeviceTrackingMode.IPAddressUdp, Helper.DetermineAddDeviceMode("127.0.0.1:11740"));
         Assert.Equal(DeviceTrackingMode.Name, Helper.DetermineAddDeviceMode("PLC_1"));
         Assert.Equal(DeviceTrackingMode.Undefined, Helper.DetermineAddDeviceMode(string.Empty));
      }

      /// <summary>A system address is groups of four hex digits; an IP address needs four parts and a number as its port.</summary>
      [Fact]
      public void AddressesOfTheWrongFormAreRefused()
      {
         Assert.False(Helper.IsValidSystemAddress("[1A2B.3C]"));
         Assert.False(Helper.IsValidSystemAddress("1A2B"));
         Assert.False(Helper.IsValidIPAddress("127.0.1", out _, out _));
         Assert.False(Helper.IsValidIPAddress("127.0.0.1:port", out _, out _));
         Assert.True(Helper.IsValidIPAddress("127.0.0.1:11740", out System.Net.IPAddress ip, out ushort usPort));
         Assert.Equal("127.0.0.1", ip.ToString());
         Assert.Equal(11740, usPort);
      }
   }
}
