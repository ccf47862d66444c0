/*
 * Builds the printout for a receiver as an ordered list of parts. Each text line or table becomes
 * its own painter, and single empty-string parts act as blank lines. The order is: associated
 * sender name, configuration title and properties, pin state, address, version, connection and
 * watchdog lines, the declaration table, then the PLC configuration title, the use-defaults line
 * and the network table. Printing starts at the first part.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	public class SafetyNVLReceiverPrintPainter : AbstractSafetyBasePrintPainter
	{
		public SafetyNVLReceiverPrintPainter(string stConfigurationPageTitle, 
			List<string> props, 
			List<List<string>> table, string stTableTitle, string stPinState, string stAssociatedSenderName, string stSafetyAdress,
			string stSenderObjVersion, string stConID, string stWDTime, 
			string stPLCConfigPageTitle, string stUseDefaults, List<List<String>> networkPortAndIPList,
			string networkPortAndIPHeading, System.Drawing.Font editorFont)
		{
			// Despite its name, normalFont is the editor font in bold; headings are drawn bold and
			// underlined.
			System.Drawing.Font normalFont = new System.Drawing.Font(editorFont, System.Drawing.FontStyle.Bold);
			System.Drawing.Font tableHeadingFont = new System.Drawing.Font(editorFont, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			_allPartsToPrint = new List<AbstractSafetyPartPrintPainter>();
			// Unlike the sender printout, this one opens with the associated sender name, placed
			// before the configuration title.
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stAssociatedSenderName }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));

			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stConfigurationPageTitle }), tableHeadingFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(props, normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stPinState }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stSafetyAdress }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stSenderObjVersion }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stConID }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stWDTime }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));

			// Tables use the editor font without added styling.
			_allPartsToPrint.Add(new TablePrintPainter(table, stTableTitle, editorFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stPLCConfigPageTitle }), tableHeadingFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stUseDefaults }), normalFont));
			_allPartsToPrint.Add(new TablePrintPainter(networkPortAndIPList, networkPortAndIPHeading, editorFont));

			// The base class's printing starts from this part and presumably works through the
			// rest in list order.
			_printNext = _allPartsToPrint[0];
		}
	}
}
