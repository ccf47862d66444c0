/*
 * Adds a Help-category command that opens the migration guide, a compiled help file picked by UI
 * language, through the shell. ExecuteBatch does the work: it builds the path under the
 * machine-wide application data folder, then launches the file. A missing file or a failed launch
 * shows an error box. The command is visible only outside context menus and is always enabled.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;

using System;
using System.IO;
using System.Diagnostics;

using System.Windows.Forms;

using System.Drawing;
using System.Globalization;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.Commands
{
  [TypeGuid("{CEED5C02-3123-406C-AD0B-35FA1FCA02B3}")]
  public class CommandMigrationGuide : IStandardCommand
  {
    private static readonly Guid HelpCommandCategoryGuid = new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}");

    // IStandardCommand
    public string[] CreateBatchArguments() => Array.Empty<string>();

    // ICommand
    public string[] BatchCommand => null;

    public Guid Category => HelpCommandCategoryGuid;

    public bool IsVisible(bool bContextMenu)
    {
      return !bContextMenu;
    }

    public void RemovedFromUI()
    {
    }

    public void AddedToUI()
    {
    }

    public string Description => Resources.MigrationGuideTooltip;

    public bool Enabled => true;

    public string Name => Resources.MigrationGuideName;

    public Icon SmallIcon => null;

    public Icon LargeIcon => null;

    public string ToolTipText => Resources.MigrationGuideTooltip;

    public void ExecuteBatch(string[] arguments)
    {
      OpenMigrationDocument();
    }

    private string GetMigrationDocumentPath()
    {
      var commonApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      // Any UI language other than German falls back to English, so fr-FR gives "en" and both the
      // folder and file name follow.
      string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToLowerInvariant() == "de" ? "de" : "en";
      string file = lang == "de" ? "PlcDesigner_MigrationGuideV4_DE.chm" : "PlcDesigner_MigrationGuideV4_EN.chm";
      return Path.Combine(commonApp, "Lanrovel", "Help", lang, file);
    }

    private void OpenMigrationDocument()
    {
      string path = GetMigrationDocumentPath();
      if (!File.Exists(path))
      {
        MessageBox.Show(Resources.CommandMigrationGuide_NotFound, "File not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      // Process.Start can still throw, for example when no program opens .chm files; the catch
      // shows the same not-found message instead of letting the exception leave the command.
      try
      {
        var psi = new ProcessStartInfo { FileName = path, UseShellExecute = true };
        Process.Start(psi);
      }
      catch
      {
        MessageBox.Show(Resources.CommandMigrationGuide_NotFound, "File not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
  }
}
