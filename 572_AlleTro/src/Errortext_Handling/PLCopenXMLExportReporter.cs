using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.PLCopenXML;
using AlleTro.Properties;
using System;

namespace AlleTro.Errortext_Handling
{
	/// <summary>
	/// This class implements the PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLExportReporter interface.
	/// It is used to report error and warning messages during export.
	/// </summary>
	internal class PLCopenXMLExportReporter : IPLCopenXMLExportReporter
	{
		/// <summary>
		/// Create message category for error/warning reports during export process of PlcOpenXML export.
		/// </summary>
		private static readonly IMessageCategory MESSAGE_CATEGORY = new PLCopenXMLExportMessageCategory();

		/// <summary>
		/// Constructor.
		/// </summary>
		public PLCopenXMLExportReporter()
		{
			APEnvironment.MessageStorage.ClearMessages(MESSAGE_CATEGORY);
		}

		#region IPLCopenXMLExportReporter Members
		/// <summary>
		/// Report an error.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project.</param>
		/// <param name="objectGuid">GUID of the object for which the error message is reported.</param>
		/// <param name="stMessage">Message text.</param>
		public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage)
		{
			PLCopenXMLExportMessage message = new PLCopenXMLExportMessage(nProjectHandle, objectGuid, stMessage, Severity.Error);
			APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, message);
		}

		/// <summary>
		/// Report a warning.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project.</param>
		/// <param name="objectGuid">GUID of the object for which the warning message is reported.</param>
		/// <param name="stMessage">Message text.</param>
		public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage)
		{
			PLCopenXMLExportMessage message = new PLCopenXMLExportMessage(nProjectHandle, objectGuid, stMessage, Severity.Warning);
			APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, message);
		}
		#endregion
	}
}
