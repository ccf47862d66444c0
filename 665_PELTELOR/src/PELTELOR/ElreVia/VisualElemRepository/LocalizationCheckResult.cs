using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Target Result

	/// <summary>
	/// Collects messages of one check run in the order they were added.
	/// </summary>
	internal class LocalizationCheckResult
	{
		/// <summary>
		/// Adds a message to the list of results.
		/// </summary>
		public void AddMessage(Severity severity, string stText, Guid gdObject, int nProjectHandle, long lPosition, short sOffset, short sLength)
		{
			// Messages are only appended, never removed or deduplicated, so the same text can
			// appear several times.
			_lstMessages.Add(new VisualElementRepositoryMessage(stText, severity, nProjectHandle, gdObject, lPosition, sOffset, sLength));
		}

		/// <summary>
		/// Add an error message to the list of results.
		/// </summary>
		public void AddError(string stText, Guid gdObject, int nProjectHandle, long lPosition, short sOffset, short sLength)
		{
			AddMessage(Severity.Error, stText, gdObject, nProjectHandle, lPosition, sOffset, sLength);
		}

		/// <summary>
		/// Add a warning to the list of results.
		/// </summary>
		public void AddWarning(string stText, Guid gdObject, int nProjectHandle, long lPosition, short sOffset, short sLength)
		{
			AddMessage(Severity.Warning, stText, gdObject, nProjectHandle, lPosition, sOffset, sLength);
		}
		
		public IEnumerable<IMessage> GetResultingMessages()
		{
			return this._lstMessages;
		}

		public Severity MostFatalSeverity
		{
			get
			{
				// Computed on every read from the current message list.
				return Utilities.GetMostFatalSeverity(this._lstMessages);
			}
		}

		List<IMessage> _lstMessages = new List<IMessage>();
	}
	#endregion
}
