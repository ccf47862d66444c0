using System;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.PrintEngine;
using Xunit;

namespace PrintEngine.Tests
{
   /// <summary>
   /// The print engine plug-in (451) as the IDE host loads it. Its print, preview and document jobs
   /// draw each page into an enhanced metafile of the printer's measurement graphics, which Mono's
   /// System.Drawing does not implement; the jobs below stop before that step.
   /// </summary>
   public class PrintEngineTests
   {
      private static readonly Guid PrintEngineTypeGuid = new Guid("{6A26B555-F67E-4e21-B117-FABA5BCE1B79}");

      static PrintEngineTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(PrintEngineTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Job: the host finds the print engine and the print commands among the loaded plug-ins and creates them.
      /// </summary>
      [Fact]
      public void ComponentManagerCreatesThePrintEngineAndItsCommands()
      {
         Assert.IsAssignableFrom<IPrintEngine2>(ComponentManager.Singleton.CreateInstance(PrintEngineTypeGuid));
         string[] commands = ComponentManager.Singleton.GetPlugInTypes(typeof(IStandardCommand))
            .Where(t => t.Assembly == typeof(PrintCommand).Assembly).Select(t => t.Name).OrderBy(n => n).ToArray();
         Assert.Equal(new[] { "DocumentCommand", "PageSetupCommand", "PrintCommand", "PrintPreviewCommand" }, commands);
      }

      /// <summary>
      /// Job: a page footer is laid out from the project's printer settings: with nothing stored, the
      /// default footer (file and date on the left, the page number spanning both rows on the right).
      /// </summary>
      [Fact]
      public void DefaultFooterIsLaidOutAcrossThePageWidth()
      {
         var engine = (IPrintEngine2)ComponentManager.Singleton.CreateInstance(PrintEngineTypeGuid);
         var footer = (HeaderFooter)engine.ProjectSpecificPrinterSettings.ReadFooterSettings();
         int[] widths = footer.CalculateColumnWidths(1800);
         Assert.Equal(new[] { 900, 900 }, widths);
         Assert.Equal(100, footer.CalculateTotalHeight());
         Assert.Equal(new Rectangle(900, 0, 900, 100), footer.CalculateBounds(0, 1, widths));
         Assert.Equal(Rectangle.Empty, footer.CalculateBounds(1, 1, widths));
         Assert.Equal(new Rectangle(0, 50, 900, 50), footer.CalculateBounds(1, 0, widths));
         Assert.Equal("Page {Page} of {Pages}", ((ITextCellContent)footer.GetContent(0, 1)).Text);
      }
   }
}
