/*
 * Keeps one entry per open com service and finds entries for each request and response. Entries
 * are added on connect with their first invoke ID and get their communication reference from the
 * connect response. They gain more invoke IDs as requests are routed and are removed on
 * disconnect. Every lookup except the connect response takes the communication reference from a
 * fieldbus frame, so it depends on ExtractCommunicationReference.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.FdtCommunicationManager;
using TCISupport.FDT;

namespace TCISupport.FDT
{
    internal class FdtCommunicationServiceStorage
    {
        private readonly List<FdtComServiceStorageItem> _comServices = new List<FdtComServiceStorageItem>();

        internal void AddNewComServiceToStorage(IFdtComService comService, IFdtCommunicationEventsInternal callback, string stInvokeID)
        {
            // Entries without a service or callback, or with an empty invoke ID, are not stored,
            // and no error is raised.
            if (comService != null && callback != null && stInvokeID != string.Empty)
            {
                _comServices.Add(new FdtComServiceStorageItem(comService, callback, stInvokeID));
            }
        }

        internal IFdtCommunicationEventsInternal FindAndUpdateCallback(string stFieldbusFrame, string stInvokeID)
        {
            string stComRef = ExtractCommunicationReference(stFieldbusFrame);

            foreach (FdtComServiceStorageItem item in _comServices)
            {
                // Invoke IDs are compared ignoring case, and only against the first ID of each
                // entry.
                if (item.InitialInvokeID.ToLowerInvariant() == stInvokeID.ToLowerInvariant())
                {
                    item.UpdateComRef(stComRef);
                    return item.Callback;
                }
            }

            return null;
        }

        internal void DeleteObsoleteComServiceFromStorage(string stFieldbusFrame)
        {
            string stComRef = ExtractCommunicationReference(stFieldbusFrame);

            // Only the first entry with that reference is removed. The break is required because
            // removing from the list makes the foreach throw on its next step.
            foreach (FdtComServiceStorageItem item in _comServices)
            {
                if (item.CommunicationReference == stComRef)
                {
                    _comServices.Remove(item);
                    break;
                }
            }
        }

        internal void RemoveInvokeIDFromComService(string stInvokeID)
        {
            foreach (FdtComServiceStorageItem item in _comServices)
            {
                if (item.ListOfInvokeIDs.Contains(stInvokeID))
                {
                    item.RemoveInvokeID(stInvokeID);
                    break;
                }
            }
        }

        /// <summary>
        /// The first pass matches by reference. The second pass searches every entry's invoke ID
        /// list, and a hit there removes that ID from the entry. Returns null when neither pass
        /// matches.
        /// </summary>
        internal IFdtCommunicationEventsInternal FindCallbackByComRef(string stInvokeID, string stComRef)
        {
            // Find Callback by communication reference
            foreach (FdtComServiceStorageItem item in _comServices)
            {
                if (item.CommunicationReference == stComRef)
                {
                    return item.Callback;
                }
            }

            // Find Callback by initial InvokeID
            foreach (FdtComServiceStorageItem item in _comServices)
            {
                if (item.ListOfInvokeIDs.Contains(stInvokeID))
                {
                    item.RemoveInvokeID(stInvokeID);
                    return item.Callback;
                }
            }

            return null;
        }

        internal IFdtCommunicationEventsInternal FindCallback(string stInvokeID, string stFieldbusFrame)
        {
            return FindCallbackByComRef(stInvokeID, ExtractCommunicationReference(stFieldbusFrame));
        }

        internal IFdtComService FindComService(string stInvokeID, string stFieldbusFrame)
        {
            string stComRef = ExtractCommunicationReference(stFieldbusFrame);

            foreach (FdtComServiceStorageItem item in _comServices)
            {
                if (item.CommunicationReference == stComRef)
                {
                    // The invoke ID is recorded so responses can still be routed by it;
                    // TransactionRequest removes it again when the request fails.
                    item.AddInvokeID(stInvokeID);
                    return item.ComService;
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the text between the first two double quotes after the word
        /// communicationReference. For example, in communicationReference="ABC" nStart points just
        /// past the first quote and nEnd at the second, which gives ABC. The value is returned only
        /// if it parses as a GUID; otherwise, or when the word or the quotes are missing, the
        /// result is string.Empty.
        /// </summary>
        private string ExtractCommunicationReference(string stFieldbusFrame)
        {
            string resultValue = string.Empty;

            // Extract communication reference from the fieldbus frame
            int nIndexOne = stFieldbusFrame.IndexOf("communicationReference");
            if (nIndexOne >= 0)
            {
                int nStart = stFieldbusFrame.IndexOf('"', nIndexOne) + 1;
                int nEnd = stFieldbusFrame.IndexOf('"', nStart);
                if (nStart > 0 && nEnd > 0 && nEnd > nStart)
                {
                    resultValue = stFieldbusFrame.Substring(nStart, nEnd - nStart);
                    Guid comRef;

                    if (Guid.TryParse(resultValue, out comRef))
                    {
                        return resultValue;
                    }
                }
            }

            return string.Empty;
        }
    }
}
