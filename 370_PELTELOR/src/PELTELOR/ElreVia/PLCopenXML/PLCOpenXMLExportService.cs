using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
	/// <summary>
	/// Export-Service for PLCopenXML.
	/// </summary>
    [TypeGuid("{6ACC2EB0-195F-4884-B197-68AD1D6FB791}")]
    public class PLCopenXMLExportService : IPLCopenXMLExportService3
    {
        private static readonly Guid GUID_DOCUMENTATIONPROPERTY = new Guid("{613C3058-08E8-47fc-A572-4B88D0C9FFC8}");

        #region IPLCopenXMLExportService3 Members

        /// <summary>
        /// Creates an object, that will be exported later by the export service.
        /// </summary>
        /// <remarks>The returned object represents the given object, but the object isn't really loaded. If the object exists as 
        /// new only version, it depends on the <c>AllowNewOnly</c> property of the project.</remarks>
        /// <param name="nProjectHandle">The project of the object. The project have to exist during the export process.</param>
        /// <param name="objectGuid">The object's guid.</param>
        /// <returns>The created object to export.</returns>		
        public IPLCopenXMLExportObject CreateExportObject(int nProjectHandle, Guid objectGuid)
        {
            return AbstractPLCopenXMLExportObject.CreateObject(null, nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Exports the representation of the objects to the output stream.
        /// </summary>        
		/// <param name="nProjectHandle">The project corresponding to the given objects. The project have to exist during the export process.</param>
		/// <param name="objects">The objects to export; must not be <c>null</c>; they are handled as root elements of the export hierarchy.</param>
        /// <param name="stream">The output stream; must not be <c>null</c>.</param>        
        /// <param name="reporter">The reporter used for messages during the export.</param>
		/// <exception cref="System.ArgumentException">An object passed to the function is not of type IPLCopenXMLExportObject2.</exception>
        public void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, IPLCopenXMLExportReporter reporter)
        {           
            Export(nProjectHandle, objects, stream, false, reporter);
        }

		/// <summary>
		/// Exports the representation of the objects to the output stream.
		/// </summary>        
		/// <param name="nProjectHandle">The project corresponding to the given objects. The project have to exist during the export process.</param>
		/// <param name="objects">The objects to export; must not be <c>null</c>; they are handled as root elements of the export hierarchy.</param>
		/// <param name="stream">The output stream; must not be <c>null</c>.</param>        
		/// <param name="bExportFolderStructure">The information about the project structure is only exported if this flag is set <c>true</c>.</param>
		/// <param name="reporter">The reporter used for messages during the export.</param>
		/// <exception cref="System.ArgumentException">An object passed to the function is not of type IPLCopenXMLExportObject.</exception>
		public void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, bool bExportFolderStructure, IPLCopenXMLExportReporter reporter)
		{
            IPLCopenXMLExportSettings settings = CreateExportSettings();
            settings.ExportDeclarationsAsPlainText = false;
            settings.ExportFolderStructure = bExportFolderStructure;

            Export(nProjectHandle, objects, stream, settings, reporter);
		}

        private class ExportSettings : IPLCopenXMLExportSettings
        {
            #region IPLCopenXMLExportSettings Members

            public bool ExportDeclarationsAsPlainText { get; set; }

            public bool ExportFolderStructure { get; set; }

            #endregion
        }

        /// <summary>
        /// Creates an export settings instance to configure the export behaviour of the export service.
        /// </summary>
        /// <returns>The export settings instance; never <c>null</c>.</returns>
        public IPLCopenXMLExportSettings CreateExportSettings()
        {
            return new ExportSettings();
        }

        /// <summary>
        /// Exports the representation of the objects to the output stream.
        /// </summary>
        /// <param name="projectHandle">The project corresponding to the given objects. The project have to exist during the export process.</param>
        /// <param name="objects">The objects to export; must not be <c>null</c>; they are handled as root elements of the export hierarchy.</param>
        /// <param name="stream">The output stream; must not be <c>null</c>.</param>
        /// <param name="settings">The settings to configure further properties of the export behaviour; must not be <c>null</c>.</param>
        /// <param name="reporter">The reporter used for messages during the export; must not be <c>null</c>.</param>
        /// <exception cref="System.ArgumentException">An object passed to the function is not of type IPLCopenXMLExportObject2.</exception>
        public void Export(int projectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            if (objects == null)
            {
                throw new ArgumentNullException("objects");
            }
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("exportSettings");
            }

            // Call objectexportingevent before exporting
            RaiseExportingEvent(objects.Where(o => o.MarkedForExport));

            LDictionary<AbstractPLCopenXMLExportObject, Object> objectDict = new LDictionary<AbstractPLCopenXMLExportObject, object>();
            CollectObjects(objects, objectDict);
            IEnumerable<AbstractPLCopenXMLExportObject> rootObjects = FindRootObjects(objectDict);

            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;

            // <?xml version="1.0" encoding="utf-8"? >
            writer.WriteStartDocument();

            // <project xmlns="http://www.plcopen.org/xml/tc6_0200" >
            writer.WriteStartElement("project");
            writer.WriteAttributeString("xmlns", "http://www.plcopen.org/xml/tc6_0200");

            // <fileHeader companyName="" productName="" productVersion="" creationDateTime="" / >
            ExportFileHeader(writer);

            // <contentHeader name="" modificationDateTime="" author="" />
            // PLCOPEN third party versions: <Comment></comment><addData><data><Info>
            ExportContentHeader(writer, rootObjects, projectHandle, reporter);

            // <types><dataTypes/><pous/></types>
            ExportTypes(writer, rootObjects, settings, reporter);

            // <instances><configurations/></instances>
            ExportInstances(writer, rootObjects, settings, reporter);

            //  open addData if not already done
            bool bAddDataWritten = false;

            // <addData><data name="GlobalVars>/></data></addData>
            ExportGlobalVars(writer, rootObjects, settings, reporter, ref bAddDataWritten);

            // <addData><data name="Interfaces" /></data></addData>
            ExportInterfaces(writer, rootObjects, settings, reporter, ref bAddDataWritten);

            // <addData><data name="Applications""/></data></addData>
            ExportApplications(writer, rootObjects, settings, reporter, ref bAddDataWritten);

            // <addData><data name="Unions""/></data></addData>
            ExportUnions(writer, rootObjects, settings, reporter, ref bAddDataWritten);

            // <addData><data name="Libraries""/></data></addData>
            ExportLibraries(writer, rootObjects, settings, reporter, ref bAddDataWritten);

            // <addData><data name="CustomObjects""/></data></addData>
            ExportCustomObjects(writer, rootObjects, settings, reporter, ref bAddDataWritten);

            // Collect extra data for the project from the add data providers
            LList<IData> data = new LList<IData>();
            foreach (IPLCopenXMLAddDataProviderCommon provider in APEnvironment.AddDataProviders)
            {
                IData[] addData = provider.GetAddDataProject(projectHandle, reporter);
                if (addData != null)
                    data.AddRange(addData);
            }
            // <addData><data name="..." ...
            AbstractPLCopenXMLExportObject.WriteDataElements(writer, data.ToArray(), ref bAddDataWritten);

            if (settings.ExportFolderStructure)
            {
                // <addData><data name="...projectstructure">
                ExportFolderStructure(writer, projectHandle, rootObjects, objectDict.Keys, reporter, ref bAddDataWritten);
            }

            if (bAddDataWritten)
                writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();

            // Call objectexportedevent after exporting
            RaiseExportedEvent(objects.Where(o => o.MarkedForExport));
        }

        private void RaiseExportingEvent(IEnumerable<IPLCopenXMLExportObject> objects)
        {
            foreach (IPLCopenXMLExportObject o in objects)
            {
                ObjectCancelEventArgs objEvent = new ObjectCancelEventArgs(o.ProjectHandle, o.ObjectGuid, -1);
                APEnvironment.ObjectMgr.RaiseObjectExporting(this, objEvent);
                if (objEvent.Exception != null)
                {
                    throw objEvent.Exception;
                }
            }

        }

        private void RaiseExportedEvent(IEnumerable<IPLCopenXMLExportObject> objects)
        {
            foreach (IPLCopenXMLExportObject o in objects)
            {
                ObjectEventArgs objEvent = new ObjectEventArgs(o.ProjectHandle, o.ObjectGuid, -1);
                APEnvironment.ObjectMgr.RaiseObjectExported(this, objEvent);
            }
        }

        #endregion

        // Recursivly puts all the objects in the dictionary object.
        // Throws an exception for unknown export object implementations.
        private static void CollectObjects(IEnumerable<IPLCopenXMLExportObject> objects, IDictionary<AbstractPLCopenXMLExportObject, object> objectDict)
        {
            if (objects != null)
            {
                foreach (IPLCopenXMLExportObject child in objects)
                {
                    if (!(child is AbstractPLCopenXMLExportObject))
                        throw new ArgumentException("Unknown IPLCopenXMLExportObject implementation");

                    objectDict[(AbstractPLCopenXMLExportObject)child] = null;
                    CollectObjects(child.Children, objectDict);
                }
            }
        }

        // This functions searches in the objects-array for the root-objects
        // Root means aborted search for parents
        private static IEnumerable<AbstractPLCopenXMLExportObject> FindRootObjects(IDictionary<AbstractPLCopenXMLExportObject, object> objectDict)
        {
            LList<AbstractPLCopenXMLExportObject> rootObjects = new LList<AbstractPLCopenXMLExportObject>();
            foreach (AbstractPLCopenXMLExportObject obj in objectDict.Keys)
            {
                if (obj.MarkedForExport)
                {
                    if (obj.Parent == null || !obj.Parent.MarkedForExport)
                    {
                        rootObjects.Add(obj);
                    }
                }
            }
            return rootObjects;
        }

        // File header (ProductName, Version, Company)
        private static void ExportFileHeader(XmlWriter writer)
        {
            string sCompanyName = APEnvironment.Engine.OEMCustomization.GetStringValue(null, "Company");
            string sProductName = APEnvironment.Engine.OEMCustomization.ProductName;
            string sProductVersion = APEnvironment.ProfileName;
            DateTime creationDateTime = DateTime.Now;

            writer.WriteStartElement("fileHeader");
            writer.WriteAttributeString("companyName", sCompanyName);
            writer.WriteAttributeString("productName", sProductName);
            writer.WriteAttributeString("productVersion", sProductVersion);
            writer.WriteAttributeString("creationDateTime", XmlConvert.ToString(creationDateTime, XmlDateTimeSerializationMode.Unspecified));
            writer.WriteEndElement();
        }

        // Content.Header (ContentName, Version, ModificationDatetime, Author)
        // PLCOPEN third party versions: Comment, addData/Info
        private static void ExportContentHeader(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, int nProjectHandle, IPLCopenXMLExportReporter reporter)
        {
            string strTitle = Path.GetFileName(APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle).Path);
            string strVersion = string.Empty;
            string strCompany = string.Empty;
            string strAuthor = string.Empty;
            string strDescription = string.Empty;

            bool generateLibraryInfoFunctions = false;
            bool generateProjectInfoFunctions = false;
            bool generatePropertyAccessorFunctions = false;

            LDictionary<string, object> properties = new LDictionary<string, object>();
            try
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, Common.GUID_PROJECTINFOOBJECT))
                {
                    IProjectInfoObject projectInfoObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, Common.GUID_PROJECTINFOOBJECT).Object as IProjectInfoObject;
                    if (projectInfoObject != null)
                    {
                        if (projectInfoObject.GetValue("Version") is IVersion)
                            strVersion = ((IVersion)projectInfoObject.GetValue("Version")).ToString();
                        strCompany = projectInfoObject.GetValue("Company") as string;
                        strAuthor = projectInfoObject.GetValue("Author") as string;
                        strDescription = projectInfoObject.GetValue("Description") as string;
                        if (projectInfoObject.GetValue("Title") is String)
                            strTitle = projectInfoObject.GetValue("Title") as string;
                    }
                    IProjectInfoObject3 projectInfoObject3 = projectInfoObject as IProjectInfoObject3;
                    if (projectInfoObject3 != null)
                    {
                        generateLibraryInfoFunctions = projectInfoObject3.GenerateLibraryInfoFunctions;
                        generateProjectInfoFunctions = projectInfoObject3.GenerateProjectInfoFunctions;
                        generatePropertyAccessorFunctions = projectInfoObject3.GeneratePropertyAccessorFunctions;
                    }
                    foreach (string key in projectInfoObject.Keys)
                    {
                        properties[key] = projectInfoObject.GetValue(key);
                    }
                }
            }
            catch
            {
            }


            DateTime modificationDate = DateTime.Now;
            try
            {
                modificationDate = PELTELOR.ElreVia.Utilities.AuthFile.GetLastWriteTime(APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle).Path);
            }
            catch
            {
            }
            // <contentHeader name="" version="" modificationDateTime="" organization="" author="" />
            writer.WriteStartElement("contentHeader");
            writer.WriteAttributeString("name", strTitle);
            if (!string.IsNullOrEmpty(strVersion))
            {
                writer.WriteAttributeString("version", strVersion);
            }
            writer.WriteAttributeString("modificationDateTime", XmlConvert.ToString(modificationDate, XmlDateTimeSerializationMode.Unspecified));
            if (!string.IsNullOrEmpty(strCompany))
            {
                writer.WriteAttributeString("organization", strCompany);
            }
            if (!string.IsNullOrEmpty(strAuthor))
            {
                writer.WriteAttributeString("author", strAuthor);
            }

            // <Comment> description </Comment>
            if (!string.IsNullOrEmpty(strDescription))
            {
                writer.WriteElementString("Comment", strDescription);
            }

            // <coordinateInfo><fbd><scaling> 
            ExportCoordinateInfo(writer);

            // <addData><data name="IDE_Info"><ProjectInformation />
            bool bAddDataWritten = true;
            writer.WriteStartElement("addData");
            writer.WriteStartElement("data");
            writer.WriteAttributeString("name", Common.PELTELOR_PLCOPENXML_PROJECTINFO);
            writer.WriteAttributeString("handleUnknown", "implementation");
            writer.WriteStartElement("ProjectInformation");
            foreach (KeyValuePair<string, object> pair in properties)
            {
                if (!(pair.Key == Common.PROPERTY_LIBRARYCATEGORIES || pair.Key == Common.PROPERTY_LIBRARYCATEGORYIDS))
                {
                    writer.WriteStartElement("property");
                    writer.WriteAttributeString("name", pair.Key);
                    if (pair.Value is string)
                    {
                        writer.WriteAttributeString("type", "string");
                        writer.WriteValue((string)pair.Value);
                    }
                    else if (pair.Value is bool)
                    {
                        writer.WriteAttributeString("type", "boolean");
                        writer.WriteValue((bool)pair.Value);
                    }
                    else if (pair.Value is int)
                    {
                        writer.WriteAttributeString("type", "number");
                        writer.WriteValue((int)pair.Value);
                    }
                    else if (pair.Value is DateTime)
                    {
                        writer.WriteAttributeString("type", "date");
                        writer.WriteValue((DateTime)pair.Value);
                    }
                    else if (pair.Value is IVersion)
                    {
                        writer.WriteAttributeString("type", "version");
                        writer.WriteValue(pair.Value.ToString());
                    }
                    else
                    {
                        writer.WriteAttributeString("type", "unknown");
                    }
                    writer.WriteEndElement();
                }
            }

            if (properties.ContainsKey(Common.PROPERTY_LIBRARYCATEGORIES) && properties.ContainsKey(Common.PROPERTY_LIBRARYCATEGORYIDS))
            {
                ILibraryCategory[] categories = properties[Common.PROPERTY_LIBRARYCATEGORIES] as ILibraryCategory[];
                Guid[] categoriyIDs = properties[Common.PROPERTY_LIBRARYCATEGORYIDS] as Guid[];
                if (categories != null && categoriyIDs != null)
                {
                    writer.WriteStartElement("property");
                    writer.WriteAttributeString("name", "library-category-list");
                    writer.WriteAttributeString("type", "library-category-list");
                    writer.WriteValue(GetLibraryCategoriesString(categories, categoriyIDs));
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();

            // <addData><data name="PELTELOR_PLCOPENXML_AUTOGENERATEDOBJECTS"><AutogeneratedObjects />
            if (rootObjects.Any(obj => obj.ObjectGuid == Common.GUID_PROJECTINFOOBJECT && obj.MarkedForExport) && (generateLibraryInfoFunctions || generateProjectInfoFunctions || generatePropertyAccessorFunctions))
            {
                writer.WriteStartElement("data");
                writer.WriteAttributeString("name", Common.PELTELOR_PLCOPENXML_AUTOGENERATEDOBJECTS);
                writer.WriteAttributeString("handleUnknown", "implementation");
                writer.WriteStartElement("AutogeneratedObjects");

                writer.WriteStartElement("libraryInfoFunctions");
                writer.WriteValue(generateLibraryInfoFunctions);
                writer.WriteEndElement();

                writer.WriteStartElement("projectInfoFunctions");
                writer.WriteValue(generateProjectInfoFunctions);
                writer.WriteEndElement();

                writer.WriteStartElement("propertyAccessorFunctions");
                writer.WriteValue(generatePropertyAccessorFunctions);
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            // Collect extra data for the content header from the add data providers
            LList<IData> addData = new LList<IData>();
            foreach (IPLCopenXMLAddDataProviderCommon provider in APEnvironment.AddDataProviders)
            {
                IData[] dataItems = provider.GetAddDataContentHeader(nProjectHandle, reporter);
                if (dataItems != null)
                    addData.AddRange(dataItems);
            }
            AbstractPLCopenXMLExportObject.WriteDataElements(writer, addData.ToArray(), ref bAddDataWritten);
            if (bAddDataWritten)
                writer.WriteEndElement();

            writer.WriteEndElement();
        }

        private static string GetLibraryCategoriesString(ILibraryCategory[] allCategories, Guid[] selectedCategories)
        {
            Debug.Assert(allCategories != null);
            Debug.Assert(selectedCategories != null);

            LDictionary<Guid, ILibraryCategory> allCategoriesDict = new LDictionary<Guid, ILibraryCategory>();
            foreach (ILibraryCategory category in allCategories)
            {
                allCategoriesDict[category.Id] = category;
            }

            string[] localizedCategories = new string[selectedCategories.Length];
            for (int i = 0; i < localizedCategories.Length; i++)
            {
                localizedCategories[i] = GetLibraryCategoryDisplayName(selectedCategories[i], allCategoriesDict);
            }

            return string.Join("; ", localizedCategories);
        }

        private static string GetLibraryCategoryDisplayName(Guid categoryId, IDictionary<Guid, ILibraryCategory> allCategories)
        {
            if (allCategories == null)
            {
                throw new ArgumentNullException("allCategories");
            }

            LStringBuilder displayName = new LStringBuilder();
            ILibraryCategory loopCategory;
            allCategories.TryGetValue(categoryId, out loopCategory);
            while (loopCategory != null)
            {
                if (displayName.Length > 0)
                {
                    displayName.Insert(0, "|");
                }

                displayName.Insert(0, loopCategory.DefaultName);

                if (loopCategory.ParentCategoryId == Guid.Empty)
                {
                    break;
                }
                else
                {
                    allCategories.TryGetValue(loopCategory.ParentCategoryId, out loopCategory);
                }
            }

            return displayName.ToString();
        }

        // <coordinateInfo><fbd><scaling>
        private static void ExportCoordinateInfo(XmlWriter writer)
        {
            writer.WriteStartElement("coordinateInfo");
            writer.WriteStartElement("fbd");
            writer.WriteStartElement("scaling");
            writer.WriteAttributeString("x", "1");
            writer.WriteAttributeString("y", "1");
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("ld");
            writer.WriteStartElement("scaling");
            writer.WriteAttributeString("x", "1");
            writer.WriteAttributeString("y", "1");
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("sfc");
            writer.WriteStartElement("scaling");
            writer.WriteAttributeString("x", "1");
            writer.WriteAttributeString("y", "1");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // <types><dataTypes>...
        // <types><pous>...
        private static void ExportTypes(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            writer.WriteStartElement("types");

            // Data-Types
            // <types><dataTypes>...
            ExportDataTypes(writer, rootObjects, settings, reporter);

            // Pous
            // <types><pous>...
            ExportPous(writer, rootObjects, settings, reporter);

            writer.WriteEndElement();
        }

        private static void ExportDataTypes(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            writer.WriteStartElement("dataTypes");
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.DataType && obj.MarkedForExport)
                {
                    obj.Export(writer, settings, reporter);
                }
            }
            writer.WriteEndElement();
        }

        private static void ExportPous(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            writer.WriteStartElement("pous");
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.Pou && obj.MarkedForExport)
                {
                    obj.Export(writer, settings, reporter);
                }
            }
            writer.WriteEndElement();
        }

        // <addData><data name="Interfaces"/></addData>
        private static void ExportInterfaces(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten)
        {
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.Interface && obj.MarkedForExport)
                {
                    if (!bAddDataWritten)
                    {
                        writer.WriteStartElement("addData");
                        bAddDataWritten = true;
                    }
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/interface");
                    writer.WriteAttributeString("handleUnknown", "implementation");
                    obj.Export(writer, settings, reporter);
                    writer.WriteEndElement();
                }
            }
        }

        // <addData><data name="Applications"/></addData>
        private static void ExportApplications(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten)
        {
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.Application && obj.MarkedForExport)
                {
                    if (!bAddDataWritten)
                    {
                        writer.WriteStartElement("addData");
                        bAddDataWritten = true;
                    }
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/application");
                    writer.WriteAttributeString("handleUnknown", "implementation");
                    obj.Export(writer, settings, reporter);
                    writer.WriteEndElement();
                }
            }
        }

        // <addData><data name="Unions"/></addData>
        private static void ExportUnions(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten)
        {
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.Union && obj.MarkedForExport)
                {
                    if (!bAddDataWritten)
                    {
                        writer.WriteStartElement("addData");
                        bAddDataWritten = true;
                    }
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/union");
                    writer.WriteAttributeString("handleUnknown", "implementation");
                    obj.Export(writer, settings, reporter);
                    writer.WriteEndElement();
                }
            }
        }

        // <addData><data name="Libraries"/></addData>
        private static void ExportLibraries(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten)
        {
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.Library && obj.MarkedForExport)
                {
                    if (!bAddDataWritten)
                    {
                        writer.WriteStartElement("addData");
                        bAddDataWritten = true;
                    }
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/libraries");
                    writer.WriteAttributeString("handleUnknown", "implementation");
                    obj.Export(writer, settings, reporter);
                    writer.WriteEndElement();
                }
            }
        }

        // <instances><configurations>...
        private static void ExportInstances(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
        {
            writer.WriteStartElement("instances");
            writer.WriteStartElement("configurations");
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.Configuration && obj.MarkedForExport)
                {
                    obj.Export(writer, settings, reporter);
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // <addData><data name="GlobalVars"/></addData>
        private static void ExportGlobalVars(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten)
        {
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.GlobalVars && obj.MarkedForExport)
                {
                    if (!bAddDataWritten)
                    {
                        writer.WriteStartElement("addData");
                        bAddDataWritten = true;
                    }
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/globalvars");
                    writer.WriteAttributeString("handleUnknown", "implementation");
                    obj.Export(writer, settings, reporter);
                    writer.WriteEndElement();
                }
            }
        }

        // <addData><data name="CustomObjects"/></addData>
        private static void ExportCustomObjects(XmlWriter writer, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten)
        {
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                if (obj.Type == PLCopenXMLObjectType.CustomObject && obj.MarkedForExport)
                {
                    if (!bAddDataWritten)
                    {
                        writer.WriteStartElement("addData");
                        bAddDataWritten = true;
                    }
                    writer.WriteStartElement("data");
                    writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/customobject");
                    writer.WriteAttributeString("handleUnknown", "implementation");
                    obj.Export(writer, settings, reporter);
                    writer.WriteEndElement();
                }
            }
        }

        // <addData><data name="FolderStructure"/></addData>
        private static void ExportFolderStructure(XmlWriter writer, int projectHandle, IEnumerable<AbstractPLCopenXMLExportObject> rootObjects, IEnumerable<AbstractPLCopenXMLExportObject> objects, IPLCopenXMLExportReporter reporter, ref bool bAddDataWritten)
        {
            if (!bAddDataWritten)
            {
                writer.WriteStartElement("addData");
                bAddDataWritten = true;
            }
            writer.WriteStartElement("data");
            writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/projectstructure");
            writer.WriteAttributeString("handleUnknown", "discard");

            writer.WriteStartElement("ProjectStructure");
            IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
            LList<IPSNode> exportedFolders = new LList<IPSNode>();
            // Export all objects in the first level of a root node
            foreach (AbstractPLCopenXMLExportObject obj in rootObjects)
            {
                // Get projectstructure node of the object
                IPSNode node = projectStructure.FindNode(obj.ObjectGuid, true);
                IPSNode folderNode = null;

                // If the direct parent is a folder, that isn't exported
                // find the first BASE folder node
                if (node.ParentNode != null && node.ParentNode.IsFolder)
                {
                    folderNode = node.ParentNode;
                    while (folderNode != null && folderNode.ParentNode != null)
                    {
                        if (!folderNode.ParentNode.IsFolder)
                            break;

                        folderNode = folderNode.ParentNode;
                    }
                }

                // Check if this folder-root node has already been exported
                // E.g. a nested object in the MyTask folder is exported
                if (folderNode != null)
                {
                    if (exportedFolders.Contains(folderNode))
                        continue;

                    exportedFolders.Add(folderNode);
                    node = folderNode;
                }

                if (node.IsFolder)
                {
                    writer.WriteStartElement("Folder");

                    // Folder name
                    writer.WriteAttributeString("Name", node.GetName(true));
                    IObject objectToRead = node.GetObject(false);
                    if (objectToRead is IHasDocumentation)
                    {
                        IDocumentationProperty prop = objectToRead.MetaObject.GetProperty(GUID_DOCUMENTATIONPROPERTY) as IDocumentationProperty;
                        if (prop != null && !string.IsNullOrEmpty(prop.Documentation))
                        {
                            writer.WriteStartElement("Documentation");
                            writer.WriteStartElement("xhtml");
                            writer.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");
                            // Documentation: anstatt <Documentation>doc</Documentation>
                            //                <xhtml xmlns="http://www.w3.org/1999/xhtml">doc</xhtml>
                            writer.WriteString(prop.Documentation);
                            writer.WriteEndElement(); // xhtml
                            writer.WriteEndElement(); // Documentation
                        }
                    }
                }
                else
                {
                    writer.WriteStartElement("Object");

                    writer.WriteAttributeString("Name", node.GetName(true));
                    writer.WriteAttributeString("ObjectId", node.ObjectGuid.ToString());
                }

                WriteSubfolders(writer, node, objects);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void WriteSubfolders(XmlWriter writer, IPSNode psNode, IEnumerable<AbstractPLCopenXMLExportObject> objects)
        {
            // Write Exported Objects in subfolder
            foreach (IPSNode node in psNode.GetNodes())
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
                if (typeof(IPlcLogicObject).IsAssignableFrom(stub.ObjectType) ||
                    typeof(PELTELOR.ElreVia.TaskConfig.ITaskConfigObject).IsAssignableFrom(stub.ObjectType))
                {
                    WriteSubfolders(writer, node, objects);
                    continue;
                }

                if (!HasToBeExported(node, objects))
                    continue;

                if (node.IsFolder)
                {
                    writer.WriteStartElement("Folder");

                    // Folder name
                    writer.WriteAttributeString("Name", node.GetName(true));
                    IObject obj = node.GetObject(false);
                    if (obj is IHasDocumentation)
                    {
                        IDocumentationProperty prop = obj.MetaObject.GetProperty(GUID_DOCUMENTATIONPROPERTY) as IDocumentationProperty;
                        if (prop != null && !string.IsNullOrEmpty(prop.Documentation))
                        {
                            writer.WriteStartElement("Documentation");
                            writer.WriteStartElement("xhtml");
                            writer.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");
                            // Documentation: anstatt <Documentation>doc</Documentation>
                            //                <xhtml xmlns="http://www.w3.org/1999/xhtml">doc</xhtml>
                            writer.WriteString(prop.Documentation);
                            writer.WriteEndElement(); // xhtml
                            writer.WriteEndElement(); // Documentation
                        }
                    }
                }
                else
                {
                    writer.WriteStartElement("Object");

                    writer.WriteAttributeString("Name", node.GetName(true));
                    writer.WriteAttributeString("ObjectId", node.ObjectGuid.ToString());
                }

                WriteSubfolders(writer, node, objects);

                writer.WriteEndElement();
            }
        }

        // This routine checks if any export object is in the project structure node
        private static bool HasToBeExported(IPSNode node, IEnumerable<AbstractPLCopenXMLExportObject> objects)
        {
            bool bHasToBeExported = false;
            if (node.IsFolder)
            {
                foreach (IPSNode subNode in node.GetNodes())
                {
                    bHasToBeExported = HasToBeExported(subNode, objects);
                    if (bHasToBeExported)
                        break;
                }
            }
            else
            {
                // Search export object, if marked for export return true
                bool bObjectExported = false;
                foreach (AbstractPLCopenXMLExportObject obj in objects)
                {
                    if (obj.ProjectHandle == node.ProjectHandle &&
                        obj.ObjectGuid == node.ObjectGuid)
                    {
                        if (!obj.MarkedForExport)
                            break;

                        bObjectExported = true;
                        break;
                    }
                }
                bHasToBeExported = bObjectExported;
            }

            return bHasToBeExported;
        }
    }
}
