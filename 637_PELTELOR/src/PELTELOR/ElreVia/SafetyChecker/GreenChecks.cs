/*
 * Checks the checker NVL senders and receivers of a safety application for consistency and reports
 * each problem to the build message storage. GreenProjectChecks first honours an OEM switch that
 * can skip every check. It then splits the application's sub-objects into sender and receiver
 * lists, and gathers every sender and receiver of the primary project to compare them against.
 * CheckSNVLSenders and then CheckSNVLReceivers run numbered passes over those lists, reloading
 * objects through the object manager and comparing group numbers, receiver counts, list
 * identifiers, ports, safety addresses, IP addresses and declaration hashes. Every finding goes
 * through ShowGreenMsg, which raises a shared error or warning counter passed by reference, and
 * ShowAdditionalInformation adds follow-up lines that point at related objects; the counters then
 * decide the boolean result.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyChecker.MessageOutput;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SafetyChecker
{
    /// <summary>
    /// Stateless holder of the checks: nothing is kept between calls, so all results flow back only
    /// through the out/ref counters and the global message storage.
    /// </summary>
    public static class GreenChecks
    {
        #region Constants

        /// <summary>
        /// Category under which the OEM customization is asked for the switch that disables these
        /// checks.
        /// </summary>
        private const string CSTCATEGORY_SAFETYCHECKER = "SafetyChecker";

        #endregion

        #region Public methods

        /// <summary>
        /// Returns false if any error or fatal message was raised, or if warnings were raised and
        /// the application object asks for warnings to count as errors; otherwise true. numWarnings
        /// and numErrors start at zero and end up holding the totals counted by ShowGreenMsg during
        /// this run.
        /// </summary>
        public static bool GreenProjectChecks(IMetaObjectStub mostApp, out int numWarnings, out int numErrors)
        {
            numWarnings = 0;
            numErrors = 0;

            // GetBoolValue is only read after HasValue confirms the key exists; a missing key
            // simply means the checks run.
            bool bIsCDM = APEnvironment.Engine.OEMCustomization.HasValue(CSTCATEGORY_SAFETYCHECKER, "SafetyDisableNetVarChecks");
            if (bIsCDM)
            {
                if (APEnvironment.Engine.OEMCustomization.GetBoolValue(CSTCATEGORY_SAFETYCHECKER, "SafetyDisableNetVarChecks"))
                {
                    // With the switch set, every check is skipped and the method reports success
                    // while both counters are still zero.
                    return true;
                }
            }


            // These two lists hold only the objects under this application and decide which
            // objects get checked; the all-project lists built below are only what they are
            // compared against.
            List<Guid> senderGuids = new List<Guid>();
            List<Guid> receiverGuids = new List<Guid>();
            foreach (var guid in mostApp.SubObjectGuids)
            {
                IMetaObjectStub objstub = APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, guid);
                // A type that implements the sender checker interface goes to the sender list and
                // the continue stops it from also being tested as a receiver, so each object lands
                // in at most one list. Objects that implement neither interface are ignored.
                if (typeof(ISafetyNVLSndCheckerInformation).IsAssignableFrom(objstub.ObjectType))
                {
                    senderGuids.Add(guid);
                    continue;
                }
                if (typeof(ISafetyNVLRecCheckerInformation).IsAssignableFrom(objstub.ObjectType))
                {
                    receiverGuids.Add(guid);
                }
            }

            // Collected from the primary project rather than from mostApp, so senders and
            // receivers in other applications of the same project take part in uniqueness and
            // association checks.
            List<Guid> allRecGuids = new List<Guid>();
            List<Guid> allSndGuids = new List<Guid>();

            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid[] allProjGuids = APEnvironment.ObjectMgr.GetAllObjects(primaryProjectHandle);
            // Same split as above: senders first, receivers only if the object is not a sender.
            foreach (var guid in allProjGuids)
            {
                IMetaObjectStub objstub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, guid);
                if (typeof(ISafetyNVLSndCheckerInformation).IsAssignableFrom(objstub.ObjectType))
                {
                    allSndGuids.Add(guid);
                    continue;
                }
                if (typeof(ISafetyNVLRecCheckerInformation).IsAssignableFrom(objstub.ObjectType))
                {
                    allRecGuids.Add(guid);
                }
            }

            // Sender passes run before receiver passes, so sender messages come first in the
            // message list.
            try
            {
                CheckSNVLSenders(mostApp, senderGuids, allSndGuids, allRecGuids, ref numErrors, ref numWarnings);

                CheckSNVLReceivers(mostApp, receiverGuids, allRecGuids, ref numErrors, ref numWarnings);
            }
            catch
            {
                // Any exception thrown in either pass ends all remaining checks and is reported as
                // one fatal message with code 1 and position -1. Fatal counts as an error, so the
                // method then returns false; messages and counts raised before the exception are
                // kept.
                ShowGreenMsg(ErrorMessagesGreen.InternalError, Severity.Fatal, mostApp.ProjectHandle, Guid.Empty,
                    -1, 1, ref numErrors, ref numWarnings);
            }

            // Errors fail the check whatever the warnings-as-errors setting is.
            if (numErrors > 0)
            {
                return false;
            }

            bool bWarningsAsError = false;
            // If the application object cannot be read as ISafetyApplicationObject,
            // bWarningsAsError stays false and warnings alone never fail the check.
            ISafetyApplicationObject appObject = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, mostApp.ObjectGuid).Object as ISafetyApplicationObject;
            if (appObject != null)
            {
                bWarningsAsError = appObject.CheckerParams.WarningsAsErrors;
            }

            // In this class only the sender IP check (code 106) raises warnings, so this line only
            // matters when that check has fired.
            if (bWarningsAsError && numWarnings > 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs eight independent passes, numbered in the comments, over the senders of this
        /// application. Each pass reloads the checker objects through ObjectMgr and compares them
        /// with the project-wide lists. Error codes 100 to 107 match the passes in order. A
        /// receiver is taken to belong to a sender when its CIAssociatedSender equals the sender's
        /// object Guid. Passes that report many findings raise one error per sender and then one
        /// additional line per related object, using a flag to suppress repeated errors.
        /// </summary>
        private static void CheckSNVLSenders(IMetaObjectStub mostApp, List<Guid> senderGuids, List<Guid> allSndGuids,
            List<Guid> allRecGuids, ref int numErrors, ref int numWarnings)
        {
            foreach (var currSenderGuid in senderGuids)
            {
                // The object is read with mostApp.ProjectHandle, the same handle used for the
                // comparison objects below.
                var currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                // 1
                bool bOccuranceFound = false;
                // for each sender object check the listident group against all other sender objects
                foreach (var compSenderGuid in allSndGuids)
                {
                    // check against other senders but not againt itself
                    if (currSenderGuid != compSenderGuid)
                    {
                        // Comparison is by group value only; the Guid test above keeps a sender
                        // from matching itself. Example: senders A, B and C with A and C in group
                        // 5 give one error on A pointing to C and one on C pointing to A.
                        var compSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, compSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                        if (currSndChkInfo.CISNVLIdentGroup == compSndChkInfo.CISNVLIdentGroup)
                        {
                            //'Check sender: Groupidents are not unique; occurs multiple times in project: %s'
                            long nPosition = (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).GetPositionForNetVarItem(NVLPositions.CheckerNVLGroupNo);
                            // Only the first matching sender raises error 100 for the current
                            // sender; every further match only adds a "see" line, all at the
                            // current sender's group-number position.
                            if (!bOccuranceFound)
                            {
                                bOccuranceFound = true;

                                // The clashing group value is passed as the format argument of the
                                // message text.
                                ShowGreenMsg(ErrorMessagesGreen.SndGroupOfListidentsNotUnique, Severity.Error,
                                    (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                                    (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid,
                                    nPosition, 100, ref numErrors, ref numWarnings, currSndChkInfo.CISNVLIdentGroup);
                            }

                            // The position given here is the current sender's group position, but
                            // it is attached to the other sender's object.
                            ShowAdditionalInformation(ErrorMessagesGreen._seeNVLWithSameGroupNo, (compSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                                (compSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid, nPosition);
                        }
                    }
                }
            }

            // Pass 2 counts how many receivers in the project name this sender and flags the
            // sender once the count goes past CIMaxNumberOfReceivers.
            foreach (var currSenderGuid in senderGuids)
            {
                var currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                // 2
                // - no additional compare required
                // - one sender object is associated with several checker objects
                // save all associated checker objects
                int nCounter = 0;
                foreach (var recGuid in allRecGuids)
                {
                    var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, recGuid).Object as ISafetyNVLRecCheckerInformation;
                    // Association is read from the receiver's side; the sender does not list its
                    // receivers here.
                    if (currRecChkInfo.CIAssociatedSender == currSndChkInfo.CIMetaObject.ObjectGuid)
                    {
                        nCounter++;
                        // Example: with a maximum of 2 and three associated receivers, the third
                        // raises the count to 3, error 101 is raised once and the break ends the
                        // scan for this sender. With a maximum of 0, the first associated receiver
                        // already fails.
                        if (nCounter > currSndChkInfo.CIMaxNumberOfReceivers)
                        {
                            //'Sender check failure %s: Sender shall not serve more than %s receivers.'
                            long nPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerAssociatedReceivers);

                            ShowGreenMsg(ErrorMessagesGreen.SndCheckTooManyReceivers, Severity.Error,
                                (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                                (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid,
                                nPosition, 101, ref numErrors, ref numWarnings);
                            break;
                        }
                    }
                }
            }

            // Pass 3 checks that every sender item sharing a receiver's even list identifier uses
            // the same port as that receiver.
            foreach (var currSenderGuid in senderGuids)
            {
                var currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                // 3
                // - sender port shall be the same as in receiver
                foreach (var recGuid in allRecGuids)
                {
                    var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, recGuid).Object as ISafetyNVLRecCheckerInformation;
                    // Only the receiver's first network item is used; its even list identifier is
                    // what links the receiver to a sender item in this pass and in most passes
                    // below.
                    INetVarNetworkConfigItemCheckerInformation currRecItem = currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation;
                    string stCurrRecEvenIdent = currRecItem.CIAssociatedListIdent.CIListIdentifierEven;

                    // Receivers belonging to other senders are skipped after their first item has
                    // already been read.
                    if (currRecChkInfo.CIAssociatedSender == currSndChkInfo.CIMetaObject.ObjectGuid)
                    {
                        for (int k = 0; k < currSndChkInfo.CISNVLNetworkItems.Count; ++k)
                        {
                            INetVarNetworkConfigItemCheckerInformation itmSndItem = currSndChkInfo.CISNVLNetworkItems[k] as INetVarNetworkConfigItemCheckerInformation;
                            // Items are matched on the even list identifier only; the odd
                            // identifier is only shown in the message text.
                            if (itmSndItem.CIAssociatedListIdent.CIListIdentifierEven == stCurrRecEvenIdent)
                            {
                                // Ports are compared as returned by CIPort; no parsing or
                                // normalising takes place. No flag is used here, so each
                                // mismatching item and receiver pair raises its own error 102.
                                if (itmSndItem.CIPort != currRecItem.CIPort)
                                {
                                    //'Port mismatch in sender %s. Portnumber of receiver %s associated with Listidents %s : %s  is defined different to sender!'
                                    long nPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.SNVLPort, k);

                                    // Arguments are the sender item's port followed by its even
                                    // and odd list identifiers.
                                    ShowGreenMsg(ErrorMessagesGreen.SndCheckPortMismatch, Severity.Error,
                                        (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                                        (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid,
                                        nPosition, 102, ref numErrors, ref numWarnings,
                                        itmSndItem.CIPort, itmSndItem.CIAssociatedListIdent.CIListIdentifierEven,
                                        itmSndItem.CIAssociatedListIdent.CIListIdentifierOdd);

                                    // The additional line points at the receiver's first port
                                    // entry, index 0, since only that item was compared.
                                    nPosition = currRecChkInfo.GetPositionForNetVarItem(NVLPositions.SNVLPort, 0);
                                    ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                                        (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid, nPosition);
                                }
                            }
                        }
                    }
                }
            }

            // Pass 4 looks for list identifiers used by this sender that more than one receiver in
            // the project also uses, and reports them as one error 103 per sender.
            foreach (var currSenderGuid in senderGuids)
            {
                var currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                // 4
                // listidents: each listident is used only once per sender
                {
                    // save and count all listidents in a sender
                    Dictionary<string, Guid> associatedListIdents = new Dictionary<string, Guid>();
                    // Each entry holds a receiver object plus the even and odd identifiers, used
                    // later for one "see" line each.
                    List<Tuple<IMetaObject, string, string>> listidentsToCheckForWarnings = new List<Tuple<IMetaObject, string, string>>();
                    bool warningFound = false;
                    for (int i = 0; i < currSndChkInfo.CISNVLNetworkItems.Count; ++i)
                    {
                        var sndItem = currSndChkInfo.CISNVLNetworkItems[i] as INetVarNetworkConfigItemCheckerInformation;
                        // Makes sure the receiver stored first is added to the report list only
                        // once per sender item, however many duplicates follow.
                        bool bWarningChecked = false;
                        foreach (var currRecGuid in allRecGuids)
                        {
                            var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                            INetVarNetworkConfigItemCheckerInformation recItem = currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation;
                            // This pass matches by list identifier alone and does not look at
                            // CIAssociatedSender, so receivers tied to other senders can also
                            // clash.
                            if (sndItem.CIAssociatedListIdent.CIListIdentifierEven == recItem.CIAssociatedListIdent.CIListIdentifierEven)
                            {
                                if (!associatedListIdents.ContainsKey(recItem.CIAssociatedListIdent.CIListIdentifierEven))
                                {
                                    associatedListIdents.Add(recItem.CIAssociatedListIdent.CIListIdentifierEven, currRecGuid);
                                }
                                else
                                {
                                    // Example: sender item X with receivers R1 and R2 both using
                                    // X. R1 is stored in the dictionary; R2 lands here, adding
                                    // (R2, X) and then (R1, X), so the report lists both
                                    // receivers.
                                    warningFound = true;
                                    listidentsToCheckForWarnings.Add(Tuple.Create((currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject,
                                        sndItem.CIAssociatedListIdent.CIListIdentifierEven, sndItem.CIAssociatedListIdent.CIListIdentifierOdd));
                                    if (!bWarningChecked)
                                    {
                                        // The stored value is the Guid of the receiver seen first,
                                        // and it is read below as a receiver checker object.
                                        associatedListIdents.TryGetValue(recItem.CIAssociatedListIdent.CIListIdentifierEven, out Guid tempSndGuid);

                                        var tempSendRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, tempSndGuid).Object as ISafetyNVLRecCheckerInformation;
                                        listidentsToCheckForWarnings.Add(Tuple.Create((tempSendRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject,
                                            sndItem.CIAssociatedListIdent.CIListIdentifierEven, sndItem.CIAssociatedListIdent.CIListIdentifierOdd));

                                        bWarningChecked = true;
                                    }
                                }
                            }
                        }
                    }
                    //'Checker check failure: At least one listident is associated to multiple NVLs of type checker.'
                    if (warningFound)
                    {
                        // The position is the sender's associated-list-identifier entry and is
                        // reused for every "see" line.
                        long nPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerAssociatedListidents);
                        ShowGreenMsg(ErrorMessagesGreen.SndCheckListidentsUsedMultipeTimes, Severity.Error, (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                            (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid,
                            nPosition, 103, ref numErrors, ref numWarnings);

                        // Entries come in the order they were added, so the later duplicate
                        // appears before the receiver stored first.
                        foreach (var listidentsToCheckForWarning in listidentsToCheckForWarnings)
                        {
                            var metaObj = listidentsToCheckForWarning.Item1;
                            var evenListIdent = listidentsToCheckForWarning.Item2;
                            var oddListIdent = listidentsToCheckForWarning.Item3;
                            ShowAdditionalInformation(ErrorMessagesGreen._seeNVLWithListident, metaObj.ProjectHandle, metaObj.ObjectGuid, nPosition,
                                evenListIdent, oddListIdent);
                        }
                    }
                    // Both collections are declared inside the loop body, so each sender already
                    // starts with empty ones.
                    associatedListIdents.Clear();
                    listidentsToCheckForWarnings.Clear();
                }
            }

            // Pass 5 checks that every receiver associated with this sender has an even list
            // identifier, and that the sender has an item with that identifier.
            foreach (var currSenderGuid in senderGuids)
            {
                var currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                // 5
                // - no additional compare required
                bool bInvalidListFound = false;
                foreach (var currRecGuid in allRecGuids)
                {
                    var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                    INetVarNetworkConfigItemCheckerInformation recItem = currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation;
                    if (currRecChkInfo.CIAssociatedSender == currSndChkInfo.CIMetaObject.ObjectGuid)
                    {
                        // An empty even identifier takes this branch and is never searched among
                        // the sender's items.
                        if (recItem.CIAssociatedListIdent.CIListIdentifierEven == string.Empty)
                        {
                            // '%s - Error N%s: One of the associated receivers does not provide the listident.'
                            long nPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerAssociatedListidents);

                            // Both branches below share bInvalidListFound, so a sender raises
                            // error 104 at most once, while every faulty receiver gets its own
                            // "see" line.
                            if (!bInvalidListFound)
                            {
                                bInvalidListFound = true;
                                ShowGreenMsg(ErrorMessagesGreen.SndCheckNoValidListident, Severity.Error,
                                    currSndChkInfo.CIMetaObject.ProjectHandle, currSndChkInfo.CIMetaObject.ObjectGuid,
                                    nPosition, 104, ref numErrors, ref numWarnings);
                            }

                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, currRecChkInfo.CIMetaObject.ProjectHandle,
                                currRecChkInfo.CIMetaObject.ObjectGuid, nPosition);
                        }
                        else
                        {
                            bool bIdentFound = false;
                            // The loop keeps going after a match; bIdentFound only records whether
                            // one item matched at least once.
                            for (int k = 0; k < currSndChkInfo.CISNVLNetworkItems.Count; ++k)
                            {
                                INetVarNetworkConfigItemCheckerInformation itmSendItem = currSndChkInfo.CISNVLNetworkItems[k] as INetVarNetworkConfigItemCheckerInformation;
                                if (itmSendItem.CIAssociatedListIdent.CIListIdentifierEven == recItem.CIAssociatedListIdent.CIListIdentifierEven)
                                {
                                    bIdentFound = true;
                                }
                            }
                            if (!bIdentFound)
                            {
                                // '%s - Error N%s: One of the associated receivers does not provide the listidents.'
                                long nPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerAssociatedListidents);

                                if (!bInvalidListFound)
                                {
                                    bInvalidListFound = true;
                                    ShowGreenMsg(ErrorMessagesGreen.SndCheckNoValidListident, Severity.Error, currSndChkInfo.CIMetaObject.ProjectHandle,
                                        currSndChkInfo.CIMetaObject.ObjectGuid,
                                        nPosition, 104, ref numErrors, ref numWarnings);
                                }

                                ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, currRecChkInfo.CIMetaObject.ProjectHandle,
                                    currRecChkInfo.CIMetaObject.ObjectGuid, nPosition);
                            }
                        }
                    }
                }
            }

            // Pass 6 requires every receiver associated with this sender to carry the sender's
            // safety address.
            foreach (var currSenderGuid in senderGuids)
            {
                var currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                // 6
                // - safety address must be the same in every sender/receiver
                bool bAddressMismatchFound = false;
                foreach (var currRecGuid in allRecGuids)
                {
                    var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                    // The association test comes first, so receivers of other senders never reach
                    // the address comparison.
                    if (currRecChkInfo.CIAssociatedSender == currSndChkInfo.CIMetaObject.ObjectGuid &&
                        currSndChkInfo.CISafetyAddress != currRecChkInfo.CISafetyAddress)
                    {
                        // "The Sender '{0}' and its connected Receiver '{1}' have different SafetyAddresse: '{2}' and {3}. Please check the setting SafetyAddress for the CheckerNVLs!"
                        if (!bAddressMismatchFound)
                        {
                            bAddressMismatchFound = true;

                            // The error is placed at the sender's safety-address entry, while each
                            // "see" line below points at the receiver's associated-sender entry.
                            long nSndPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.SafetyAddress);

                            ShowGreenMsg(ErrorMessagesGreen.SafetyAddressMismatch, Severity.Error, currSndChkInfo.CIMetaObject.ProjectHandle,
                                currSndChkInfo.CIMetaObject.ObjectGuid,
                                nSndPosition, 105, ref numErrors, ref numWarnings);
                        }

                        long nPosition = currRecChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerAssociatedSender);
                        ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, currRecChkInfo.CIMetaObject.ProjectHandle,
                            currRecChkInfo.CIMetaObject.ObjectGuid, nPosition);
                    }
                }
            }

            // Pass 7 compares the IP addresses of the receivers associated with this sender
            // against each other. The sender's own address is not read. A difference raises a
            // warning, not an error.
            foreach (var currSenderGuid in senderGuids)
            {
                var currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                // 7
                // - IP address shall be the same in sender and receiver and in all receivers (= target device)
                {
                    // The first associated receiver with a non-empty address sets the reference.
                    // If a receiver's address is empty, targetIP stays empty and the next receiver
                    // becomes the reference.
                    string targetIP = string.Empty;
                    IMetaObject ipFirstRecMetaObj = null;
                    bool bAlreadyWarned = false;
                    foreach (var currRecGuid in allRecGuids)
                    {
                        var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                        INetVarNetworkConfigItemCheckerInformation recItem = currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation;
                        if (currRecChkInfo.CIAssociatedSender == currSndChkInfo.CIMetaObject.ObjectGuid)
                        {
                            if (targetIP == string.Empty)
                            {
                                targetIP = recItem.CIIPAddress;
                                ipFirstRecMetaObj = (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject;
                            }
                            else if (targetIP != recItem.CIIPAddress)
                            {
                                long nPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.SNVLPeerIPAddress);
                                if (!bAlreadyWarned)
                                {
                                    // 'Different IP addresses for target device for safety communication: The IP address of the checker sender is different to the IP address of one or more receivers.
                                    bAlreadyWarned = true;

                                    // Severity.Warning increments numWarnings instead of
                                    // numErrors; GreenProjectChecks fails on it only when warnings
                                    // count as errors.
                                    ShowGreenMsg(ErrorMessagesGreen.SndCheckIPMismatch, Severity.Warning,
                                        currSndChkInfo.CIMetaObject.ProjectHandle,
                                        currSndChkInfo.CIMetaObject.ObjectGuid,
                                        nPosition, 106, ref numErrors, ref numWarnings);

                                    // The reference receiver is listed only once, together with
                                    // the first warning.
                                    ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVLWithIP, ipFirstRecMetaObj.ProjectHandle,
                                        ipFirstRecMetaObj.ObjectGuid, nPosition, targetIP);
                                }

                                ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVLWithIP, (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                                    (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid, nPosition, recItem.CIIPAddress);
                            }
                        }
                    }
                }
            }

            // Pass 8 requires every associated receiver's declaration hash to equal the sender's,
            // compared byte by byte by CompareDeclContent.
            foreach (var currSenderGuid in senderGuids)
            {
                var currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currSenderGuid).Object as ISafetyNVLSndCheckerInformation;
                // 8
                // - content of declarations shall be the same in every sender/receiver
                bool bDeclMismatchFound = false;
                foreach (var currRecGuid in allRecGuids)
                {
                    var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                    if (currRecChkInfo.CIAssociatedSender == currSndChkInfo.CIMetaObject.ObjectGuid && !CompareDeclContent(currSndChkInfo.CIContentHash, currRecChkInfo.CIContentHash))
                    {
                        // The position is taken from the receiver's declaration entry and is used
                        // both for the sender's error and for the receiver's "see" line.
                        long nPosition = currRecChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerDeclContent);
                        if (!bDeclMismatchFound)
                        {
                            bDeclMismatchFound = true;
                            ShowGreenMsg(ErrorMessagesGreen.DeclarationContentMismatch, Severity.Error,
                                currSndChkInfo.CIMetaObject.ProjectHandle, currSndChkInfo.CIMetaObject.ObjectGuid,
                                nPosition, 107, ref numErrors, ref numWarnings);
                        }

                        ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, currRecChkInfo.CIMetaObject.ProjectHandle,
                            currRecChkInfo.CIMetaObject.ObjectGuid, nPosition);

                    }
                }
            }
        }

        /// <summary>
        /// Runs seven passes over this application's receivers, with error codes 200 to 206,
        /// checking each one against its associated sender and, where needed, against every
        /// receiver in the project. Pass 1 validates the association. Passes 2, 3, 4, 6 and 7
        /// repeat the same validity test before loading the sender, so a receiver that failed pass
        /// 1 gets no further sender-based findings; pass 5 runs regardless.
        /// </summary>
        private static void CheckSNVLReceivers(IMetaObjectStub mostApp, List<Guid> receiverGuids, List<Guid> allRecGuids,
            ref int numErrors, ref int numWarnings)
        {
            foreach (var currRecGuid in receiverGuids)
            {
                // All lookups below use mostApp.ProjectHandle, so the associated sender must exist
                // under that project handle.
                var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;

                // 1
                if (currRecChkInfo.CIAssociatedSender != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender))
                {
                    IMetaObjectStub sendCheckerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender);
                    // The association is rejected when the stub cannot be loaded, when the
                    // receiver itself reports its sender as invalid, or when sender and receiver
                    // share the same parent object.
                    if ((sendCheckerStub == null || !currRecChkInfo.CIIsAssociatedSenderValid()) ||
                        (currRecChkInfo.CIMetaObject.ParentObjectGuid == sendCheckerStub.ParentObjectGuid))
                    {
                        // Position -1 attaches the message to the object as a whole rather than to
                        // an entry.
                        ShowGreenMsg(ErrorMessagesGreen.RecCheckSenderInvalid, Severity.Error, currRecChkInfo.CIMetaObject.ProjectHandle,
                            currRecChkInfo.CIMetaObject.ObjectGuid, -1, 200, ref numErrors, ref numWarnings);

                        // The extra line pointing at the sender is given only for the
                        // shared-parent case; the other reasons raise error 200 alone.
                        if (currRecChkInfo.CIMetaObject.ParentObjectGuid == sendCheckerStub.ParentObjectGuid)
                        {
                            long nPosition = currRecChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerDeclContent);
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, sendCheckerStub.ProjectHandle, sendCheckerStub.ObjectGuid, nPosition);
                        }
                    }
                }
                else
                {
                    ShowGreenMsg(ErrorMessagesGreen.RecCheckSenderInvalid, Severity.Error, currRecChkInfo.CIMetaObject.ProjectHandle,
                        currRecChkInfo.CIMetaObject.ObjectGuid, -1, 200, ref numErrors, ref numWarnings);
                }
            }

            // Pass 2 requires exactly one item of the associated sender to carry this receiver's
            // even list identifier.
            foreach (var currRecGuid in receiverGuids)
            {
                var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                // 2
                // - one sender object is associated with several checker objects
                if (currRecChkInfo.CIAssociatedSender != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender))
                {
                    IMetaObjectStub sendCheckerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender);
                    // This is the same validity test as pass 1, inverted; it is repeated in the
                    // passes below.
                    if (sendCheckerStub != null && currRecChkInfo.CIIsAssociatedSenderValid() &&
                        (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ParentObjectGuid != sendCheckerStub.ParentObjectGuid)
                    {
                        ISafetyNVLSndCheckerInformation currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(sendCheckerStub.ProjectHandle, sendCheckerStub.ObjectGuid).Object as ISafetyNVLSndCheckerInformation;
                        int nCounter = 0;
                        // The receiver's identity for matching is the even identifier of its first
                        // network item, as in the sender passes.
                        string stCurrRecIdent = (currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIAssociatedListIdent.CIListIdentifierEven;
                        for (int i = 0; i < currSndChkInfo.CISNVLNetworkItems.Count; ++i)
                        {
                            INetVarNetworkConfigItemCheckerInformation itmSendItem = currSndChkInfo.CISNVLNetworkItems[i] as INetVarNetworkConfigItemCheckerInformation;
                            if (itmSendItem.CIAssociatedListIdent.CIListIdentifierEven == stCurrRecIdent)
                            {
                                nCounter++;
                            }
                        }
                        // Example: zero matching sender items means the identifier is unknown to
                        // the sender, and two or more make the match ambiguous; both raise error
                        // 201 with a line pointing at the sender.
                        if (nCounter != 1)
                        {
                            // 'Checker check failure: The Receiver is associated with the sender, however the provided Listidents doesn't fit to the ones of the sender. Please fix!'
                            long nPosition = currRecChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerAssociatedListidents);
                            ShowGreenMsg(ErrorMessagesGreen.RecCheckListidentsDoNotFitProvided, Severity.Error, currRecChkInfo.CIMetaObject.ProjectHandle,
                                currRecChkInfo.CIMetaObject.ObjectGuid, nPosition, 201, ref numErrors, ref numWarnings);

                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, currSndChkInfo.CIMetaObject.ProjectHandle, currSndChkInfo.CIMetaObject.ObjectGuid,
                                nPosition);
                        }
                    }
                }
            }

            // Pass 3 compares the receiver's port with the port of the single sender item that
            // shares its list identifier.
            foreach (var currRecGuid in receiverGuids)
            {
                var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                // 3
                // - ports must be the same in senders and receivers
                if (currRecChkInfo.CIAssociatedSender != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender))
                {
                    IMetaObjectStub sendCheckerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender);
                    if (sendCheckerStub != null && currRecChkInfo.CIIsAssociatedSenderValid() &&
                        (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ParentObjectGuid != sendCheckerStub.ParentObjectGuid)
                    {
                        ISafetyNVLSndCheckerInformation currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(sendCheckerStub.ProjectHandle, sendCheckerStub.ObjectGuid).Object as ISafetyNVLSndCheckerInformation;

                        int nCounter = 0;
                        // Stays true until a matching item with a different port is found;
                        // stRecPort is filled only in that case, for the message text.
                        bool bEqualListidents = true;
                        string stRecPort = string.Empty;
                        string stCurrRecIdent = (currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIAssociatedListIdent.CIListIdentifierEven;
                        for (int i = 0; i < currSndChkInfo.CISNVLNetworkItems.Count; ++i)
                        {
                            INetVarNetworkConfigItemCheckerInformation currSendItem = currSndChkInfo.CISNVLNetworkItems[i] as INetVarNetworkConfigItemCheckerInformation;
                            if (currSendItem.CIAssociatedListIdent.CIListIdentifierEven == stCurrRecIdent)
                            {
                                nCounter++;
                                bEqualListidents = (bEqualListidents && (currSendItem.CIPort == (currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIPort));
                                if (!bEqualListidents)
                                {
                                    stRecPort = (currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIPort;
                                    // The break stops counting, so when the first matching item's
                                    // port differs, nCounter is 1 even if more matching items
                                    // follow.
                                    break;
                                }
                            }
                        }
                        // Requiring nCounter == 1 leaves cases with zero or several matches to
                        // error 201 from pass 2, so they are not reported twice.
                        if (nCounter == 1 && !bEqualListidents)
                        {
                            // 'Port mismatch in sender N%s. Portnumber of receiver N%s associated with Listidents %s : %s  is defined different to sender!'
                            long nPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.SNVLPort);
                            INetVarListIdentPairCheckerInformation listIdentPair = (currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIAssociatedListIdent;

                            ShowGreenMsg(ErrorMessagesGreen.RecCheckPortMismatch, Severity.Error, currRecChkInfo.CIMetaObject.ProjectHandle,
                                currRecChkInfo.CIMetaObject.ObjectGuid, nPosition, 202, ref numErrors, ref numWarnings,
                                stRecPort, listIdentPair.CIListIdentifierEven, listIdentPair.CIListIdentifierOdd);

                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, currSndChkInfo.CIMetaObject.ProjectHandle,
                                currSndChkInfo.CIMetaObject.ObjectGuid, nPosition);
                        }
                    }
                }
            }

            // Pass 4 compares declaration hashes, but only when the receiver's identifier matches
            // exactly one sender item, so pass 2 failures are not repeated here.
            foreach (var currRecGuid in receiverGuids)
            {
                var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                // 4
                // - content of declarations shall be the same in all senders and receivers
                if (currRecChkInfo.CIAssociatedSender != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender))
                {
                    IMetaObjectStub sendCheckerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender);
                    if (sendCheckerStub != null && currRecChkInfo.CIIsAssociatedSenderValid() &&
                        (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ParentObjectGuid != sendCheckerStub.ParentObjectGuid)
                    {
                        ISafetyNVLSndCheckerInformation currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(sendCheckerStub.ProjectHandle, sendCheckerStub.ObjectGuid).Object as ISafetyNVLSndCheckerInformation;
                        // 'Checker check failure: No corresponding ListIdent found in connected sender.'
                        int nCounter = 0;
                        string stCurrRecIdent = (currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIAssociatedListIdent.CIListIdentifierEven;
                        for (int i = 0; i < (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CISNVLNetworkItems.Count; ++i)
                        {
                            INetVarNetworkConfigItemCheckerInformation currSendItem = (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CISNVLNetworkItems[i] as INetVarNetworkConfigItemCheckerInformation;
                            if (currSendItem.CIAssociatedListIdent.CIListIdentifierEven == stCurrRecIdent)
                            {
                                nCounter++;
                            }
                        }
                        // This mirrors sender pass 8 from the receiver's side: one mismatched pair
                        // raises error 107 on the sender and error 203 on the receiver.
                        if (nCounter == 1 && !CompareDeclContent(currSndChkInfo.CIContentHash, currRecChkInfo.CIContentHash))
                        {
                            // 'Content of declarations shall be the same in every sender/receiver'
                            long nPosition = currRecChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerDeclContent);
                            ShowGreenMsg(ErrorMessagesGreen.DeclarationContentMismatch, Severity.Error, currRecChkInfo.CIMetaObject.ProjectHandle,
                                currRecChkInfo.CIMetaObject.ObjectGuid, nPosition, 203, ref numErrors, ref numWarnings);

                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, currSndChkInfo.CIMetaObject.ProjectHandle, currSndChkInfo.CIMetaObject.ObjectGuid,
                                nPosition);
                        }
                    }
                }
            }

            // Pass 5 requires the receiver's even list identifier to be unique among all receivers
            // of the project. It does not depend on the associated sender.
            foreach (var currRecGuid in receiverGuids)
            {
                var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                // 5
                // - listidents: each listident is used only once
                if (((currRecChkInfo.CISNVLNetworkItems[0]) as INetVarNetworkConfigItemCheckerInformation).CIAssociatedListIdent.CIListIdentifierEven != string.Empty)
                {
                    bool bAlreadyFound = false;
                    foreach (var comparedRecGuid in allRecGuids)
                    {
                        // Receivers are told apart by Guid, so a receiver never clashes with
                        // itself.
                        if (currRecGuid != comparedRecGuid)
                        {
                            var compareRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, comparedRecGuid).Object as ISafetyNVLRecCheckerInformation;
                            if ((currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIAssociatedListIdent.CIListIdentifierEven ==
                                (compareRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIAssociatedListIdent.CIListIdentifierEven)
                            {
                                //'Listident is used multiple times: Please check NVL %s!'
                                long nPosition = currRecChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerAssociatedListidents);
                                var currRecItem = currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation;

                                // One error 204 per receiver, carrying its even and odd
                                // identifiers, followed by a "see" line for each other receiver
                                // with the same identifier. Two receivers sharing X therefore
                                // raise two errors, one on each.
                                if (!bAlreadyFound)
                                {
                                    bAlreadyFound = true;
                                    ShowGreenMsg(ErrorMessagesGreen.RecCheckListidentsInConflict, Severity.Error, currRecChkInfo.CIMetaObject.ProjectHandle,
                                        (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid,
                                        nPosition, 204, ref numErrors, ref numWarnings,
                                        currRecItem.CIAssociatedListIdent.CIListIdentifierEven, currRecItem.CIAssociatedListIdent.CIListIdentifierOdd);
                                }

                                ShowAdditionalInformation(ErrorMessagesGreen._seeNVLWithListident, (compareRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle, (compareRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid,
                                    nPosition, currRecItem.CIAssociatedListIdent.CIListIdentifierEven, currRecItem.CIAssociatedListIdent.CIListIdentifierOdd);
                            }
                        }
                    }
                }
            }

            // Pass 6 compares the receiver's safety address with its sender's and raises error 205
            // on the receiver; sender pass 6 covers the same pair from the sender's side with
            // error 105.
            foreach (var currRecGuid in receiverGuids)
            {
                var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                // 6
                // -SAfeAddress
                if (currRecChkInfo.CIAssociatedSender != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender))
                {
                    IMetaObjectStub sendCheckerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender);
                    if (sendCheckerStub != null && currRecChkInfo.CIIsAssociatedSenderValid() &&
                        (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ParentObjectGuid != sendCheckerStub.ParentObjectGuid)
                    {
                        ISafetyNVLSndCheckerInformation currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(sendCheckerStub.ProjectHandle, sendCheckerStub.ObjectGuid).Object as ISafetyNVLSndCheckerInformation;

                        if (currRecChkInfo.CISafetyAddress != currSndChkInfo.CISafetyAddress)
                        {
                            // "The Sender '{0}' and its connected Receiver '{1}' have different SafetyAddresse: '{2}' and {3}. Please check the setting SafetyAddress for the CheckerNVLs!"
                            long nPosition = currRecChkInfo.GetPositionForNetVarItem(NVLPositions.CheckerAssociatedSender);
                            ShowGreenMsg(ErrorMessagesGreen.SafetyAddressMismatch, Severity.Error, currRecChkInfo.CIMetaObject.ProjectHandle,
                                currRecChkInfo.CIMetaObject.ObjectGuid, nPosition, 205, ref numErrors, ref numWarnings);

                            // The "see" line points at the sender's safety-address entry rather
                            // than at the receiver's position used for the error.
                            nPosition = currSndChkInfo.GetPositionForNetVarItem(NVLPositions.SafetyAddress);
                            ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, currSndChkInfo.CIMetaObject.ProjectHandle,
                                currSndChkInfo.CIMetaObject.ObjectGuid, nPosition);
                        }
                    }
                }
            }

            // Pass 7 counts every receiver in the project tied to this receiver's sender and
            // raises error 206 when the count goes past the sender's CIMaxNumberOfReceivers.
            foreach (var currRecGuid in receiverGuids)
            {
                var currRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, currRecGuid).Object as ISafetyNVLRecCheckerInformation;
                // 7
                // - a sender shall serve not more than m receivers
                if (currRecChkInfo.CIAssociatedSender != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender))
                {
                    IMetaObjectStub sendCheckerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mostApp.ProjectHandle, currRecChkInfo.CIAssociatedSender);
                    if (sendCheckerStub != null && currRecChkInfo.CIIsAssociatedSenderValid() &&
                        (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ParentObjectGuid != sendCheckerStub.ParentObjectGuid)
                    {
                        ISafetyNVLSndCheckerInformation currSndChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(sendCheckerStub.ProjectHandle, sendCheckerStub.ObjectGuid).Object as ISafetyNVLSndCheckerInformation;
                        // 'Checker check failure: No corresponding ListIdent found in connected sender.'
                        int nCounter = 0;
                        string stCurrRecIdent = (currRecChkInfo.CISNVLNetworkItems[0] as INetVarNetworkConfigItemCheckerInformation).CIAssociatedListIdent.CIListIdentifierEven;
                        for (int i = 0; i < (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CISNVLNetworkItems.Count; ++i)
                        {
                            INetVarNetworkConfigItemCheckerInformation currSendItem = (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CISNVLNetworkItems[i] as INetVarNetworkConfigItemCheckerInformation;
                            if (currSendItem.CIAssociatedListIdent.CIListIdentifierEven == stCurrRecIdent)
                            {
                                nCounter++;
                            }
                        }

                        // The count runs only when the receiver matches exactly one sender item,
                        // so receivers that failed pass 2 are not counted from their own side.
                        if (nCounter == 1)
                        {
                            //'Sender check failure %s: Sender shall not serve more than %s receivers.')
                            int nCounter2 = 0;
                            // The scan covers all receivers in the project, including ones that
                            // failed other checks, as long as they name this sender.
                            foreach (var comparedRecGuid in allRecGuids)
                            {
                                var compareRecChkInfo = APEnvironment.ObjectMgr.GetObjectToRead(mostApp.ProjectHandle, comparedRecGuid).Object as ISafetyNVLRecCheckerInformation;
                                if (compareRecChkInfo.CIAssociatedSender == (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid)
                                {
                                    nCounter2++;
                                    // Each receiver recounts the whole list, so every receiver of
                                    // an overloaded sender gets the error. Example: maximum 2 and
                                    // three associated receivers in this application give three
                                    // errors 206, next to one error 101 on the sender.
                                    if (nCounter2 > currSndChkInfo.CIMaxNumberOfReceivers)
                                    {
                                        long nPosition = (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).GetPositionForNetVarItem(NVLPositions.CheckerDeclContent);
                                        ShowGreenMsg(ErrorMessagesGreen.RecCheckTooManyReceivers, Severity.Error,
                                            (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                                            (currRecChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid,
                                            nPosition, 206, ref numErrors, ref numWarnings);

                                        nPosition = (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).GetPositionForNetVarItem(NVLPositions.CheckerAssociatedReceivers);

                                        ShowAdditionalInformation(ErrorMessagesGreen._seeAssociatedNVL, (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ProjectHandle,
                                           (currSndChkInfo as ISafetyNVLNetworkConfigCheckerInformation).CIMetaObject.ObjectGuid, nPosition);
                                        // Ends the count once the limit is passed, so each
                                        // receiver raises error 206 at most once.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises one checker message and updates the caller's counters: Fatal and Error raise
        /// nErrors, Warning raises nWarnings, and any other severity counts toward neither. stFmt
        /// is filled in with astArgs through string.Format, so the number of arguments must match
        /// its placeholders. The message, with its object, position and errCode, is added under the
        /// build category.
        /// </summary>
        internal static void ShowGreenMsg(string stFmt, Severity level, int nProjectHandle, Guid objGuid, long nPosition, uint errCode,
            ref int nErrors, ref int nWarnings, params object[] astArgs)
        {
            switch (level)
            {
                case Severity.Fatal:
                case Severity.Error:
                    nErrors++;
                    break;

                case Severity.Warning:
                    nWarnings++;
                    break;
            }

            // Formatting happens after the counters are updated, so if Format throws, the count
            // has already changed.
            string stMsg = string.Format(stFmt, astArgs);
            IMessage3 msg = new GreenMessage(level, nProjectHandle, objGuid, nPosition, stMsg, errCode);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildCategory, msg);
        }

        /// <summary>
        /// Adds a follow-up line that points at a related object and position. It is added right
        /// after the main message and changes neither counter.
        /// </summary>
        internal static void ShowAdditionalInformation(string stFmt, int nProjectHandle, Guid objGuid, long nPosition, params object[] astArgs)
        {
            string stMsg = string.Format(stFmt, astArgs);
            IMessage msg = new AdditionalGreenMessage(nProjectHandle, objGuid, nPosition, stMsg);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildCategory, msg);
        }

        /// <summary>
        /// Two hash lists are equal only when their lengths match and every byte at the same index
        /// is equal. Example: [1,2,3] against [1,2] fails on length; [1,2,3] against [1,2,4] fails
        /// at index 2.
        /// </summary>
        private static bool CompareDeclContent(List<byte> sndHash, List<byte> recHash)
        {
            // Checking the length first keeps the index loop within recHash, which is indexed with
            // sndHash's bounds.
            if (sndHash.Count != recHash.Count)
            {
                return false;
            }

            for (int i = 0; i < sndHash.Count; ++i)
            {
                // Returns at the first differing byte; the remaining bytes are not read.
                if (sndHash[i] != recHash[i])
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
