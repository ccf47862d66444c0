using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using System;
using IOPath = System.IO.Path;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Writes the ContentHeader: file name, creation and modification times, author, company and
    /// version, and the project information as an AddDataInfo text.
    /// </summary>
    class ContentHeaderIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly IProjectInfoObject _pio;
        private readonly DateTime _creationTime;

        public ContentHeaderIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, DateTime creationTime)
            : base(parent, node)
        {
            _creationTime = creationTime;

            // Without a GUID or node, _pio stays null and Export writes only the minimal header.
            if (ObjectGuid == Guid.Empty || node is null) return;

            if (APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid))
            {
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
                // Stays null if the object is not a project information object, which also leads
                // to the minimal header.
                _pio = meta.Object as IProjectInfoObject;
            }
        }

        public override IecXchangeObjectType Type => IecXchangeObjectType.ContentHeader;

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
        [SuppressMessage("Minor Code Smell", "S1643:Strings should not be concatenated using '+' in a loop", Justification = "<Pending>")]
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Marked as visited even when only the minimal header is written.
            HasBeenExported = true;

            // The ProjectInfoObject does not really contain any information, so we also export some information from the project
            if (_pio is null || ObjectGuid == Guid.Empty || MarkedForExport == false)
            {
                // Minimal header: a fixed name and the creation time only, with no modification
                // time.
                elem.Add(new XElement(IecXchangeNamespaces.NS_DEFAULT + "ContentHeader",
                    new XAttribute("name", "Examplesoft Iec61131-10 Export"),
                    new XAttribute("creationDateTime", XmlConvert.ToString(_creationTime, XmlDateTimeSerializationMode.Unspecified))));
                return;
            }

            // For the following properties we try to retrieve AND convert the value
            string strLocation = IOPath.GetFileName(APEnvironment.Engine.Projects.GetProjectByHandle(ProjectHandle).Path);

            // Fallback used if reading the file time below throws.
            DateTime tsLastModification = DateTime.Now;

            LDictionary<string, object> dicOtherEntries = new LDictionary<string, object>();

            string stDocumentation = string.Empty;
            string stCompany = string.Empty;

            // 'PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject' is a mixture of
            // a normal getter-based class and a dynamic property-based extension.
            // So, we handle them here, dynamically.
            try
            {
                // These getter functions might throw exceptions, because e.g. the file or whatever is not found.
                // In this case, don't bother anymore, as there seems to be something broken. Just return what we have.

                if (_pio.GetValue(nameof(IProjectInfoObject.Title)) is string stTitle && string.IsNullOrEmpty(stTitle) == false)
                {
                    stDocumentation += $"{Environment.NewLine}Title: \"{stTitle}\",";
                }

                // Version is matched as IVersion, not as a string, and is written using its
                // ToString.
                if (_pio.GetValue(nameof(IProjectInfoObject.Version)) is IVersion value)
                {
                    stDocumentation += $"{Environment.NewLine}{nameof(IProjectInfoObject.Version)}: \"{value}\",";
                }

                if (_pio.GetValue(nameof(IProjectInfoObject.Company)) is string stCompName && string.IsNullOrEmpty(stCompName) == false)
                {
                    stDocumentation += $"{Environment.NewLine}Company: \"{stCompName}\",";
                    stCompany = stCompName;
                }

                if (_pio.GetValue(nameof(IProjectInfoObject.Author)) is string stAuthor && string.IsNullOrEmpty(stAuthor) == false)
                {
                    stDocumentation += $"{Environment.NewLine}Author: \"{stAuthor}\",";
                }

                if (_pio.GetValue(nameof(IProjectInfoObject.Description)) is string stDesc && string.IsNullOrEmpty(stDesc) == false)
                {
                    stDocumentation += $"{Environment.NewLine}Description: \"{stDesc}\",";
                }

                // In addition to the properties above,
                // Project information provides three additional properties:

                if (_pio is IProjectInfoObject3 iPIO3)
                {
                    // These flags are read but not written to the output.
                    bool bGenerateLibInfos = iPIO3.GenerateLibraryInfoFunctions;
                    bool bGenerateProjInfos = iPIO3.GenerateProjectInfoFunctions;
                    bool bGeneratePropAccs = iPIO3.GeneratePropertyAccessorFunctions;
                }

                // In addition to these properties, you can also "use additional properties that are stored with the project information and that can be specified via the scripting interface."
                //
                // Unfortunately the keys must be retrieved in this weird way.
                // The 'LDictionary' is used so that no key is entered multiple times.
                //
                if (_pio.Keys != null && _pio.Keys.Length > 0)
                {
                    // Only add a line, if there actually is anything.
                    stDocumentation += $"{Environment.NewLine}{"otherProjectInfoProperties"}:";
                    stDocumentation += $"{Environment.NewLine}{"{"}";
                    {
                        foreach (string stKey in _pio.Keys)
                        {
                            // The dictionary keeps one entry per key; a repeated key overwrites
                            // the earlier value.
                            dicOtherEntries[stKey] = _pio.GetValue(stKey);

                            // Keys already written above are skipped by matching against a
                            // star-delimited list, e.g. "Title" matches "*Title*".
                            if ("*Title*Version*Company*Author*Description*".Contains($"*{stKey}*") == false)
                            {
                                stDocumentation += $"{Environment.NewLine}{$"  {stKey}: \"{_pio.GetValue(stKey)}\","}";
                            }
                        }

                        // Drops the trailing comma of the last key before the closing brace is
                        // appended.
                        stDocumentation = stDocumentation.Trim(',');
                    }
                    stDocumentation += $"{Environment.NewLine}{"},"}";
                }

                // Anything written before an exception in this block is kept; the catch drops only
                // the rest.
                stDocumentation = stDocumentation.Trim(',');

                //If the project has never been saved then this returns 0001/01/01 and it crashes
                tsLastModification = AuthFile.GetLastWriteTime(APEnvironment.Engine.Projects.GetProjectByHandle(ProjectHandle).Path);
            }
            catch { }

            // Even if no information could be found, we export at least these entries:
            XElement cn = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ContentHeader",
                new XAttribute("name", strLocation),
                new XAttribute("creationDateTime", XmlConvert.ToString(_creationTime, XmlDateTimeSerializationMode.Unspecified)),
                new XAttribute("modificationDateTime", XmlConvert.ToString(tsLastModification, XmlDateTimeSerializationMode.Unspecified)));
            try
            {
                //  creation date is current date, modification time is the modification date of the current project.
                //  There is no other way to determine all these dates and times.

                if (_pio.GetValue("Author") is string name && string.IsNullOrEmpty(name) == false)
                    cn.Add(new XAttribute("author", name));

                // Author, company and version are read again here; an exception from GetValue here
                // keeps the attributes added so far.
                if (_pio.GetValue("Company") is string organization && string.IsNullOrEmpty(organization) == false)
                    cn.Add(new XAttribute("organization", organization));

                if (_pio.GetValue("Version") is IVersion version)
                    cn.Add(new XAttribute("version", version));
            }
            catch { }
            elem.Add(cn);

            // <AddDataInfo>
            //  <Info name="https://www.examplesoft.example/iec61131-10/projectinformation" vendor="...">
            //      <Description xsi:type="SimpleText">stDocumentation</Description>
            //  </Info>
            // </AddDataInfo>
            XElement allInfos = new XElement(IecXchangeNamespaces.NS_DEFAULT + "AddDataInfo");
            // AddDataInfo is added even when there is no documentation, so the Info element with
            // its vendor is always written.
            cn.Add(allInfos);

            XElement currInfo = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Info",
                new XAttribute("name", "https://www.examplesoft.example/iec61131-10/projectinformation"),
                new XAttribute("vendor", stCompany ?? string.Empty));
            allInfos.Add(currInfo);

            if (string.IsNullOrEmpty(stDocumentation) == false)
            {
                XElement cd = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Description",
                    new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "SimpleText"),
                    new XCData(stDocumentation));
                currInfo.Add(cd);
            }
        }
    }
}
