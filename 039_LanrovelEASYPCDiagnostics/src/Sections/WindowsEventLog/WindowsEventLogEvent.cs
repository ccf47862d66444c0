namespace Lanrovel.EASYPCDiagnostics.Sections.WindowsEventLog
{
    /// <summary>
    /// Holder for one event entry. All values are strings as written to and read from the report:
    /// EventId holds the InstanceId text and Timestamp the yyyy-MM-dd HH:mm:ss text.
    /// </summary>
    public class WindowsEventLogEvent
    {
        private string eventIdField;

        private string timeStampField;

        private string eventSourceField;

        private string messageField;

        public string EventId
        {
            get
            {
                return this.eventIdField;
            }
            set
            {
                this.eventIdField = value;
            }
        }

        public string Timestamp
        {
            get
            {
                return this.timeStampField;
            }
            set
            {
                this.timeStampField = value;
            }
        }

        public string EventSource
        {
            get
            {
                return this.eventSourceField;
            }
            set
            {
                this.eventSourceField = value;
            }
        }

        public string Message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
            }
        }
    }
}
