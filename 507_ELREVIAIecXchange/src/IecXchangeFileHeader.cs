/*
 * Reads the attributes of a FileHeader XML element into read-only fields exposed through
 * IIecXchangeFileHeader. companyName, productName and productVersion are required and raise an
 * XmlSchemaException when missing. companyURL and productRelease are optional and stay null when
 * absent.
 */
using PELTELOR.ElreVia.IecXchange;
using System;
using System.Diagnostics;
using System.Xml.Linq;
using System.Xml.Schema;

namespace ELREVIA.IecXchange
{
    internal class IecXchangeFileHeader : IIecXchangeFileHeader
    {
        readonly string _stCompanyName;
        readonly string _stCompanyURL;
        readonly string _stProductName;
        readonly string _stProductVersion;
        readonly string _stProductRelease;

        internal IecXchangeFileHeader(XElement element)
        {
            // The assert only acts in debug builds; in release, a null element fails at the first
            // Attribute call.
            Debug.Assert(element != null);

            _stCompanyName = element.Attribute("companyName")?.Value;
            _stCompanyURL = element.Attribute("companyURL")?.Value;
            _stProductName = element.Attribute("productName")?.Value;
            _stProductVersion = element.Attribute("productVersion")?.Value;
            _stProductRelease = element.Attribute("productRelease")?.Value;

            // All attributes are read before any check, and the checks run in this order, so only
            // the first missing required attribute is reported.
            if (_stCompanyName == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_AttributeMissingInElement, "companyName", element.Name));
            if (_stProductName == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_AttributeMissingInElement, "productName", element.Name));
            if (_stProductVersion == null)
                throw new XmlSchemaException(string.Format(Resources.ImportError_AttributeMissingInElement, "productVersion", element.Name));
        }

        #region IIecXchangeFileHeader Members

        public String CompanyName => _stCompanyName;
        public String CompanyURL => _stCompanyURL;
        public String ProductName => _stProductName;
        public String ProductVersion => _stProductVersion;
        public String ProductRelease => _stProductRelease;

        #endregion
    }
}
