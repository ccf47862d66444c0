/*
 * Supplies the message types that the EtherNetIP checks report with. A lazily created category
 * labels messages "ENIP". EnipMessage carries text, severity, object and position, either given
 * directly or copied from an EnipErrors. EnipErrors maps each error kind to a fixed position, a
 * severity and a text formatted from its parameters. LanguageModel renders the same error as
 * brace-delimited entries that tie it to an object and position.
 */
using System;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    [TypeGuid("{DB09CFB5-5CB3-4928-84A5-41AAA307C744}")]
    public class EnipMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards.
        /// </summary>
        static EnipMessageCategory s_instance;
        public static EnipMessageCategory Instance
        {
            get
            {
                if (null == s_instance)
                {
                    s_instance = new EnipMessageCategory();
                }
                return s_instance;
            }
        }
        #region IMessageCategory Members

        public string Text
        {
            get { return "ENIP"; }
        }

        public Icon Icon
        {
            // No icon is provided for this category.
            get { return null; }
        }

        #endregion
    }
    public class EnipMessage : IMessage
    {
        #region IMessage implementations

        /// <summary>
        /// Messages built this way leave Position at 0.
        /// </summary>
        public EnipMessage(Guid objectGuid, string stText, Severity severity)
        {
            this.ObjectGuid = objectGuid;
            this.Text = stText;
            this.Severity = severity;

        }
        public EnipMessage(EnipErrors error)
        {
            this.Text = error.ErrorText;
            this.Severity = error.Severity;
            this.ObjectGuid = error.ObjectGuid;
            this.Position = error.ErrorPosition;
        }
        /// <summary>
        /// Always -1, since no project handle is stored.
        /// </summary>
        public int ProjectHandle
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get;
            private set;
        }

        public long Position
        {
            get;
            private set;
        }

        /// <summary>
        /// Offset and length are always 0, so a message marks a position without a span.
        /// </summary>
        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public string Text
        {
            get;
            private set;
        }

        public Severity Severity
        {
            get;
            private set;
        }
        #endregion
    }

    public class EnipErrors
    {
        public enum EnipErrorType
        {
            DUPLICATE_IP,
            HEARTBEAT,
            RPI,
            DUPLICATE_CONNECTIONTAG,
            DIFFERENT_SUBNET,
            DUPLICATE_CONNECTION_PATH
        }

        /// <summary>
        /// Each error kind has its own consecutive position constant. The constructor picks it, and
        /// LanguageModel writes it into the p entry.
        /// </summary>
        public const long POS_RPI = 922746880;
        public const long POS_IP = 922746881;
        public const long POS_HEARTBEAT = 922746882;
        public const long POS_CONNECTIONTAG = 922746883;
        public const long POS_DIFFERENTSUBNET = 922746884;
        public const long POS_CONNECTIONPATH = 922746885;

        private readonly EnipErrorType m_eErrorType;
        /// <summary>
        /// Params must match what ErrorText formats: three for RPI, two for DIFFERENT_SUBNET and
        /// one for the rest. Too few values throw IndexOutOfRangeException when the text is read,
        /// not here.
        /// </summary>
        internal EnipErrors(EnipErrorType eType, Guid objectGuid, params string[] stParams)
        {
            this.Params = stParams;
            this.ObjectGuid = objectGuid;
            m_eErrorType = eType;
            switch (m_eErrorType)
            {
                case EnipErrorType.DUPLICATE_IP:
                    this.ErrorPosition = POS_IP;
                    break;
                case EnipErrorType.HEARTBEAT:
                    this.ErrorPosition = POS_HEARTBEAT;
                    break;
                case EnipErrorType.RPI:
                    this.ErrorPosition = POS_RPI;
                    break;
                case EnipErrorType.DUPLICATE_CONNECTIONTAG:
                    this.ErrorPosition = POS_CONNECTIONTAG;
                    break;
                case EnipErrorType.DIFFERENT_SUBNET:
                    this.ErrorPosition = POS_DIFFERENTSUBNET;
                    break;
                case EnipErrorType.DUPLICATE_CONNECTION_PATH:
                    this.ErrorPosition = POS_CONNECTIONPATH;
                    break;
            }
        }
        public string[] Params { get; }
        internal Severity Severity
        {
            get
            {
                // Information is only the fallback for a value outside the enum. Each listed kind
                // is a warning, or an error for the duplicate connection tag and connection path
                // kinds.
                Severity severity = Severity.Information;
                switch (m_eErrorType)
                {
                    case EnipErrorType.DUPLICATE_IP:
                    case EnipErrorType.HEARTBEAT:
                    case EnipErrorType.RPI:
                    case EnipErrorType.DIFFERENT_SUBNET:
                        severity = Severity.Warning;
                        break;
                    case EnipErrorType.DUPLICATE_CONNECTIONTAG:
                        severity = Severity.Error;
                        break;
                    case EnipErrorType.DUPLICATE_CONNECTION_PATH:
                        severity = Severity.Error;
                        break;
                }
                return severity;
            }
        }
        internal Guid ObjectGuid { get; set; }
        public virtual string ErrorText
        {
            get
            {
                // An unmatched kind gives an empty text.
                string stMsg = string.Empty;
                switch (m_eErrorType)
                {
                    case EnipErrorType.DUPLICATE_IP:
                        stMsg = string.Format(Strings.ErrorDuplicateIP, Params[0]);
                        break;
                    case EnipErrorType.HEARTBEAT:
                        stMsg = string.Format(Strings.ErrorHeartbeat, Params[0]);
                        break;
                    case EnipErrorType.RPI:
                        stMsg = string.Format(Strings.ErrorRPI, Params[0], Params[1], Params[2]);
                        break;
                    case EnipErrorType.DUPLICATE_CONNECTIONTAG:
                        stMsg = string.Format(Strings.ErrorDuplicateConnectionTag, Params[0]);
                        break;
                    case EnipErrorType.DIFFERENT_SUBNET:
                        stMsg = string.Format(Strings.ErrorDifferentSubnet, Params[0], Params[1]);
                        break;
                    case EnipErrorType.DUPLICATE_CONNECTION_PATH:
                        stMsg = string.Format(Strings.ErrorDuplicateConnectionPath, Params[0]);
                        break;
                }
                return stMsg;
            }
        }

        public long ErrorPosition { get; }

        /// <summary>
        /// Builds the message in brace syntax. With a non-empty ObjectGuid it first emits
        /// messageguid and p entries, then one entry with the severity keyword and the text. For
        /// example, a DUPLICATE_IP error for an object gives three lines: the guid, then p
        /// 922746881, then a warning entry ending in show_precompile.
        /// </summary>
        public string LanguageModel
        {
            get
            {
                string text = ErrorText;
                StringBuilder sb = new StringBuilder();
                string stMsgType;
                switch (Severity)
                {
                    case Severity.Error:
                        stMsgType = "error";
                        break;
                    case Severity.Information:
                        stMsgType = "info";
                        break;
                    case Severity.Warning:
                        stMsgType = "warning";
                        break;
                    // The Severity getter above yields only the three handled values, so this
                    // empty result is reached only through some other value.
                    default:
                        return string.Empty;
                }
                // With an empty ObjectGuid only the severity line is written, and the position is
                // dropped.
                if (ObjectGuid != Guid.Empty)
                {
                    sb.Append(string.Format("{{messageguid '{0}'}}\n", ObjectGuid));
                    sb.Append(string.Format("{{p {0} }}\n", ErrorPosition));
                }
                // Doubled braces in the format string produce the literal braces around the entry;
                // a quote in the text is written as $' so it does not end the text.
                sb.Append(string.Format("{{{0} '{1}' show_precompile}}\n", stMsgType, text.Replace("'", "$'")));
                return sb.ToString();
            }
        }
    }


}
