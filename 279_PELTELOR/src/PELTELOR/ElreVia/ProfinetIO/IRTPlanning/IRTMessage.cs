/*
 * Carries IRT planning messages for the environment's message storage and supplies the single
 * category they are filed under. An IRTMessage holds only text and severity; its other IMessage
 * members return fixed values, such as -1 for ProjectHandle and 0 for PositionOffset and Length.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    public class IRTMessage : IMessage
    {
        private readonly long _lPosition;
        private string _stMessage;
        private Severity _severity;
        private Guid _objectGuid = Guid.Empty;

        /// <summary>
        /// A default message has empty text and Information severity; callers set both afterwards.
        /// </summary>
        public IRTMessage()
        {
            _stMessage = "";
            _severity = Severity.Information;
        }

        public IRTMessage(string stText, Severity severity) 
        {
            _stMessage = stText;
            _severity = severity;
        }

        public int ProjectHandle
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public long Position
        {
            get { return _lPosition; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }

        public String Text
        {
            get { return _stMessage; }
            set { _stMessage = value; }
        }

        public Severity Severity
        {
            get { return _severity; }
            set { _severity = value; }
        }
    }

    [TypeGuid("{991245D0-90DD-4147-BF53-4E41A5827018}")]
    public class IRTMessageCategory : IMessageCategory
    {
        private static IRTMessageCategory s_instance;

        /// <summary>
        /// Created on first access and then reused, so ClearMessages and AddMessage in ShowErrors
        /// receive the same category object.
        /// </summary>
        public static IRTMessageCategory Instance
        {
            get
            {
                if (s_instance == null) s_instance = new IRTMessageCategory();

                return s_instance;
            }
        }

        public string Text
        {
            get { return "PROFINET IRT Planning"; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }
    }
}
