/*
 * Lays out a printout as a fixed sequence of parts. The order is property lines, pin-state line,
 * mapping table, mapped-physical line and instance table, with an empty bold line between parts.
 * Text lines use a bold variant of the editor font and tables use the editor font itself. Printing
 * begins at the first part.
 */
#region Using

using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Safety;

#endregion

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    public class MappingPrintPainter: AbstractSafetyBasePrintPainter
    {
        public MappingPrintPainter(List<string> props, List<List<string>> mappingTable, string stMappingTitle, string stMappedPhysical, List<List<string>> instTable, string stInstTitle, string stPinState, Font editorFont)
        {
            Font boldFont = new Font(editorFont, FontStyle.Bold);

            _allPartsToPrint = new List<AbstractSafetyPartPrintPainter>();
            _allPartsToPrint.Add(new MultiLinePrintPainter(props, boldFont));
            _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
            _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stPinState }), boldFont));
            _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
            _allPartsToPrint.Add(new TablePrintPainter(mappingTable, stMappingTitle, editorFont));
            _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
            _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stMappedPhysical }), boldFont));
            _allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
            _allPartsToPrint.Add(new TablePrintPainter(instTable, stInstTitle, editorFont));
            // Printing starts with the property lines.
            _printNext = _allPartsToPrint[0];

        }
    }
}
