/*
 * Shows the legal notes dialog from the help category. The command is always enabled and appears
 * only outside context menus. When run, it needs the ICustomization2 service from SystemManager,
 * and without it nothing is shown. With the service, a LegalNotesForm is built from the service
 * and the product name resource, given the path of the open source licenses PDF, and opened.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.LegalNotes;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands {
  [TypeGuid("{FF3F05EE-7D59-4D1D-B150-B135EEF427FC}")]
  public class CommandLanrovelLegalNotesPage : IStandardCommand {
    #region IStandardCommand Members

    public string[] CreateBatchArguments() {
      return Array.Empty<string>();
    }
    public void AddedToUI() { }
    public string[] BatchCommand {
      get { return BATCH_COMMAND; }
    }
    public Guid Category {
      get { return GUID_HELPCOMMANDCATEGORY; }
    }
    public string Description {
      get { return Resources.LegalNotesText; }
    }

    public bool Enabled {
      get { return true; }
    }

    public void ExecuteBatch(string[] arguments) {
      var customizationService = SystemManager.GetService<ICustomization2>();

      if (customizationService != null) {
        var f = new LegalNotesForm(
          customizationService,
          Resources.PlcDesigner);

        // The PDF is found relative to the folder of the entry assembly: two levels up, then into
        // the License tree. GetFullPath resolves the '..' segments into an absolute path.
        var exePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        var openSourceStatementPath = Path.GetFullPath(Path.Combine(exePath, @"..\..\License\Lanrovel\PLC Designer\OpenSourceLicenses\OpenSourceLicenses.pdf"));
        f.SetOpenSourceStatementPath(openSourceStatementPath);
        // Modal, so ExecuteBatch returns only after the user closes the form.
        f.ShowDialog();
      }
    }

    public bool IsVisible(bool bContextMenu) {
      if (bContextMenu) {
        return false;
      }

      return true;
    }

    public Icon LargeIcon {
      get { return Resources.legal_note; }
    }

    public string Name {
      get { return Resources.LegalNotesText; }
    }

    public void RemovedFromUI() { }

    public Icon SmallIcon {
      get { return Resources.legal_note; }
    }

    public string ToolTipText {
      get { return Resources.LegalNotesText; }
    }

    #endregion IStandardCommand Members

    #region Private Members
    private static readonly Guid GUID_HELPCOMMANDCATEGORY = new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}");
    private static readonly string[] BATCH_COMMAND = { "help", "Lanrovel Legal Notes Page" };

    #endregion Private Members
  }
}
