// Test helper: the host services that the visual object's code generation asks for (the IDE host's compiler and
// the visualization profile manager, 665, are not rebuilt here): the newest compiler and visualization profile.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace VisualObject.Tests
{
   /// <summary>The newest visualization profile is active.</summary>
   [SystemInterface("PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager6")]
   public class TestVisualizationProfileManager : IVisualizationProfileManager6
   {
      public IVisualizationProfile ActiveProfile { get; set; }
      public bool VisualizationProfileVersionGreaterEq(ushort Generation, ushort Version, ushort ServicePack, ushort Patch) => true;
      public bool AlwaysUseNewest { get; set; }
      public IVisualizationProfile[] AvailableProfiles => new IVisualizationProfile[0];
      public IVisualizationProfile LoadedProfile => ActiveProfile;
      public bool ProfileInformationLoaded => true;
      public IVisualizationProfile[] AvailableExtensions => new IVisualizationProfile[0];
      public IVisualizationProfile[] ActiveExtensions => new IVisualizationProfile[0];
      public void AddNecessaryLibraries(Guid gdParentApplication) { }
      public void AddNecessaryLibrariesFromNewestProfile(int nProjectHandle, Guid gdParentApplication) { }
      public void ExecuteUpdates(PELTELOR.ElreVia.VisualObject.IVisualObject visu, IVisualizationProfile currentObjectProfile, IVisualizationProfile destinationProfile) => throw new NotSupportedException();
      public IVisualizationProfile2 FindOldestProfileWithFeature(VisualizationProfileFeatures feature) => throw new NotSupportedException();
      public IVisualizationProfile FindNewestProfile() => ActiveProfile;
      public event VisualizationProfileChangingEventHandler BeforeActiveProfileChanging { add { } remove { } }
      public event VisualizationProfileChangedEventHandler AfterActiveProfileChanged { add { } remove { } }
      public event VisualizationProfileEventHandler ProfileAdded { add { } remove { } }
      public event VisualizationProfileEventHandler ProfileRemoved { add { } remove { } }
      public event VisualizationProfileEventHandler ActiveProfileInformationLoaded { add { } remove { } }
      public event VisualizationExtensionsChangingEventHandler BeforeActiveExtensionsChanging { add { } remove { } }
      public event VisualizationExtensionsChangedEventHandler AfterActiveExtensionsChanged { add { } remove { } }
   }

   /// <summary>The project compiles with the newest compiler.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6")]
   public class TestCompilerVersionManager : ICompilerVersionManager6
   {
      public bool CompilerVersionGreaterEq(int nMajor, int nMinor, int nServicePack, int nPatch) => true;
      public event EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged { add { } remove { } }
   }

   /// <summary>
   /// The host's target settings as they stand once it has started: the target settings provider's (178) catalogue and
   /// the visualization's add-on settings that the visual object's settings provider registers (the stand-in's
   /// settings manager has no add-on form, so they are registered here with the same paths and defaults).
   /// </summary>
   internal static class VisualizationTargetSettings
   {
      internal static void Register()
      {
         var provider = (_3S.ElreVia.TargetSettings.TargetSettingsProvider)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider>();
         var manager = new PELTELOR.ElreVia.Core.TargetSettings.TargetSettingsManager();
         provider.RegisterAllSettings(manager, ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Options.IOptionStorage>().GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.HKCU));
         var addOn = new (string, object)[]
         {
            ("only_overlay", false), ("generalpropertysupport", true), ("supports_multitouch", false),
            ("maximum_number_of_visualization_clients_limit", -1), ("targetvisualization_disableoverlay_by_default", false),
            ("dialogsettings_UseVisuDialogs", true), ("dialogsettings_numpad_preset", "VisuDialogs.NumPad2"),
            ("dialogsettings_keypad_preset", "VisuDialogs.Keypad2"), ("dialogsettings_inputlimit_preset", "VisuDialogs.TextinputWithLimits"),
            ("dialogsettings_login_preset", "VisuUserManagement.VUM_Login2"), ("dialogsettings_changepw_preset", "VisuUserManagement.VUM_ChangePassword2"),
            ("dialogsettings_userconfig_preset", "VisuUserManagement.VUM_UserManagementWide2"),
         };
         foreach (var (stName, value) in addOn)
         {
            provider.AddSetting(manager.CreateSetting("visualization\\targetsupport\\" + stName, value, string.Empty), out _);
         }
      }
   }
}
