using System;
using System.Xml;
using Lanrovel.Engineering;

namespace Lanrovel.FunctionExtensions.ServiceDataUpload
{
    /// <summary>
    /// Represents the arguments of an event involved with the logbook editor.
    /// </summary>
    public class LogbookDataEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the logbook entries.
        /// </summary>
        public ReadOnlyCollection<string> LogbookEntries { get; set; }

        /// <summary>
        /// Gets or sets the total logbook entries.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the text of the operation time.
        /// </summary>
        /// <value>
        /// The operation time text.
        /// </value>
        public string OperationTimeText { get; set; }

        /// <summary>
        /// Gets or sets the log entries.
        /// </summary>
        /// <value>
        /// The log entries.
        /// </value>
        public object[] LogEntries { get; set; }

        /// <summary>
        /// Gets or sets the log descriptions XML.
        /// </summary>
        /// <value>
        /// The log descriptions XML.
        /// </value>
        public XmlDocument LogDescriptionsXml { get; set; }

        /// <summary>
        /// Gets or sets the message text.
        /// </summary>
        /// <value>
        /// The message text.
        /// </value>
        public string MessageText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show dialog].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show dialog]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowDialog { get; set; }
    }
}
