/*
 * Defines the data shapes for JSON messages exchanged with a license gateway. Auto-update
 * information lists container types, containers and tickets, and each ticket holds its licenses.
 * Each license carries a bit mask of allowed actions, which a set of boolean properties decodes.
 * The update payload carries content with a length and an MD5 value, and the status message
 * carries a status string. The three response types derive from JsonMessage and put their data in
 * a Result property.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using WibuLcGatewayApi;

namespace PELTELOR.ElreVia.CodeMeter
{
    public class JsonGetAutoUpdateInformation : JsonMessage
    {
        public JsonTicketInformationResult Result { get; set; }

        public class JsonTicketInformationResult
        {
            public JsonCmContainerType[] CmContainerTypes { get; set; }
            public JsonCmContainer[] CmContainers { get; set; }
            public JsonTicket[] Tickets { get; set; }
        }
    }

    public class JsonCmContainerType
    {
        public uint Id { get; set; }
        public uint FirmCode { get; set; }
        public string CmActId { get; set; }
        public string Name { get; set; }

        public enum CmContainerType
        {
            CmDongle,
            CmActLicense,
            CmCloudContainer,
            CmCloudLiteContainer,
            CustomLicensing
        }
    }

    public class JsonCmContainer
    {
        public string CmSerial { get; set; }
        public uint FirmCode { get; set; }
        public string CmActId { get; set; }
        public string HostName { get; set; }
        public string HostId { get; set; }
        public bool Restorable { get; set; }
    }

    public class JsonTicket
    {
        public string Id { get; set; }
        public JsonLicense[] Licenses { get; set; }
        public bool TempBlocked { get; set; }
    }

    public class JsonLicense
    {
        /// <summary>
        /// Each value is a distinct power of two, so the values combine as bit flags in ActionMask.
        /// Hex and decimal literals express the same kind of bit, for example 128 is 0x80.
        /// </summary>
        public enum Action
        {
            Activate = 0x01,
            Deactivate = 0x02,
            Reactivate = 0x04,
            Confirm = 0x08,
            SplitLicenses = 0x10,
            SplitUnits = 0x20,
            AutoUpdate = 0x40,
            Withdraw = 128,
            ToBeReplaced = 256,
            Replace = 512,
            RequirementNeeded = 1024,
            Renew = 2048

        }

        public uint Id { get; set; }
        public string Name { get; set; }
        public string ItemId { get; set; }
        public uint ActionMask { get; set; }
        public uint[] CmContainerTypeIds { get; set; }
        public string CmContainer { get; set; }
        /// <summary>
        /// Nullable, so a missing activation date stays null instead of being confused with 0.
        /// </summary>
        public uint? ActivationDate { get; set; }
        public uint? ReplacedLicenseId { get; set; }  
        public string ItemComment { get; set; }

        /// <summary>
        /// Each property below tests one flag of ActionMask through IsActionPossible.
        /// </summary>
        public bool ActionActivate { get { return IsActionPossible(Action.Activate); } }
        public bool ActionDeactivate { get { return IsActionPossible(Action.Deactivate); } }
        public bool ActionReactivate { get { return IsActionPossible(Action.Reactivate); } }
        public bool ActionConfirm { get { return IsActionPossible(Action.Confirm); } }
        public bool ActionSplitLicenses { get { return IsActionPossible(Action.SplitLicenses); } }
        public bool ActionSplitUnits { get { return IsActionPossible(Action.SplitUnits); } }
        public bool ActionAutoUpdate { get { return IsActionPossible(Action.AutoUpdate); } }
        public bool ActionWithdraw { get { return IsActionPossible(Action.Withdraw); } }
        public bool ActionToBeReplaced { get { return IsActionPossible(Action.ToBeReplaced); } }
        public bool ActionReplace { get { return IsActionPossible(Action.Replace); } }
        public bool ActionRequirementNeeded { get { return IsActionPossible(Action.RequirementNeeded); } }
        public bool ActionRenew { get { return IsActionPossible(Action.Renew); } }

        private bool IsActionPossible(Action action)
        {
            // True only when every bit of the action is set in the mask. For a mask of 0x41 (65),
            // Activate (0x01) and AutoUpdate (0x40) are true, while Deactivate (0x02) is false
            // because 0x41 & 0x02 is 0.
            return (ActionMask & (uint)action) == (uint)action;
        }
    }

    /// <summary>
    /// Result carries the update content together with its Length and Md5 values.
    /// </summary>
    public class JsonUpdate : JsonMessage
    {
        public JsonUpdateResult Result { get; set; }

        public class JsonUpdateResult
        {
            public string Content { get; set; }
            public uint Length { get; set; }
            public string Md5 { get; set; }
        }
    }

    /// <summary>
    /// Result holds just a single status string.
    /// </summary>
    public class JsonStatus : JsonMessage
    {
        public JsonStatusResult Result { get; set; }

        public class JsonStatusResult
        {
            public string Status { get; set; }
        }
    }
}
