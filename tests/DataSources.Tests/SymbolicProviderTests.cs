/*
 * Test the symbolic provider and its data model. The provider's settings are validated for
 * browsing, each failure giving one error text, and the provider's dynamic name shows the
 * controller address. A private address-type guess is called through reflection.
 * PlcHandlerDataModelBuilder turns flat, dotted symbol paths into nested structure variables that
 * a data source keeps as its browse result.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse;
using Xunit;

namespace DataSources.Tests
{
   public class SymbolicProviderTests
   {
      private static readonly Guid ProviderFactoryTypeGuid = new Guid("{A48BD026-6C17-47AF-BE1A-ADC6AE9FE65E}");
      private static readonly Guid DataSourceFactoryTypeGuid = new Guid("{E55383C9-2A31-4EE4-923E-25D4862D8F41}");

      static SymbolicProviderTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(SymbolicProviderTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>A data source in a project, as the provider validates its settings for it.</summary>
      private static Guid AddDataSource(out int nProject)
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         // The data source goes to the top of a new project, so that Validate has a project handle
         // and object guid to work with.
         var source = (IObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(DataSourceFactoryTypeGuid)).Create();
         return objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), source, "Drive", -1);
      }

      [Fact]
      public void TheSymbolicProviderChecksItsSettingsBeforeAControllerIsBrowsed()
      {
         // The data sources object finds the provider factories the component manager holds.
         var factory = (IProviderFactory)ComponentManager.Singleton.CreateInstance(ProviderFactoryTypeGuid);
         IProvider provider = factory.Create();
         IProviderSettings settings = provider.CreateSettings();
         // The factory must accept the settings object that its own provider creates.
         Assert.True(factory.AcceptsProviderSettings(settings));
         Guid gdSource = AddDataSource(out int nProject);
         var validator = (IProviderValidateSettings)provider;

         // A V3 controller without an address cannot be browsed.
         Assert.False(validator.Validate(settings, nProject, gdSource, ProviderValidationType.Browse, out var errors));
         Assert.Equal("The address of the controller is missing.", Assert.Single(errors).Message);

         var symbolic = (ISymbolicProviderSettings)settings;
         symbolic.SettingsArti3.Address = "192.168.0.10";
         // Once an address is set, validation passes, and the dynamic name includes that address.
         Assert.True(validator.Validate(settings, nProject, gdSource, ProviderValidationType.Browse, out errors));
         Assert.Equal("Symbolic (V3 controller): 192.168.0.10", ((IProviderWithDynamicName)provider).GetDynamicName(settings));

         // Ini content that the user edits must not bring its own server section.
         symbolic.ExtendedSettings.Type = ExtendedSettingsType.EditLocalInifile;
         // Ini content edited by the user that has a [Server] section is refused with a single
         // error.
         symbolic.ExtendedSettings.Settings = "[Server]" + Environment.NewLine + "port=1217";
         Assert.False(validator.Validate(settings, nProject, gdSource, ProviderValidationType.Browse, out errors));
         Assert.Equal("The ini content must not hold a Server section.", Assert.Single(errors).Message);
      }

      [Fact]
      public void ABracketedIPv6AddressWithPortIsNotGuessedAsIPv4()
      {
         var settings = new SettingsArti3 { Address = "[2001:db8::1]:1217" };
         // GuessAddressType is a private instance method reached by reflection. If it is renamed,
         // GetMethod returns null and Invoke throws.
         MethodInfo guess = typeof(SettingsArti3).GetMethod("GuessAddressType", BindingFlags.NonPublic | BindingFlags.Instance);

         // The bracketed address with a port is expected to give AutoLink.
         Assert.Equal(Arti3AddressType.AutoLink, guess.Invoke(settings, null));
      }

      [Fact]
      public void TheSymbolsOfAControllerBecomeVariablesOfStructuresThatADataSourceIsBoundTo()
      {
         // Symbols as the controller lists them: type id (REAL is 10, INT 4), type name, size, access.
         var symbols = new[]
         {
            new IecVarAccessBrowsingSymbolInfo("App.GVL.stDrive.rSpeed", 10, "REAL", 4, 'b'),
            new IecVarAccessBrowsingSymbolInfo("App.GVL.stDrive.rTorque", 10, "REAL", 4, 'r'),
            new IecVarAccessBrowsingSymbolInfo("App.GVL.iCount", 4, "INT", 2, 'b'),
         };

         // The builder gets the symbol list and null as its second argument, and is expected to
         // report no errors.
         var builder = new PlcHandlerDataModelBuilder(symbols, null);

         Assert.Empty(builder.Errors);
         var source = (DataSourceObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(DataSourceFactoryTypeGuid)).Create();
         source.LastBrowseResult = new BrowseResult(builder.ToplevelVariables.ToArray());
         // The path "App.GVL.stDrive.rSpeed" is split at its dots. App becomes the single
         // top-level structure, GVL its only member, and stDrive and iCount members of GVL in the
         // order they first appear.
         IVariable app = Assert.Single(source.LastBrowseResult.ToplevelVariables);
         Assert.Equal("App", app.Name);
         IVariable gvl = Assert.Single(((IStructuredType)app.Type).Members);
         var members = ((IStructuredType)gvl.Type).Members.ToArray();
         Assert.Equal(new[] { "stDrive", "iCount" }, members.Select(m => m.Name));
         Assert.Equal("INT", members[1].Type.Name);
         // Both REAL symbols end up as members of stDrive in their listed order.
         Assert.Equal(new[] { "rSpeed", "rTorque" }, ((IStructuredType)members[0].Type).Members.Select(m => m.Name));
      }
   }
}
