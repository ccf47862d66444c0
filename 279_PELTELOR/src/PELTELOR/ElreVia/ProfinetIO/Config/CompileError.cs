/*
 * Carries one configuration-check message through the IMessage interface. The constructors store a
 * master GUID, text, severity, object GUID and position, and the interface getters return them
 * unchanged. Values with no backing field are fixed, so every instance reports a project handle of
 * -1 and an offset and length of 0. CompileErrorSource holds two fixed GUIDs that are kept beside
 * the message type.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [TypeGuid("{D5547AAF-8F86-4083-8922-B7CE3538DF7B}")]
    internal class CompileError : IMessage
    {
        private Guid masterGuid;
        private Guid objectGuid;
        private readonly string message;
        private readonly Severity severity;
        private readonly long position;

        /// <summary>
        /// Leaves every field at its default, so an instance made this way has empty GUIDs, null
        /// text and position 0.
        /// </summary>
        private CompileError()
        {
        }

        internal CompileError(Guid masterGuid, string message, Severity severity, Guid objectGuid, long position)
        {
            this.masterGuid = masterGuid;
            this.message = message;
            this.severity = severity;
            this.objectGuid = objectGuid;
            this.position = position;
        }

        /// <summary>A message that points at no position in the object (the IO-Link configuration's checks).</summary>
        internal CompileError(Guid masterGuid, string message, Severity severity, Guid objectGuid)
            : this(masterGuid, message, severity, objectGuid, 0)
        {
        }

        /// <summary>
        /// Nothing in this class reads or writes this flag; it stays false until a caller sets it.
        /// </summary>
        internal bool Validation { get; set; }

        #region IMessage Members
        public Guid MasterGuid
        {
            get
            {
                return masterGuid;
            }
        }
        /// <summary>
        /// Fixed at -1 for every instance, whatever the constructor received.
        /// </summary>
        public int ProjectHandle
        {
            get
            {
                return -1;
            }
        }
        public Guid ObjectGuid
        {
            get
            {
                return objectGuid;
            }
        }
        public long Position
        {
            get
            {
                return position;
            }
        }
        /// <summary>
        /// This and Length both return 0 for any input, so Position is the only location value the
        /// message reports.
        /// </summary>
        public short PositionOffset
        {
            get
            {
                return 0;
            }
        }
        public short Length
        {
            get
            {
                return 0;
            }
        }
        public string Text
        {
            get
            {
                return message;
            }
        }
        public Severity Severity
        {
            get
            {
                return severity;
            }
        }
        #endregion
    }

    internal static class CompileErrorSource
    {
        /// <summary>
        /// Both GUIDs are built once, when the class is first used, and stay the same values for
        /// the rest of the run.
        /// </summary>
        public static readonly Guid GsdmlBD = new Guid("{BEAC21AD-77AA-4F00-834C-8AB3A62ACCA4}");
        public static readonly Guid UpdateProfinetRecordData = new Guid("{5221D3DC-F7F0-4551-9662-5E09BAE29D50}");
    }
}
