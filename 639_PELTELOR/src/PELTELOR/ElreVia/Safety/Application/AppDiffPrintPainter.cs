/*
 * Builds a print layout of four parts in a fixed sequence: a bold one-line title part, the table
 * of header and pin rows, a second bold one-line title part, then the table of object rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety.Application
{
    public class AppDiffPrintPainter : AbstractSafetyBasePrintPainter
    {
        public AppDiffPrintPainter(List<List<String>> headerAndPinInfo, List<List<String>> objects, System.Drawing.Font editorFont)
        {
            Font titleFont = new System.Drawing.Font(editorFont, FontStyle.Bold);
            _allPartsToPrint = new List<AbstractSafetyPartPrintPainter>();
            // Pin:
            _allPartsToPrint.Add(new MultiLinePrintPainter(new List<String>(new String[] { String.Empty }), titleFont));
            _allPartsToPrint.Add(new TablePrintPainter(headerAndPinInfo, String.Empty, editorFont));
            // SafetyObjectTableEntries:
            _allPartsToPrint.Add(new MultiLinePrintPainter(new List<String>(new String[] { String.Empty }), titleFont));
            _allPartsToPrint.Add(new TablePrintPainter(objects, String.Empty, editorFont));
            
            // Printing starts from _printNext, so it must point at the first part for the pin
            // title to come out first.
            _printNext = _allPartsToPrint[0];
        }
    }
}
