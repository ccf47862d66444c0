/*
 * Builds the ordered list of part painters that prints a safety application. The order is: bold
 * property lines, pin state and version, the pin information, then the objects and devices tables,
 * and the application parameters table when it is supplied. Parts holding a single empty string
 * act as blank separator lines between these blocks. The list and the part to print first are
 * stored in the inherited fields _allPartsToPrint and _printNext.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.Safety.Application
{   
    public class AppPrintPainter : AbstractSafetyBasePrintPainter
    {
        #region Konstruktion

        public AppPrintPainter(List<string> props, List<string> pinInfo, List<List<string>> objects, string stObjectsTableTitle, List<List<string>> devices, string stDevicesTableTitle, List<List<string>> appParams, string stAppParamsTableTitle, string stPinState, string stVersion, Font editorFont)
        {
            // One bold variant of the editor font is shared by the header lines and the blank
            // separators, while the pin information and the tables keep the plain editor font.
            Font boldFont = new Font(editorFont, FontStyle.Bold);
            this._allPartsToPrint = new List<AbstractSafetyPartPrintPainter>();
            this._allPartsToPrint.Add(new MultiLinePrintPainter(props, boldFont));
            this._allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
            this._allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stPinState }), boldFont));
            this._allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stVersion }), boldFont));
            this._allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
            this._allPartsToPrint.Add(new MultiLinePrintPainter(pinInfo, editorFont));
            this._allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
            this._allPartsToPrint.Add(new TablePrintPainter(objects, stObjectsTableTitle, editorFont));
            this._allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
            this._allPartsToPrint.Add(new TablePrintPainter(devices, stDevicesTableTitle, editorFont));
            // The parameters table and its leading blank line are added only when both the rows
            // and the title are non-null, so a missing title alone also drops the table and leaves
            // the devices table last.
            if (appParams != null && stAppParamsTableTitle != null)
            {
                this._allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { string.Empty }), boldFont));
                this._allPartsToPrint.Add(new TablePrintPainter(appParams, stAppParamsTableTitle, editorFont));
            }

            // The list always holds ten or twelve parts at this point, so index 0 exists and
            // printing begins with the bold property lines.
            this._printNext = _allPartsToPrint[0];
        }
        #endregion Konstruktion
    }
}
