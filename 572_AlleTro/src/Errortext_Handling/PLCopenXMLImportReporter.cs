using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using ConflictResolve = PELTELOR.ElreVia.PLCopenXML.ConflictResolve;
using AlleTro.Properties;
using System;

namespace AlleTro.Errortext_Handling
{
	/// <summary>
	/// This class implements the PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLImportReporter interface.
	/// It is used to report error and warning messages during import.
	/// </summary>
	internal class PLCopenXMLImportReporter : IPLCopenXMLImportReporter
	{
		/// <summary>
		/// Create message category for error/warning reports during import process of PlcOpenXML import.
		/// </summary>
		private static readonly IMessageCategory MESSAGE_CATEGORY = new PLCopenXMLImportMessageCategory();

		private IProgressCallback _callback;
		/// <summary>
		/// Stays null until the user picks an "all" choice; after that every later conflict in this
		/// import gets the same answer without a prompt.
		/// </summary>
		private ConflictResolve? _conflictResolveForAll;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="callback">Progress callback used to report status during PlcOpenXML import.</param>
		internal PLCopenXMLImportReporter(IProgressCallback callback)
		{
			_callback = callback;
			APEnvironment.MessageStorage.ClearMessages(MESSAGE_CATEGORY);
		}

		#region IPLCopenXMLImportReporter Members

		/// <summary>
		/// Report an error.
		/// </summary>
		/// <param name="stMessage">Message text.</param>
		public void ReportError(string stMessage)
		{
			PLCopenXMLImportMessage message = new PLCopenXMLImportMessage(stMessage, Severity.Error);
			APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, message);
		}

		/// <summary>
		/// Report a warning.
		/// </summary>
		/// <param name="stMessage">Message text.</param>
		public void ReportWarning(string stMessage)
		{
			PLCopenXMLImportMessage message = new PLCopenXMLImportMessage(stMessage, Severity.Warning);
			APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, message);
		}

		/// <summary>
		/// Resolve a conflict with an existing object.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project where the object should be copied.</param>
		/// <param name="objectGuid">GUID of the object which should be copied.</param>
		/// <returns>How to resolve the conflict.</returns>
		public ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid)
		{
			if (_conflictResolveForAll != null)
			{
				return _conflictResolveForAll.Value;
			}

			if (APEnvironment.Engine.MessageService is IMessageService4)
			{
				// Option indexes 0-5 match the order of the labels passed here; 0 is the default
				// choice.
				switch (((IMessageService4)APEnvironment.Engine.MessageService).MultipleChoicePrompt(string.Format(Resources.ResolveConflict_Text, APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid)), new string[] { Resources.ResolveConflict_Copy, Resources.ResolveConflict_CopyAll, Resources.ResolveConflict_Replace, Resources.ResolveConflict_ReplaceAll, Resources.ResolveConflict_Skip, Resources.ResolveConflict_SkipAll }, 0, true, "PLCopenXMLImportReader_ResolveConflict", nProjectHandle, objectGuid))
				{
					case 0: // Copy
						return ConflictResolve.Copy;
					case 1: // CopyAll
						_conflictResolveForAll = ConflictResolve.Copy;
						return ConflictResolve.Copy;
					case 2: // Replace
						return ConflictResolve.Replace;
					case 3: // ReplaceAll
						_conflictResolveForAll = ConflictResolve.Replace;
						return ConflictResolve.Replace;
					case 4: // Skip
						return ConflictResolve.Skip;
					// Any answer outside 0-5, such as a closed prompt, is treated as Skip All, so
					// no further prompts follow.
					case 5: // SkipAll
					default:
						_conflictResolveForAll = ConflictResolve.Skip;
						return ConflictResolve.Skip;
				}
			}

			// By default copy.
			return ConflictResolve.Copy;
		}

		/// <summary>
		/// Report that an unknown (new) object has been added.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project where the object has been copied.</param>
		/// <param name="objectGuid">GUID of the copied object.</param>
		public void ReportAdded(int nProjectHandle, Guid objectGuid)
		{
			string stObjectName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);

			PLCopenXMLImportMessage message = new PLCopenXMLImportMessage(string.Format(Resources.ReportAdded, stObjectName), Severity.Information);
			APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, message);

			// The callback may be null; progress is only advanced when one was given.
			if (_callback != null)
			{
				_callback.TaskProgress(stObjectName);
			}
		}

		/// <summary>
		/// Report that a conflict with an existing object has been replaced.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project where the object has been replaced.</param>
		/// <param name="objectGuid">GUID of the replaced object.</param>
		public void ReportReplaced(int nProjectHandle, Guid objectGuid)
		{
			string stObjectName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);

			PLCopenXMLImportMessage message = new PLCopenXMLImportMessage(string.Format(Resources.ReportReplaced, stObjectName), Severity.Information);
			APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, message);

			if (_callback != null)
			{
				_callback.TaskProgress(stObjectName);
			}
		}

		/// <summary>
		/// Report that a conflict with an existing object has been skipped.
		/// </summary>
		/// <param name="stObjectName">Name of the skipped object.</param>
		public void ReportSkipped(string stObjectName)
		{
			PLCopenXMLImportMessage message = new PLCopenXMLImportMessage(string.Format(Resources.ReportSkipped, stObjectName), Severity.Information);
			APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, message);

			if (_callback != null)
			{
				_callback.TaskProgress(stObjectName);
			}
		}

		public bool Aborting
		{
			// Like the report methods, this allows a null callback; then the import is not aborting.
			get { return _callback != null && _callback.Aborting; }
		}

		#endregion
	}
}
