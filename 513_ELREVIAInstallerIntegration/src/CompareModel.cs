/*
 * Builds a three-column tree table that compares a project's inspection data with the current
 * installation. The first row holds the profile names, then one row per owning add-on package, and
 * optionally one row per owning plug-in. Each row puts the name and version recorded in the
 * project next to its installed counterpart.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.PackageManagement;

namespace ELREVIA.InstallerIntegration
{
  public class CompareModel : AbstractTreeTableModel
  {
    private static ITreeTableViewRenderer s_renderer = new HighlightLabelTreeTableViewRenderer();

    public CompareModel(Data.ProjectInspectionData pid, bool includePlugins = false)
    {
      UnderlyingModel.AddColumn("", System.Windows.Forms.HorizontalAlignment.Left, s_renderer, TextBoxTreeTableViewEditor.TextBox, false);
      UnderlyingModel.AddColumn(Strings.CompareView_Project, System.Windows.Forms.HorizontalAlignment.Left, s_renderer, TextBoxTreeTableViewEditor.TextBox, false);
      UnderlyingModel.AddColumn(Strings.CompareView_Installation, System.Windows.Forms.HorizontalAlignment.Left, s_renderer, TextBoxTreeTableViewEditor.TextBox, false);

      UnderlyingModel.AddRootNode(new DifferenceNode(Strings.CompareView_Profile, pid.ProfileName, APEnvironment.ProfileName));

      // An OEM customization may supply a predicate over package GUIDs; if it is absent or not a
      // Func<Guid, bool>, every package is shown.
      Func<Guid, bool> filterFunc = null;
      if(APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "FilterAddOnGuid") == true)
      {
        var func = APEnvironment.Engine.OEMCustomization.GetValue("InstallerIntegration", "FilterAddOnGuid") as Func<Guid, bool>;
        if(func != null)
        {
          filterFunc = func;
        }
      }

      // Types without an owning package are skipped here; grouping by package ID and taking the
      // first keeps one row per package, so three types from one package give one row.
      foreach(var mandatoryType in pid.MandatoryTypes.Where(p => p.OwningPackageID != Guid.Empty && (filterFunc == null || filterFunc(p.OwningPackageID))).GroupBy(p => p.OwningPackageID).Select(group => group.First()))
      {
        // If several installed packages share the ID, the last one listed is used; if none
        // matches, the cell shows "missing".
        var package = APEnvironment.PackageEngine.GetInstalledPackages().LastOrDefault(p => p.Id == mandatoryType.OwningPackageID);

        UnderlyingModel.AddRootNode(new DifferenceNode(Strings.CompareView_Add_on, $"{mandatoryType.OwningPackageName}, {mandatoryType.OwningPackageVersion}",
                                                                                  package != null ? $"{package.Name.NeutralString}, {package.Version}" : "missing"));
      }

      if(includePlugins == true)
      {
        // Only types with no owning package are listed here, one row per owning plug-in GUID.
        foreach(var pluginType in pid.MandatoryTypes.Where(p => p.OwningPackageID == Guid.Empty).GroupBy(p => p.OwningPluginGuid).Select(group => group.First()))
        {
          var versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(pluginType.OwningPluginGuid);
          // The installed version is the one the active profile's constraint selects from the
          // cached plug-in versions.
          Version version = APEnvironment.Profile.GetVersionConstraint(pluginType.OwningPluginGuid).FindVersionFast(versions);

          UnderlyingModel.AddRootNode(new DifferenceNode(Strings.CompareView_Plugin, $"{pluginType.OwningPluginName}, {pluginType.OwningPluginVersion}",
                                                         $"{pluginType.OwningPluginName}, {version}"));
        }
      }
    }
  }
}
