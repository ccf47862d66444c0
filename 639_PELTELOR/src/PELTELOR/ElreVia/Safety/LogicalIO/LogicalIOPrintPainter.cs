using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;


namespace PELTELOR.ElreVia.Safety.LogicalIO
{
  using PELTELOR.ElreVia;

  /// <summary>
  /// Summary description for LogicalIOPrintPainter.
  /// </summary>
  public class LogicalIOPrintPainter : AbstractSafetyBasePrintPainter
  {
    /// <summary>
    /// Builds the parts to print
    /// </summary>
    /// <param name="props">
    /// property lines
    /// </param>
    /// <param name="table">
    /// table rows
    /// </param>
    /// <param name="stTableTitle">
    /// table title
    /// </param>
    /// <param name="stPinState">
    /// pin state line
    /// </param>
    /// <param name="editorFont">
    /// font of the editor
    /// </param>
    public LogicalIOPrintPainter(List<string> props, 
      List<List<string>> table, string stTableTitle, 
      string stPinState, Font editorFont)
    {
      // Parts print in list order: bold property lines, a blank line, the bold pin state, a blank
      // line, then the table in the editor font. Each blank part is a one-line spacer holding an
      // empty string.
      Font boldFont = new Font(editorFont, FontStyle.Bold);
      _allPartsToPrint = new List<AbstractSafetyPartPrintPainter>();
      _allPartsToPrint.Add(new MultiLinePrintPainter(props, boldFont));
      _allPartsToPrint.Add(new MultiLinePrintPainter(
        new List<string>(new string[] { string.Empty }), boldFont));
      _allPartsToPrint.Add(new MultiLinePrintPainter(
        new List<string>(new string[] { stPinState }), boldFont));
      _allPartsToPrint.Add(new MultiLinePrintPainter(
        new List<string>(new string[] { string.Empty }), boldFont));
      _allPartsToPrint.Add(new TablePrintPainter(table, 
        stTableTitle, editorFont));
      // Printing starts with the property lines.
      _printNext = _allPartsToPrint[0];
    }
  }
}
