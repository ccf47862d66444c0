/*
 * Storage record for one com service. It holds the service, the callback that receives its
 * responses, the communication reference learned from the connect response, and every invoke ID
 * routed to it, starting with the ID from the connect request.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace TCISupport.FDT
{
    internal class FdtComServiceStorageItem
    {
        private readonly IFdtComService _comService;
        private readonly IFdtCommunicationEventsInternal _callback;
        private string _stComRef = string.Empty;
        private readonly List<string> _stInvokeIDs = new List<string>();

        internal FdtComServiceStorageItem(IFdtComService comService, IFdtCommunicationEventsInternal callback,
            string stInvokeID)
        {
            _comService = comService;
            _callback = callback;
            _stInvokeIDs.Add(stInvokeID);
        }

        #region Properties

        internal IFdtComService ComService
        {
            get { return _comService; }
        }

        internal IFdtCommunicationEventsInternal Callback
        {
            get { return _callback; }
        }

        /// <summary>
        /// Returns whichever invoke ID is first in the list. The constructor puts the connect
        /// request's ID there, and RemoveInvokeID can take it out.
        /// </summary>
        internal string InitialInvokeID
        {
            get { return _stInvokeIDs[0]; }
        }

        internal List<string> ListOfInvokeIDs
        {
            get { return _stInvokeIDs; }
        }

        internal string CommunicationReference
        {
            get { return _stComRef; }
        }

        #endregion

        internal void UpdateComRef(string stComRef)
        {
            _stComRef = stComRef;
        }

        internal void AddInvokeID(string stInvokeID)
        {
            _stInvokeIDs.Add(stInvokeID);
        }

        internal void RemoveInvokeID(string stInvokeID)
        {
            _stInvokeIDs.Remove(stInvokeID);
        }
    }
}
