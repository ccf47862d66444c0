/*
 * Checks the plug-in components that the component manager creates by type guid. One test gets the
 * customization provider and checks its fixed answers to section and key queries, including the
 * add-on filter delegate it hands back. The other gets the customized standard command and checks
 * which command it replaces and how it names and shows itself.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.PlcDesigner.ProjectInspection.Plugin;
using Lanrovel.PlcDesigner.ProjectInspection.Plugin.Commands;
using Xunit;

namespace ProjectInspectionPlugin.Tests
{
   /// <summary>
   /// Both tests use ComponentManager.Singleton directly, so they depend on the plug-ins being
   /// found by the component manager of the test process.
   /// </summary>
   public class ProjectInspectionTests
   {
      // Without the command-line option and the installation's registry value, the platform's own
      // inspection and add-on service stay on.
      [Fact]
      public void HostFindsTheCustomizationProviderThatKeepsThePlatformInspectionAndFiltersSoftMotion()
      {
         // The guid selects the component, and the generic argument casts the result to the
         // provider interface.
         var provider = ComponentManager.Singleton.CreateInstance<IOEMCustomizationProvider>(new Guid("{A7373466-28DE-4E53-84E6-D35C293FBFE3}"));
         Assert.IsType<ProjectInspectionCustomizationProvider>(provider);

         // HasValue is decided per section and key: the known key in this section is present,
         // while an unknown key in the same section is not.
         Assert.True(provider.HasValue("ProjectInspection", "DisableProjectInspection"));
         Assert.False(provider.HasValue("ProjectInspection", "Other"));
         // GetValue returns object, so false is compared boxed; a false value here means
         // inspection is not turned off.
         Assert.Equal(false, provider.GetValue("ProjectInspection", "DisableProjectInspection"));
         Assert.Equal(false, provider.GetValue("PackageManager", "DoNotUseInstaller"));
         Assert.Equal(@"C:\Program Files (x86)\Lanrovel\PlcDesigner-Installer", provider.GetValue("InstallerIntegration", "InstallerLocation"));
         // An unknown key in a known section gives null and not an exception.
         Assert.Null(provider.GetValue("InstallerIntegration", "Other"));

         // The filter comes back as object and is cast to a delegate from a guid to a bool.
         var filter = (Func<Guid, bool>)provider.GetValue("InstallerIntegration", "FilterAddOnGuid");
         // The two listed guids make the filter answer false, so those add-ons are held back.
         Assert.False(filter(new Guid("A0B407CF-58E0-4A6B-861A-7B44D938257A")));
         Assert.False(filter(new Guid("b58cdd58-c0b7-4530-bc80-f16a7e7e73b6")));
         // A freshly generated random guid makes the filter answer true, so it passes.
         Assert.True(filter(Guid.NewGuid()));
      }

      [Fact]
      public void PackageManagerCommandIsShownAsTheInstallerWhileThePlatformInspectionIsOn()
      {
         // Created by its own type guid and cast to the customized command interface.
         var command = ComponentManager.Singleton.CreateInstance<ICustomizedStandardCommand>(new Guid("{93511557-508A-4A37-A203-F0E26CDA97E2}"));
         Assert.IsType<CommandPackageManagerOverride>(command);

         // OriginalCommandGuid names the standard command whose place this override takes.
         Assert.Equal(new Guid("{7d20f8e2-a557-47ff-abab-70d417887ac3}"), command.OriginalCommandGuid);
         // The name and description are the same text, and null is accepted as the argument.
         Assert.Equal("Lanrovel PLC Designer Installer as Package Manager", command.GetName(null));
         Assert.Equal("Lanrovel PLC Designer Installer as Package Manager", command.GetDescription(null));
         // Only checks that an icon exists; its content is not compared.
         Assert.NotNull(command.GetSmallIcon(null));
      }
   }
}
