/*
 * Adapts the common PLCopenXML Data class to the IData interface. It passes name and content
 * through and turns the stored text into a HandleUnknown value.
 */
using System;
using System.Xml;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.PLCopenXML
{
    internal class LocalData : ELREVIA.PLCopenXMLCommon.Data, IData
    {
        public LocalData(String stName, String handleUnknown, XmlDocument content)
            : base(stName, handleUnknown, content)
        {
        }

        public LocalData(XmlElement element, IPLCopenXMLImportReporter reporter)
            : base(element, reporter)
        {
        }

        #region IData Members

        HandleUnknown IData.HandleUnknown
        {
            // Parsed without regard to case on every read. Text that names no enum member makes
            // Enum.Parse throw ArgumentException.
            get { return (HandleUnknown)Enum.Parse(typeof(HandleUnknown), base.HandleUnknown, true); }
        }

        String IData.Name
        {
            get { return base.Name; }
        }

        XmlDocument IData.Content
        {
            get { return base.Content; }
        }

        #endregion
    }
}
