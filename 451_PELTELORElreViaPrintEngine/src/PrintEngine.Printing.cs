/*
 * Handles printing of one printable object: Print shows the printer dialog, stores the chosen
 * settings in the options and prints through PrintEnginePrintDocument. The project-specific and
 * user-specific printer settings objects are created once in the constructor and exposed
 * unchanged.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.PrintEngine
{
  // {6A26B555-F67E-4e21-B117-FABA5BCE1B79}
  [TypeGuid("{6A26B555-F67E-4e21-B117-FABA5BCE1B79}")]
  internal class PrintEngine : IPrintEngine2, IPrintEngine
  {
    public PrintEngine()
    {
      this.ProjectSpecificPrinterSettings = new ProjectSpecificPrinterSettings();
      this.UserSpecificPrinterSettings = new UserSpecificPrinterSettings();
    }

    public void Print(IPrintableObject printableObject)
    {
      if (printableObject == null)
      {
        throw new ArgumentNullException("printableObject");
      }

      // create page setup
      PageSettings pageSettings;
      PrinterSettings printerSettings;
      OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);
      PrintDialog pd = new PrintDialog();
      pd.AllowPrintToFile = true;
      // Whether the selection option is offered is decided by the printable object; page ranges
      // are never offered.
      pd.AllowSelection = printableObject.AllowSelection();
      pd.AllowSomePages = false;
      pd.PrinterSettings = printerSettings;
      // Cancelling the dialog returns before any settings are saved or anything is printed.
      if (pd.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
      {
        return;
      }

      // The chosen printer settings are stored before printing starts, so they are kept even if
      // printing then fails.
      OptionsHelper.SetPageAndPrinterSettings(pageSettings, pd.PrinterSettings);

      // print
      PrintEnginePrintDocument printDocument = new PrintEnginePrintDocument(printableObject, pd.PrinterSettings.PrintRange == PrintRange.Selection, false, pageSettings, pd.PrinterSettings);
      try
      {
        // Exceptions from printing are swallowed; Dispose is reached only when Print returns
        // normally.
        printDocument.Print();
        printDocument.Dispose();
      }
      catch
      {
        // just in case...
      }
    }

    public IProjectSpecificPrinterSettings ProjectSpecificPrinterSettings { get; private set; }

    public IUserSpecificPrinterSettings UserSpecificPrinterSettings { get; private set; }

  }
}
