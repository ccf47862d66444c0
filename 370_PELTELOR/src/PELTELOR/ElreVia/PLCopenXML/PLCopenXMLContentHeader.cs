using System;
using System.Diagnostics;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using ProjInfoObj = global::PELTELOR.ElreVia.ProjectInfoObject;
using System.Collections;
using PELTELOR.ElreVia.Utilities;
using System.Xml.Schema;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.PLCopenXML
{
    #region IPLCopenXMLContentHeader Implementierung

#if DEBUG
    class PLCopenXMLContentHeader
#else
    internal class PLCopenXMLContentHeader
#endif
        : IPLCopenXMLContentHeader2
    {
        internal PLCopenXMLContentHeader(XmlElement element)
        {
            Debug.Assert(element != null);

            if (!element.HasAttribute("name"))
                throw new XmlSchemaException(Resources.ImportError_ContentHeader_NameMissing);

            this._stName = element.GetAttribute("name");
            this._stVersion = element.HasAttribute("version") ? element.GetAttribute("version") : null;
            try
            {
                this._modificationDateTime = element.HasAttribute("modificationDateTime") ? new DateTime?(XmlConvert.ToDateTime(element.GetAttribute("modificationDateTime"), XmlDateTimeSerializationMode.Unspecified)) : null;
            }
            catch (Exception exc)
            {
                throw new XmlSchemaException(Resources.ImportError_ModificationDateTimeMalformed, exc);
            }
            this._stOrganization = element.HasAttribute("organization") ? element.GetAttribute("organization") : null;
            this._stAuthor = element.HasAttribute("author") ? element.GetAttribute("author") : null;
            this._stLanguage = element.HasAttribute("language") ? element.GetAttribute("language") : null;
            XmlElement commentElement = element["Comment"];
            if (commentElement != null)
                this._stComment = commentElement.InnerXml;
            this._addData = AbstractPLCopenXMLImportObject.GetAddData(element["addData"], null);

            IEnumerable<XmlElement> x;
            x = TextObjectHelper.GetPPXDataElements(element, "/projectinformation");
            if (x != null)
            {
                XmlElement element2 = x.FirstOrDefault();
                if (element2 != null)
                {
                    foreach (XmlNode xn in element2.ChildNodes)
                    {
                        if (xn is XmlElement && xn.Name == "property")
                        {
                            XmlElement propertyElement = xn as XmlElement;
                            string name;
                            if (propertyElement.HasAttribute("name"))
                                name = propertyElement.GetAttribute("name");
                            else
                                throw new XmlSchemaException(Resources.ImportError_NameAttributeMalformed);

                            string type;
                            if (propertyElement.HasAttribute("type"))
                                type = propertyElement.GetAttribute("type");
                            else
                                throw new XmlSchemaException(Resources.ImportError_TypeAttributeMalformed);

                            // skip properties library-category-list (LibraryCategories), LibraryCategoryIDs
                            if (name == Common.PROPERTY_LIBRARYCATEGORIES || name == Common.PROPERTY_LIBRARYCATEGORYIDS)
                                continue;

                            string value = propertyElement.InnerText;
                            switch (type)
                            {
                                case "string":
                                    _allProjectInfoProperties[name] = value;
                                    break;
                                case "boolean":
                                    bool resBoolean;
                                    if (bool.TryParse(value, out resBoolean))
                                        _allProjectInfoProperties[name] = resBoolean;
                                    else
                                        throw new XmlSchemaException(Resources.ImportError_PropertyElementMalformed);
                                    break;
                                case "number":
                                    int resInt;
                                    if (int.TryParse(value, out resInt))
                                        _allProjectInfoProperties[name] = resInt;
                                    else
                                        throw new XmlSchemaException(Resources.ImportError_PropertyElementMalformed);
                                    break;
                                case "date":
                                    DateTime resDate;
                                    if (DateTime.TryParse(value, out resDate))
                                        _allProjectInfoProperties[name] = resDate;
                                    else
                                        throw new XmlSchemaException(Resources.ImportError_PropertyElementMalformed);
                                    break;
                                case "version":
                                    ProjInfoObj.IVersion version = APEnvironment.CreateVersionImpl();
                                    try
                                    {
                                        version.FromString(value);
                                    }
                                    catch
                                    {
                                        throw new XmlSchemaException(Resources.ImportError_PropertyElementMalformed);
                                    }
                                    _allProjectInfoProperties[name] = version;
                                    break;
                                case "library-category-list":
                                    continue;
                                case "unknown":
                                    throw new XmlSchemaException(Resources.ImportError_TypeAttributeUnknown);
                                default:
                                    throw new XmlSchemaException(Resources.ImportError_TypeAttributeMalformed);
                            }// switch (type)
                        }// if xn is XmlElement
                    }// foreach
                }

                IEnumerable<XmlElement> x2;
                x2 = TextObjectHelper.GetPPXDataElements(element, "/autogeneratedobjects");
                if (x2 != null)
                {
                    XmlElement autoGenElement = x2.FirstOrDefault();
                    if (autoGenElement != null)
                    {
                        foreach (XmlNode node in autoGenElement.ChildNodes)
                        {
                            bool b = false;
                            if (node is XmlElement)
                            {
                                switch (node.Name)
                                {
                                    case "libraryInfoFunctions":
                                        if (bool.TryParse(node.InnerText, out b))
                                            _bGenerateLibraryInfoFunctions = b;
                                        continue;
                                    case "projectInfoFunctions":
                                        if (bool.TryParse(node.InnerText, out b))
                                            _bGenerateProjectInfoFunctions = b;
                                        continue;
                                    case "propertyAccessorFunctions":
                                        if (bool.TryParse(node.InnerText, out b))
                                            _bGeneratePropertyAccessorFunctions = b;
                                        continue;
                                    default:
                                        continue;
                                }// switch name
                            }// xml element
                        }// foreach
                    }
                }
            }

        }

        #region IPLCopenXMLContentHeader Member
        public string Name
        {
            get { return this._stName; }
        }

        public string Version
        {
            get { return this._stVersion; }
        }

        public DateTime? ModificationDateTime
        {
            get { return this._modificationDateTime; }
        }

        public string Organization
        {
            get { return this._stOrganization; }
        }

        public string Author
        {
            get { return this._stAuthor; }
        }

        public string Language
        {
            get { return this._stLanguage; }
        }

        public string Comment
        {
            get { return this._stComment; }
        }

        public IData[] AddData
        {
            get { return this._addData; }
        }
        #endregion

        #region PLCopenXMLContentHeader Member

        public bool AutogenerateLibraryInfoFunctions
        {
            get { return this._bGenerateLibraryInfoFunctions; }
        }

        public bool AutogenerateProjectInfoFunctions
        {
            get { return this._bGenerateProjectInfoFunctions; }
        }

        public bool AutogeneratePropertyAccessorFunctions
        {
            get { return this._bGeneratePropertyAccessorFunctions; }
        }

        public LDictionary<string, object> ProjectInfoProperties
        {
            get { return _allProjectInfoProperties; }
        }

        private LDictionary<string, object> _allProjectInfoProperties =
                  new LDictionary<string, object>();

        private string _stName;
        private string _stVersion;
        private DateTime? _modificationDateTime;
        private string _stOrganization;
        private string _stAuthor;
        private string _stLanguage;
        private string _stComment;
        private IData[] _addData;
        private bool _bGenerateLibraryInfoFunctions;
        private bool _bGenerateProjectInfoFunctions;
        private bool _bGeneratePropertyAccessorFunctions;
        #endregion
    }
    #endregion
}// namespace
