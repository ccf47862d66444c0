/*
 * Tracks two FIFO queues of ushort codes for each device Guid, kept in static dictionaries shared
 * by every caller. AddDialogConfirmation queues dialog confirmations, and CheckServiceRequest
 * consumes them in order; SosSrtsServiceHandler calls it before building each request telegram. A
 * request whose mapped code is not at the head wipes all of the device's confirmations.
 * AddReplyCode queues reply codes after a reply passes every check, and CheckReplyFeedback tests
 * and drains them. Passing Guid.Empty to either Clear method empties that dictionary for all
 * devices, which is why the other methods reject it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    [ConditionalActivateMessages("AP.Safety")]    
    internal static class SosOnlineController
    {
        /// <summary>
        /// Upper bound on queued reply codes per device; once 32 are stored, AddReplyCode throws
        /// instead of enqueuing.
        /// </summary>
        const int MAX_COUNT_REPLY_CODES = 32;

        /// <summary>
        /// List of the confirmed SRTS services with 1) reply 2) none response 3) default response
        /// IMPORTANT: Each receiving of a valid reply will remove all previous services, because we
        /// must have received a response for all preceding service requests.
        /// </summary>
        internal static void AddReplyCode(Guid guidDeviceObject, ushort usSrtsServiceCode)
        {
            if (guidDeviceObject == Guid.Empty)
                throw new ArgumentException("Empty Guid", "guidDeviceObject");

            // Codes outside ProvidesReplyFeedback are dropped silently, e.g. 0x0101 stores nothing
            // while 0x4001 is queued.
            if (!ProvidesReplyFeedback(usSrtsServiceCode))
                return;

            if (!s_dictReplyCodes.ContainsKey(guidDeviceObject))
            {
                // A new device gets an empty queue and skips the limit check, so its first code is
                // always accepted.
                s_dictReplyCodes.Add(guidDeviceObject, new Queue<ushort>());
            }
            else if (s_dictReplyCodes[guidDeviceObject].Count >= MAX_COUNT_REPLY_CODES)
            {
                throw new InvalidOperationException("Maximum number of stored reply codes reached: " + MAX_COUNT_REPLY_CODES.ToString());
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            s_dictReplyCodes[guidDeviceObject].Enqueue(usSrtsServiceCode);
        }

        internal static bool CheckReplyFeedback(Guid guidDeviceObject, ushort usSrtsServiceCode)
        {
            if (guidDeviceObject == Guid.Empty)
                throw new ArgumentException("Empty Guid", "guidDeviceObject");

            // Unlike AddReplyCode, an unsupported code here is an error rather than a no-op.
            if (!ProvidesReplyFeedback(usSrtsServiceCode))
                throw new ArgumentException("Unsupported Service", "usSrtsServiceCode");
 
            if (!s_dictReplyCodes.ContainsKey(guidDeviceObject))
                return false;

            var queueReplyCodes = s_dictReplyCodes[guidDeviceObject];
            // The result is taken before draining because the loop removes the code. Dequeuing
            // from the head until the code is gone also discards every earlier entry: queue
            // [0x4001, 0x1101, 0x4101] checked for 0x1101 loses 0x4001 and 0x1101, leaves [0x4101]
            // and returns true. A missing code drains nothing, returns false, and the device's
            // whole queue is dropped below.
            var boResult = queueReplyCodes.Contains(usSrtsServiceCode);
            while (queueReplyCodes.Contains(usSrtsServiceCode))
                queueReplyCodes.Dequeue();

            // remove entry
            if (!boResult || queueReplyCodes.Count == 0)
                ClearReplyCodes(guidDeviceObject);
            else
                InternalHelper.DoNothingButRespectCodingRules();

            return boResult;
        }

        /// <summary>
        /// Guid.Empty clears reply codes for all devices; an unknown Guid is ignored by Remove.
        /// </summary>
        internal static void ClearReplyCodes(Guid guidDeviceObject)
        {
            if (guidDeviceObject == Guid.Empty)
                s_dictReplyCodes.Clear();
            else
                s_dictReplyCodes.Remove(guidDeviceObject);
        }

        /// <summary>
        /// List of confirmed SOS services with 1) dialog 2) none dialog 3) default dialog
        /// Each dialog acknowledged is preceding a service code, because the remote device is waiting for this service after
        /// query the dialog (diagnostic message with dialog query)
        /// Each dialog not acknowledged is removed
        /// Is there a dialog without any service - the device has been disconnected, since not all data (dialog and service) are transmitted
        /// </summary>
        internal static void AddDialogConfirmation(Guid guidDeviceObject, ushort usSosServiceCode)
        {
            if (guidDeviceObject == Guid.Empty)
                throw new ArgumentException("Empty Guid", "guidDeviceObject");

            // Only codes 0 to 7 are accepted; RemoveDialogConfirmation enforces the same range.
            if (usSosServiceCode >= 8)
                throw new ArgumentException("Invalid service code", "usSosServiceCode");

            // the service None is triggered by each new connection accepted.
            if (usSosServiceCode == 0)
            {
                // Code 0 first resets both queues of the device, so it is then queued alone in a
                // fresh queue and can never be rejected as a duplicate.
                ClearDialogConfirmations(guidDeviceObject);
                ClearReplyCodes(guidDeviceObject); 
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            // add new list for device
            if (!s_dictApprovedServices.ContainsKey(guidDeviceObject))
            {
                s_dictApprovedServices.Add(guidDeviceObject, new Queue<ushort>());
            }
            else if (s_dictApprovedServices[guidDeviceObject].Contains(usSosServiceCode))
            {
                // Each code may be queued once per device until it is consumed or cleared.
                throw new ArgumentException("Duplicate service code", "usSosServiceCode");
            }

            s_dictApprovedServices[guidDeviceObject].Enqueue(usSosServiceCode);
        }

        internal static bool CheckServiceRequest(Guid guidDeviceObject, ushort usCurrentSrtsServiceCode)
        {
            if (guidDeviceObject == Guid.Empty)
                throw new ArgumentException("Empty Guid", "guidDeviceObject");

            // Only the eight SRTS values mapped in GetServiceCodeFromValue are checked; any other
            // value passes without touching the queues.
            SosServiceCode pnsCode = GetServiceCodeFromValue(usCurrentSrtsServiceCode);
            if (pnsCode == SosServiceCode.UNCHECKED)
            {
                // flag is not important
                return true;
            }
            InternalHelper.DoNothingButRespectCodingRules();

            if (!s_dictApprovedServices.ContainsKey(guidDeviceObject))
                return false;

            var queueApprovedServices = s_dictApprovedServices[guidDeviceObject];
            // Only the head of the queue counts. A match dequeues it. A mismatch or an empty queue
            // removes all confirmations of the device, so a later request needs fresh
            // confirmations even if its code was queued further back.
            bool bConfirmedService = queueApprovedServices.Count > 0 && queueApprovedServices.Peek() == (ushort)pnsCode;
            if (bConfirmedService)
                RemoveDialogConfirmation(guidDeviceObject, (ushort)pnsCode);
            else
                ClearDialogConfirmations(guidDeviceObject);

            return bConfirmedService;
        }

        /// <summary>
        /// Dequeues the head only when it equals the given code. When the queue ends up empty, the
        /// device entry is removed, so CheckServiceRequest returns false for that device until new
        /// confirmations arrive.
        /// </summary>
        internal static void RemoveDialogConfirmation(Guid guidDeviceObject, ushort usSosServiceCode)
        {
            if (guidDeviceObject == Guid.Empty)
                throw new ArgumentException("Empty Guid", "guidDeviceObject");

            if (usSosServiceCode >= 8)
                throw new ArgumentException("Invalid service code", "usSosServiceCode");

            // no relation is a special case
            // optional confirmation is not a bug
            if (!s_dictApprovedServices.ContainsKey(guidDeviceObject))
                return;

            InternalHelper.DoNothingButRespectCodingRules();

            var queueApprovedServices = s_dictApprovedServices[guidDeviceObject];
            if (queueApprovedServices.Count > 0)
            {
                // A different head is left in place and nothing is removed.
                if (queueApprovedServices.Peek() != usSosServiceCode)
                {
                    return;
                }
                InternalHelper.DoNothingButRespectCodingRules();
                queueApprovedServices.Dequeue();
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            if (queueApprovedServices.Count == 0)
            {
                s_dictApprovedServices.Remove(guidDeviceObject);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// Guid.Empty clears confirmations for all devices; otherwise only the given device's queue
        /// is dropped.
        /// </summary>
        internal static void ClearDialogConfirmations(Guid guidDeviceObject)
        {
            // no further requires, because we do not disapprove until we receive a request
            if (guidDeviceObject == Guid.Empty)
                s_dictApprovedServices.Clear();
            else 
                s_dictApprovedServices.Remove(guidDeviceObject);
        }

        /// <summary>
        /// Maps raw SRTS service values to SosServiceCode; unlisted values become UNCHECKED, which
        /// CheckServiceRequest lets pass.
        /// </summary>
        private static SosServiceCode GetServiceCodeFromValue(ushort usValue)
        {
            switch (usValue)
            {
                case 0x0101:
                    return SosServiceCode.DEVSRV_CONNECT;
                case 0x0201:
                    return SosServiceCode.DEVSRV_CONNECTNEW;
                case 0x4001:
                    return SosServiceCode.DEVSRV_CREATE_BOOTAPP;
                case 0x4201:
                    return SosServiceCode.DEVSRV_DELETE_BOOTAPP;
                case 0x4101:
                    return SosServiceCode.DEVSRV_RESTART_BOOTAPP;
                case 0x1101:
                    return SosServiceCode.DEVSRV_CLEAR_TO_FW;
                case 0x0102:
                    return SosServiceCode.APPSRV_LOGIN;
                case 0x2002:
                    return SosServiceCode.APPSRV_ENTER_OP_DEBUG;
                default:
                    return SosServiceCode.UNCHECKED;
            }
        }

        /// <summary>
        /// Lists the five service values whose replies are recorded for CheckReplyFeedback; 0x1001
        /// is the only one that GetServiceCodeFromValue leaves unchecked.
        /// </summary>
        private static bool ProvidesReplyFeedback(ushort usSrtsServiceCode)
        {
            switch (usSrtsServiceCode)
            {
                case 0x1001:
                case 0x1101:
                case 0x4001:
                case 0x4101:
                case 0x4201:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Per-device queues of confirmed codes, holding the ushort values that CheckServiceRequest
        /// compares with (ushort)SosServiceCode.
        /// </summary>
        private static readonly Dictionary<Guid, Queue<ushort>> s_dictApprovedServices = new Dictionary<Guid, Queue<ushort>>();

        /// <summary>
        /// Per-device queues of raw SRTS service codes from accepted replies, capped at
        /// MAX_COUNT_REPLY_CODES each.
        /// </summary>
        private static readonly Dictionary<Guid, Queue<ushort>> s_dictReplyCodes = new Dictionary<Guid, Queue<ushort>>();
    }
}
