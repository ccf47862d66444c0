namespace PELTELOR.ElreVia.Safety.VarDecl
{
  using System.Collections.Generic;
  using System.Drawing;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// print paints every line of the variable declaration and the table.
  /// The methods of class BasePrintPainter are overwritten.
  /// </summary>
  public class DeclarationPrintPainter : AbstractSafetyBasePrintPainter
  {
    #region [public] function defintions
    /// <summary>
    /// Constructor
    /// Adds all parts of the variable declaration to the printlist.
    /// </summary>
    /// <param name="props">the properties list objects</param>
    /// <param name="table">the table</param>
    /// <param name="stTableTitle">the title of the table</param>
    /// <param name="stPinState">stringput right to the properties</param>
    /// <param name="stPOULabel">the name of the programming unit to paint in front of the variables declaration</param>
    /// <param name="editorFont">font of the editor window</param>
    public DeclarationPrintPainter(List<string> props, List<List<string>> table, string stTableTitle,
                                   string stPinState, string stPOULabel, Font editorFont)
        : base()
    {
      // The bold copy is used for every text part; the table below keeps the unmodified editor
      // font.
      Font newFont = new Font(editorFont, FontStyle.Bold);
      _allPartsToPrint = new List<AbstractSafetyPartPrintPainter>();
      _allPartsToPrint.Add(new MultiLinePrintPainter(props, newFont));
      // Empty one-line parts act as blank spacer lines between the property block, the pin state
      // and the table.
      _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string> { string.Empty }, newFont));
      _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string> { stPinState }, newFont));

      // A null label means no unit name is printed, so the part count varies by one.
      if (stPOULabel != null)
      {
        _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string> { stPOULabel }, newFont));
      }

      _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string> { string.Empty }, newFont));
      _allPartsToPrint.Add(new TablePrintPainter(table, stTableTitle, editorFont));

      // Printing starts with the first part; the list order above is the print order.
      _printNext = _allPartsToPrint[0];
    }
    #endregion
  }
}
