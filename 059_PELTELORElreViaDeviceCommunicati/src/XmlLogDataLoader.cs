using System;
using System.Diagnostics;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Online;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class LoggerEntries
    {
        private LoggerEntriesLogger loggerField;

        public LoggerEntriesLogger Logger
        {
            get
            {
                return loggerField;
            }
            set
            {
                loggerField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class LoggerEntriesLogger
    {
        private LoggerEntriesLoggerEntry[] entryField;

        private string nameField;

        [XmlElement("Entry")]
        public LoggerEntriesLoggerEntry[] Entry
        {
            get
            {
                return entryField;
            }
            set
            {
                entryField = value;
            }
        }

        [XmlAttribute]
        public string name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }
    }
}
