using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.Templates;
using Microsoft.Win32;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace OEMcustomization.Tests
{
   public class OEMcustomizationTests
   {
      private static IOEMCustomizationProvider CreatedByHost()
      {
         Assembly.Load("Lanrovel.PlcDesigner.EngineeringSystemProvider.PlugIn");
         Assembly.Load("PELTELOR.ElreVia.PLCopenXML");
         // the designer's utilities and LES adapter, which the plug-in's services are injected with once
         Assembly.Load("Lanrovel.PlcDesigner.Utilities.Plugin");
         Assembly.Load("Lanrovel.PlcDesigner.LESAdapter.Plugin");
         return ComponentManager.Singleton.GetSystemInstance<IOEMCustomizationProvider>();
      }

      // The host finds the OEM customization as a system instance and asks it for the values it
      // brands the environment with; every key it answers it also reports as present.
      [Fact]
      public void TheHostCreatesTheCustomizationThatAnswersTheBrandingKeys()
      {
         IOEMCustomizationProvider provider = CreatedByHost();
         Assert.IsType<Lanrovel.PlcDesigner.OEMcustomization.Plugin.Lanrovel>(provider);
         ((ISystemInstanceRequiresInitialization)provider).OnAllSystemInstancesAvailable();

         Assert.Equal("Lanrovel", provider.GetValue(null, "Company"));
         Assert.Equal("PLCDesigner", provider.GetValue(null, "ProductPathComponent"));
         Assert.Equal("PLC Designer Safety", provider.GetValue("ElreViaSafetySIL3", "Version.ProductName"));
         Assert.True(provider.HasValue(null, "NotificationCenterServerUrl"));
         Assert.Null(provider.GetValue(null, "NotificationCenterServerUrl"));
         Assert.False(provider.HasValue(null, "Unknown"));
         Assert.Null(provider.GetValue("ElreViaSafetySIL3", "Unknown"));
      }

      // The licence check stays in force: with no licence installed the Engineering level the
      // designer needs is not granted, and a template marked for internal use (which only an
      // Internal licence shows) is left out, while the standard project and a public template are offered.
      [Fact]
      public void WithoutLicenceTheInternalTemplateIsRefused()
      {
         CreatedByHost();
         var provider = ComponentManager.Singleton.GetSystemInstance<IEngineeringSystemProvider>();
         Assert.False(provider.LicenseSupplier.HasLicense(LicenseLevel.Engineering));

         string id = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
         string repository = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "OEM." + id)).FullName;
         string templates = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanrovel\\PlcDesignerTemplates", "1.0");
         using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Lanrovel\PlcDesigner"))
         {
            key.SetValue("PlcRepositoryPath", repository);
         }
         string device = Directory.CreateDirectory(Path.Combine(repository, "Devices", "4096", id, "2.0")).FullName;
         File.WriteAllText(Path.Combine(device, "device.xml"),
            "<DeviceDescription xmlns='http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd'><Device><Custom><CompatibleTemplates>" +
            $"<Template Name='{id}Public' Version='1.0'/><Template Name='{id}Internal' Version='1.0' InternalUse='true'/><Template Name='{id}Missing' Version='1.0'/>" +
            "</CompatibleTemplates></Custom></Device></DeviceDescription>");
         Directory.CreateDirectory(Path.Combine(templates, id + "Public"));
         Directory.CreateDirectory(Path.Combine(templates, id + "Internal"));
         try
         {
            var names = TemplateManager.GetCompatibleTemplates(4096, id, "2.0").Select(t => t.Name).ToArray();

            Assert.Equal(new[] { "Standard project", id + "Public" }, names);
         }
         finally
         {
            Directory.Delete(Path.Combine(templates, id + "Public"));
            Directory.Delete(Path.Combine(templates, id + "Internal"));
            Directory.Delete(repository, true);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Lanrovel\PlcDesigner", false);
         }
      }

      // After a build the plug-in marks the controllers of the 3200 family (ids "1028 XXXX", XXXX
      // hex below 0x300 or 0x360 to 0x36F); other ids and malformed ones are not marked.
      [Fact]
      public void OnlyControllerIdsOfTheOldFamiliesAreMarked()
      {
         Assert.True(Helper.IsWinCeControllerOrC7xx("1028 2FF"));
         Assert.True(Helper.IsWinCeControllerOrC7xx("1028 36A"));
         Assert.False(Helper.IsWinCeControllerOrC7xx("1028 370"));
         Assert.False(Helper.IsWinCeControllerOrC7xx("1028 300"));
         Assert.False(Helper.IsWinCeControllerOrC7xx("1029 100"));
         Assert.False(Helper.IsWinCeControllerOrC7xx("1028 10 1"));
         Assert.False(Helper.IsWinCeControllerOrC7xx(null));
      }

      // A CSV import file whose separator is not the locale's list separator is rewritten to a
      // new temporary file; one that already uses it is taken as it is.
      [Fact]
      public void ACsvFileGetsTheLocalesListSeparator()
      {
         CultureInfo former = Thread.CurrentThread.CurrentCulture;
         Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
         string file = Path.Combine(Path.GetTempPath(), "OEM." + Guid.NewGuid().ToString("N") + ".csv");
         try
         {
            File.WriteAllText(file, "Name;Value\nA;1\n");
            string adapted = Helper.AdaptCsvToRegionSettings(file, out bool changed);
            Assert.True(changed);
            Assert.NotEqual(file, adapted);
            Assert.Equal("Name,Value\nA,1\n", File.ReadAllText(adapted));

            string kept = Helper.AdaptCsvToRegionSettings(adapted, out changed);
            Assert.False(changed);
            Assert.Equal(adapted, kept);
         }
         finally
         {
            Thread.CurrentThread.CurrentCulture = former;
            File.Delete(file);
         }
      }

      // Separators inside quoted values stay, and a value holding the new separator is quoted.
      [Fact]
      public void ACsvFileKeepsItsValuesWhenTheSeparatorChanges()
      {
         CultureInfo former = Thread.CurrentThread.CurrentCulture;
         Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
         string file = Path.Combine(Path.GetTempPath(), "OEM." + Guid.NewGuid().ToString("N") + ".csv");
         try
         {
            File.WriteAllText(file, "Name;Value\n\"a;b\";1,5\n15\";x\n");
            string adapted = Helper.AdaptCsvToRegionSettings(file, out _);
            Assert.Equal("Name,Value\n\"a;b\",\"1,5\"\n15\",x\n", File.ReadAllText(adapted));
         }
         finally
         {
            Thread.CurrentThread.CurrentCulture = former;
            File.Delete(file);
         }
      }
   }
}
