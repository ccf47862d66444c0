/*
 * Collects export errors and warnings as PLCopenXMLExportMessage entries in the shared message
 * storage under one export category. Each entry is tagged with the project handle and object guid.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace _3S.ElreVia.PLCopenXML
{
    class PLCopenXMLExportReporter : IPLCopenXMLExportReporter
    {
        static readonly IMessageCategory MESSAGE_CATEGORY = new PLCopenXMLExportMessageCategory();

        public PLCopenXMLExportReporter()
        {
            // Each new reporter clears that category, so only messages from the current export
            // remain.
            APEnvironment.MessageStorage.ClearMessages(MESSAGE_CATEGORY);
        }

        public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage)
        {
            var msg = new PLCopenXMLExportMessage(nProjectHandle, objectGuid, stMessage, Severity.Error);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage)
        {
            var msg = new PLCopenXMLExportMessage(nProjectHandle, objectGuid, stMessage, Severity.Warning);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }
    }
}
