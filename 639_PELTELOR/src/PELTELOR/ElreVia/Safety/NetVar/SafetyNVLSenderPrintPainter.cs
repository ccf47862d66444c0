/*
 * Builds the printout for a sender as an ordered list of print parts. It starts with the
 * configuration title, properties, pin state, address and maximum receiver count. Then come the
 * receiver table and the declaration table, followed by the PLC configuration title, the list
 * identifier lines, the use-defaults line and the network table. Empty-string parts separate the
 * blocks, and printing starts at the first part.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	public class SafetyNVLSenderPrintPainter : AbstractSafetyBasePrintPainter
	{
		public SafetyNVLSenderPrintPainter(string stConfigurationPageTitle, 
			List<string> props,	List<List<string>> table, string stTableTitle, string stPinState,
            List<List<string>> receivers, string stReceiverTableTitle, string stSafetyAdress,
			string stMaxNumReceivers, string stPLCConfigPageTitle, string stUseDefaults,
			List<List<String>> networkPortAndIPList, string networkPortAndIPTitle,
			string stGroupOfListidents, string stUsedListident,
			System.Drawing.Font editorFont)
		{			
			// normalFont is bold, and tableHeadingFont adds an underline for section titles.
			System.Drawing.Font normalFont = new System.Drawing.Font(editorFont, System.Drawing.FontStyle.Bold);
			System.Drawing.Font tableHeadingFont = new System.Drawing.Font(editorFont, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			_allPartsToPrint = new List<AbstractSafetyPartPrintPainter>();
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stConfigurationPageTitle }), tableHeadingFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(props, normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stPinState }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stSafetyAdress }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stMaxNumReceivers }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));

			// The receiver table comes before the declaration table, unlike the receiver printout,
			// which has no receiver table.
			_allPartsToPrint.Add(new TablePrintPainter(receivers, stReceiverTableTitle, editorFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));

			_allPartsToPrint.Add(new TablePrintPainter(table, stTableTitle, editorFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stPLCConfigPageTitle }), tableHeadingFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			// These two list identifier lines appear only in the sender printout.
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stGroupOfListidents }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stUsedListident }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { String.Empty }), normalFont));
			_allPartsToPrint.Add(new MultiLinePrintPainter(new List<string>(new string[] { stUseDefaults }), normalFont));
			// The network table is the last part, as in the receiver printout.
			_allPartsToPrint.Add(new TablePrintPainter(networkPortAndIPList, networkPortAndIPTitle, editorFont));

			// The first part is the configuration title, so printing begins there.
			_printNext = _allPartsToPrint[0];
		}
	}
}
