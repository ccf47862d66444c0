/*
 * Reports import progress and problems. Messages go to the shared message storage under an import
 * category. Each added, replaced or skipped object also advances the optional progress callback.
 * Naming conflicts are resolved by asking the user, and a choice made with one of the All options
 * is reused for every later conflict handled by this reporter.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PLCopenXML.Properties;

namespace _3S.ElreVia.PLCopenXML
{
    class PLCopenXMLImportReporter : IPLCopenXMLImportReporter
    {
        static readonly IMessageCategory MESSAGE_CATEGORY = new PLCopenXMLImportMessageCategory();

        /// <summary>
        /// May be null, and every use checks for that.
        /// </summary>
        IProgressCallback _callback;

        internal PLCopenXMLImportReporter(PELTELOR.ElreVia.Core.IProgressCallback callback)
        {
            _callback = callback;
            // Clears earlier import messages so the list shows only this run.
            APEnvironment.MessageStorage.ClearMessages(MESSAGE_CATEGORY);
        }

        public void ReportError(string stMessage)
        {
            var msg = new PLCopenXMLImportMessage(stMessage, Severity.Error);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        public void ReportWarning(string stMessage)
        {
            var msg = new PLCopenXMLImportMessage(stMessage, Severity.Warning);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        private ConflictResolve? _conflictResolveForAll = null;

        /// <summary>
        /// Returns the remembered choice first, so no prompt appears once an All option has been
        /// picked.
        /// </summary>
        public ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid)
        {
            if(_conflictResolveForAll.HasValue)
            {
                return _conflictResolveForAll.Value;
            }

            // Without IMessageService4 there is no multiple choice prompt, so the conflict is
            // resolved as Copy without asking and nothing is remembered.
            if (APEnvironment.Engine.MessageService is PELTELOR.ElreVia.Core.IMessageService4) {
                // The option indexes are 0 Copy, 1 Copy all, 2 Replace, 3 Replace all, 4 Skip and
                // 5 Skip all. The switch maps the returned index back to a ConflictResolve value.
                switch( ((PELTELOR.ElreVia.Core.IMessageService4)(APEnvironment.Engine.MessageService)).MultipleChoicePrompt(String.Format( Resources.ResolveConflict_Text, APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid)), 
                    new string[]{Resources.ResolveConflict_Copy, Resources.ResolveConflict_CopyAll, Resources.ResolveConflict_Replace, Resources.ResolveConflict_ReplaceAll, Resources.ResolveConflict_Skip, Resources.ResolveConflict_SkipAll}, 0, false, "PLCopenXMLImportReader_ResolveConflict", new object[] {nProjectHandle, objectGuid}) ) {
                    case 0: return ConflictResolve.Copy;
                    case 1: _conflictResolveForAll = ConflictResolve.Copy; return ConflictResolve.Copy;
                    case 2: return ConflictResolve.Replace;
                    case 3: _conflictResolveForAll = ConflictResolve.Replace;return ConflictResolve.Replace;
                    case 5: _conflictResolveForAll = ConflictResolve.Skip;return ConflictResolve.Skip;
                }

                // Index 4, or any other returned value, skips only this object and leaves the
                // remembered choice unset.
                return ConflictResolve.Skip;
            }
            return ConflictResolve.Copy;
        }

        public void ReportAdded(int nProjectHandle, Guid objectGuid)
        {
            // The full name from the object manager is used both in the message and as the
            // progress text.
            string stObjectName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);
            var msg = new PLCopenXMLImportMessage(String.Format(Resources.ReportAdded, stObjectName), Severity.Information);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);

            if (_callback != null)
            {
                _callback.TaskProgress(stObjectName);
            }
        }

        public void ReportReplaced(int nProjectHandle, Guid objectGuid)
        {
            string stObjectName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);
            var msg = new PLCopenXMLImportMessage(String.Format(Resources.ReportReplaced, stObjectName), Severity.Information);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);

            if (_callback != null)
            {
                _callback.TaskProgress(stObjectName);
            }
        }

        /// <summary>
        /// Takes the name as given, with no object manager lookup.
        /// </summary>
        public void ReportSkipped(string stObjectName)
        {
            var msg = new PLCopenXMLImportMessage(String.Format(Resources.ReportSkipped, stObjectName), Severity.Information);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);

            if (_callback != null)
            {
                _callback.TaskProgress(stObjectName);
            }
        }

        public bool Aborting
        {
            // Like the report methods, this allows a null callback; then the import is not aborting.
            get
            {
                return _callback != null && _callback.Aborting;
            }
        }
    }
}
