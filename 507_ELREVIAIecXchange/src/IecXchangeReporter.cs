/*
 * Routes import progress and problems into the environment's message storage under one shared
 * category, so they appear together and can be cleared together. Each Report method wraps its text
 * in an IecXchangeMessage with a fixed severity and adds it under MESSAGE_CATEGORY. The overloads
 * that take a project handle and object GUID tie the message to an object; the others leave those
 * values at -1 and Guid.Empty. Creating a reporter clears that category, so messages from an
 * earlier import are gone once a new reporter exists. Conflicts are always resolved by skipping,
 * and aborting is never requested.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System;

namespace ELREVIA.IecXchange
{
    [TypeGuid("{9CC390F3-46FB-4742-98D4-A9CDFB9892BF}")]
    public class IecXchangeReporter : IIecXchangeReporter
    {
        public IecXchangeReporter()
        {
            // Clears the category shared by all instances (the field is static), so messages
            // written by any earlier reporter are dropped here too.
            ClearMessages();
        }

        #region IIecXchangeReporter implementation
        
        #pragma warning disable S2223 // Varaible is non-constant and should not be visible.
        #pragma warning disable S1104 // Fields should not have public accessibility
        #pragma warning disable S2696 // Instance members should not write to "static" fields
        #pragma warning disable S4487 // Unread "private" fields should be removed or properly utilized
        #pragma warning disable S1481 // Unused local variables should be removed
        #pragma warning disable S2930 // "IDisposables" should be disposed
        
        public void ReportError(string stMessage)
        {
            IecXchangeMessage msg = new IecXchangeMessage(stMessage, Severity.Error);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage)
        {
            IecXchangeMessage msg = new IecXchangeMessage(nProjectHandle, objectGuid, stMessage, Severity.Error);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }
        
        public void ReportWarning(string stMessage)
        {
            IecXchangeMessage msg = new IecXchangeMessage(stMessage, Severity.Warning);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage)
        {
            IecXchangeMessage msg = new IecXchangeMessage(nProjectHandle, objectGuid, stMessage, Severity.Warning);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        public void ReportInformation(string stMessage)
        {
            IecXchangeMessage msg = new IecXchangeMessage(stMessage, Severity.Information);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        public void ReportInformation(int nProjectHandle, Guid objectGuid, string stMessage)
        {
            IecXchangeMessage msg = new IecXchangeMessage(nProjectHandle, objectGuid, stMessage, Severity.Information);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        public void ClearMessages()
        {
            APEnvironment.MessageStorage.ClearMessages(MESSAGE_CATEGORY);
        }

        /// <summary>
        /// Constant false: this reporter never asks the import to stop.
        /// </summary>
        public bool Aborting => false;

        /// <summary>
        /// Every conflict is answered with Skip, whatever the project or object.
        /// </summary>
        public ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid)
        {
            return ConflictResolve.Skip;
        }

        /// <summary>
        /// The name is looked up only if the object exists; otherwise the message is the resource
        /// text followed by a trailing space and no name.
        /// </summary>
        public void ReportAdded(int nProjectHandle, Guid objectGuid)
        {
            string name = string.Empty;
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                name = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Name;
            }

            IecXchangeMessage msg = new IecXchangeMessage(nProjectHandle, objectGuid, Resources.ImportInfoAddedObject + " " + name, Severity.Information);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        /// <summary>
        /// Same lookup as ReportAdded, with the replaced-object text.
        /// </summary>
        public void ReportReplaced(int nProjectHandle, Guid objectGuid)
        {
            string name = string.Empty;
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                name = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Name;
            }

            IecXchangeMessage msg = new IecXchangeMessage(nProjectHandle, objectGuid, Resources.ImportInfoReplacedObject + " " + name, Severity.Information);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        /// <summary>
        /// No handle or GUID is available here, so the message is unbound and carries only the
        /// given name.
        /// </summary>
        public void ReportSkipped(string stObjectName)
        {
            IecXchangeMessage msg = new IecXchangeMessage(Resources.ImportInfoSkippedObject + " " + stObjectName, Severity.Information);
            APEnvironment.MessageStorage.AddMessage(MESSAGE_CATEGORY, msg);
        }

        /// <summary>
        /// Static and shared: every reporter writes to and clears this same category instance.
        /// </summary>
        private static readonly IMessageCategory MESSAGE_CATEGORY = new IecXchangeMessageCategory();


        #pragma warning restore S2223
        #pragma warning restore S1104
        #pragma warning restore S2696
        #pragma warning restore S4487
        #pragma warning restore S1481
        #pragma warning restore S2930
        #endregion IIecXchangeReporter implementation
    }

    /// <summary>
    /// Category used for all import messages; its caption comes from resources and it has no icon.
    /// </summary>
    [TypeGuid("{98B17EF0-B8A9-4478-8819-DA26EC244C0F}")]
    public class IecXchangeMessageCategory : IMessageCategory
    {
        public string Text => Resources.IecXchangeMessageCategory;

        public System.Drawing.Icon Icon => null;
    }

    /// <summary>
    /// Immutable message. Position is -1 and offset and length are 0 for every message, so none
    /// points into source text.
    /// </summary>
    public class IecXchangeMessage : IMessage
    {
        /// <summary>
        /// Unbound message: -1 and Guid.Empty mark that no project or object is attached.
        /// </summary>
        internal IecXchangeMessage(string stText, Severity severity)
        {
            ProjectHandle = -1;
            ObjectGuid = Guid.Empty;
            Text = stText;
            Severity = severity;
        }

        internal IecXchangeMessage(int nProjectHandle, Guid objectGuid, string stText, Severity severity)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Text = stText;
            Severity = severity;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public string Text { get; }

        public Severity Severity { get; }

        public long Position => -1;

        public short PositionOffset => 0;

        public short Length => 0;
    }
}
