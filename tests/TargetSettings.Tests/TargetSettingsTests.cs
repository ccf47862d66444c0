/*
 * Exercises the target-settings provider: the catalogue that TargetSettingsManager registers,
 * recipe defaults read from a user option key, per-caller copies with other defaults, forcing of
 * shared entries, first-wins registration and types built from device-description XML. Most tests
 * build their own provider through Registered. The first test goes through the component manager's
 * host start instead, so it depends on options written before CreateSystemInstances runs.
 */
using System.Xml;
using _3S.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using Xunit;

namespace TargetSettings.Tests
{
   public class TargetSettingsTests
   {
      /// <summary>
      /// Casts the looked-up entry to the concrete class so the tests can read DefaultValue, Forced
      /// and ForcedValue.
      /// </summary>
      private static RegisteredTargetSetting Setting(ITargetSettingsProvider3 provider, string path) => (RegisteredTargetSetting)provider.GetSetting(path);

      /// <summary>
      /// Registers the whole catalogue into a new provider against the given user option key,
      /// without going through the component manager.
      /// </summary>
      private static TargetSettingsProvider Registered(OptionKey user)
      {
         var provider = new TargetSettingsProvider();
         provider.RegisterAllSettings(new TargetSettingsManager(), user);
         return provider;
      }

      [Fact]
      public void HostStartRegistersTheCatalogueWithTheUsersRecipeOptions()
      {
         var user = (OptionKey)ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.HKCU);
         var recipe = (OptionKey)user.CreateSubKey("{4090AD03-4576-443b-8770-381F7080FA34}");
         recipe["TokenSeparator"] = "=";
         recipe["StorageType"] = 2;   // an int, not the uint the option is kept as

         // The options are written before this call because the expected defaults below show
         // registration reading them during host start.
         ComponentManager.Singleton.CreateSystemInstances();
         var provider = ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>() as ITargetSettingsProvider3;

         Assert.Equal(-1, Setting(provider, @"runtime_features\max_number_of_apps").DefaultValue);
         Assert.Equal(true, Setting(provider, @"codegenerator\bytesupport").DefaultValue);
         Assert.Equal("=", Setting(provider, @"RecipeManager\TokenSeparator").DefaultValue);
         // StorageType was written as 2 but its default stays 1, so the int placed in the option
         // key is not taken over, while the string TokenSeparator above is.
         Assert.Equal(1, Setting(provider, @"RecipeManager\StorageType").DefaultValue);
         Assert.Equal(".txtrecipe", Setting(provider, @"RecipeManager\FileExtension").DefaultValue);
         Assert.Equal(true, Setting(provider, @"RecipeManager\AutoSaveRecipes").DefaultValue);
      }

      [Fact]
      public void AnOtherDefaultGivesACopyAndForcingChangesTheSharedEntry()
      {
         var provider = Registered(new OptionKey());
         // Asking with a default other than the registered -1 yields a separate entry carrying 4
         // and leaves the shared entry at -1. Asking with -1 itself returns the shared instance,
         // as the Assert.Same below checks.
         var copy = (RegisteredTargetSetting)provider.GetSetting(@"runtime_features\max_number_of_apps", 4);
         Assert.Equal(4, copy.DefaultValue);
         Assert.Equal(-1, Setting(provider, @"runtime_features\max_number_of_apps").DefaultValue);
         Assert.Same(provider.GetSetting(@"runtime_features\max_number_of_apps"), provider.GetSetting(@"runtime_features\max_number_of_apps", -1));

         // Forcing acts on the shared entry only, so the copy made above keeps Forced false.
         // Unforcing clears both Forced and ForcedValue.
         provider.ForceOverrideSetting(@"runtime_features\max_number_of_apps", 2);
         Assert.True(Setting(provider, @"runtime_features\max_number_of_apps").Forced);
         Assert.False(copy.Forced);
         provider.UnforceOverrideSetting(@"runtime_features\max_number_of_apps");
         Assert.False(Setting(provider, @"runtime_features\max_number_of_apps").Forced);
         Assert.Null(Setting(provider, @"runtime_features\max_number_of_apps").ForcedValue);
         // An unknown path must not throw: the test passes only if this call returns normally.
         provider.ForceOverrideSetting(@"no\such_setting", 1);   // ignored
      }

      [Fact]
      public void TheFirstRegistrationOfAPathWins()
      {
         var provider = Registered(new OptionKey());
         IRegisteredTargetSetting already;
         // AddSetting refuses a path already in the catalogue and returns false. It hands back the
         // existing entry through the out parameter, so that entry keeps its default 0 rather than
         // the 1 offered.
         Assert.False(provider.AddSetting(new RegisteredTargetSetting(@"softmotion\enabled", 1), out already));
         Assert.Equal(0, ((RegisteredTargetSetting)already).DefaultValue);
         // The same rule holds within one batch: of the two entries for my\setting, the first,
         // "a", stays registered.
         provider.AddSettings(new[] { new RegisteredTargetSetting(@"my\setting", "a"), new RegisteredTargetSetting(@"my\setting", "b") });
         Assert.Equal("a", Setting(provider, @"my\setting").DefaultValue);
      }

      [Fact]
      public void TypesAreReadFromTheDeviceDescription()
      {
         var doc = new XmlDocument();
         doc.LoadXml(@"<types>
  <enum-type name='Mode' type='INT'><enum name='Off'><value>0</value></enum><!-- c --><enum name='On'><value>1</value></enum></enum-type>
  <struct-type name='Pair'><enum name='a' type='INT'/><enum name='b' type='BOOL'/></struct-type>
  <range-type name='Small'/>
  <alias-type name='Other'/>
  <enum-type type='INT'/>
</types>");
         XmlNodeList nodes = doc.DocumentElement.ChildNodes;

         // An enum-type yields an EnumType whose names and values come from its enum children in
         // order, with the comment node between them skipped. The values stay XML nodes, so their
         // text is read through InnerText.
         var mode = (EnumType)TargetSettingsType.CreateType(nodes[0]);
         Assert.Equal(KindOfTSType.enumeration, mode.KindOf);
         Assert.Equal(new[] { "Off", "On" }, mode.EnumNames);
         Assert.Equal("1", mode.EnumValues[1].InnerText);
         Assert.Equal("INT", mode.EnumTypeName);

         // A struct-type's components are its enum children, each giving a name and a type
         // attribute. Index 1 is the second one, b of type BOOL.
         var pair = (StructType)TargetSettingsType.CreateType(nodes[1]);
         Assert.Equal(2, pair.NumComponents);
         Assert.Equal("b", pair.GetCompoName(1));
         Assert.Equal("BOOL", pair.GetCompoType(1));

         Assert.Equal(KindOfTSType.subrange, TargetSettingsType.CreateType(nodes[2]).KindOf);
         // An alias-type, and an enum-type without a name attribute, produce null rather than an
         // exception.
         Assert.Null(TargetSettingsType.CreateType(nodes[3]));
         Assert.Null(TargetSettingsType.CreateType(nodes[4]));
      }
   }
}
