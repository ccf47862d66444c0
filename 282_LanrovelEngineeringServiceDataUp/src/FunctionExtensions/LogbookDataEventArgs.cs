/*
 * Event payload for the logbook function extension's ready and added events: entries as strings or
 * raw objects, a count, an operation-time text, descriptions as XML, and a message with a flag for
 * whether to show a dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions
{
    public class LogbookDataEventArgs : EventArgs
    {
        public ReadOnlyCollection<string> LogbookEntries
        {
            get;
            set;
        }

        public int Count
        {
            get;
            set;
        }

        public string OperationTimeText
        {
            get;
            set;
        }

        public object[] LogEntries
        {
            get;
            set;
        }

        public XmlDocument LogDescriptionsXml
        {
            get;
            set;
        }

        public string MessageText
        {
            get;
            set;
        }

        public bool ShowDialog 
        { 
            get;
            set;
        }
    }
}
