/*
 * Reads the attributes of a ContentHeader XML element into read-only fields and exposes them
 * through IIecXchangeContentHeader. The name and creationDateTime attributes are required: if
 * either is missing, or creationDateTime cannot be parsed, an XmlSchemaException is thrown. A bad
 * modificationDateTime is replaced by DateTime.MinValue instead. All other attributes stay null
 * when absent.
 */
using PELTELOR.ElreVia.IecXchange;
using System;
using System.Diagnostics;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace ELREVIA.IecXchange
{
    internal class IecXchangeContentHeader : IIecXchangeContentHeader
    {
        readonly string _stName;
        readonly string _stVersion;
        readonly DateTime? _modificationDateTime;
        readonly DateTime? _creationDateTime;
        readonly string _stOrganization;
        readonly string _stAuthor;
        readonly string _stLanguage;
        readonly IIecXchangeData[] _addData;

        internal IecXchangeContentHeader(XElement element)
        {
            // The assert only acts in debug builds, so a release build calling with null fails at
            // the first Attribute call.
            Debug.Assert(element != null);
            _stName = element.Attribute("name")?.Value;
            if (_stName == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_AttributeMissingInElement, "name", element.Name));

            // Presence is checked before parsing so that a missing attribute and a badly formatted
            // one give different error texts.
            if (element.Attribute("creationDateTime") == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_AttributeMissingInElement, "creationDateTime", element.Name));

            try
            {
                _creationDateTime = XmlConvert.ToDateTime(element.Attribute("creationDateTime").Value, XmlDateTimeSerializationMode.Unspecified);
            }
            catch (Exception e)
            {
                // The parser's exception is kept as the inner exception, so the exact parse
                // failure can still be seen.
                throw new XmlSchemaException(string.Format(Resources.ImportError_Attribute_WrongFormat, "creationDateTime", element.Name), e);
            }

            _stVersion = element.Attribute("version")?.Value;

            // A missing, empty or malformed modificationDateTime must not interrupt the
            // import; DateTime.MinValue is used instead.
            try
            {
                // Although the field is nullable, every path through this try/catch assigns a
                // value, so ModificationDateTime is never null after construction; a missing
                // attribute makes the parse fail and lands in the catch.
                _modificationDateTime = XmlConvert.ToDateTime(
                    element.Attribute("modificationDateTime")?.Value,
                    XmlDateTimeSerializationMode.Unspecified);
            }
            catch
            {
                _modificationDateTime = DateTime.MinValue;
            }

            _stOrganization = element.Attribute("organization")?.Value;
            _stAuthor = element.Attribute("author")?.Value;
            _stLanguage = element.Attribute("language")?.Value;

            // AddData is always an empty array and never null, so callers can iterate it without a
            // check.
            _addData = new IIecXchangeData[0];
        }

        #region IIecXchangeContentHeader Members

        public string Name => _stName;
        public string Version => _stVersion;
        public DateTime? ModificationDateTime => _modificationDateTime;
        public DateTime? CreationDateTime => _creationDateTime;
        public string Organization => _stOrganization;
        public string Author => _stAuthor;
        public string Language => _stLanguage;
        public IIecXchangeData[] AddData => _addData;

        #endregion
    }
}
