/*
 * Writes the FileHeader element that names the producing company, product, version and release
 * state. All values are collected in the constructor, so Export only formats them. Each value has
 * a fixed default that OEM customization, the assembly's company attribute or the project info
 * object can replace. Export ignores MarkedForExport, so the header is written whenever Export is
 * called.
 */
using System;
using System.Reflection;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace ELREVIA.IecXchange
{
    internal class FileHeaderIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly string _stCompanyName;
        private readonly string _stCompanyUrl;
        private readonly string _stProductName;
        private readonly string _stProductVersion;
        private readonly string _stProductReleased;

        public FileHeaderIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node)
            : base(parent, node)
        {
            // A fixed default company name. It is kept only when there is no OEM Company value and
            // the assembly has no AssemblyCompanyAttribute.
            _stCompanyName = "ELREVIA Development GmbH";
            if (APEnvironment.Engine.OEMCustomization.HasValue(null, "Company"))
            {
                _stCompanyName = APEnvironment.Engine.OEMCustomization.GetStringValue(null, "Company");
            }
            else
            {
                // With inherit set to false only attributes declared on the executing assembly
                // count, and the first one found is used.
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyCompanyAttribute company = attributes[0] as AssemblyCompanyAttribute;
                    _stCompanyName = company?.Company;
                }
            }

            // A fixed default homepage, replaced by the OEM FileCommands/Homepage value when one
            // is set.
            _stCompanyUrl = "https://www.elrevia.example";
            if (APEnvironment.Engine.OEMCustomization.HasValue("FileCommands", "Homepage"))
            {
                _stCompanyUrl = APEnvironment.Engine.OEMCustomization.GetStringValue("FileCommands", "Homepage");
            }

            _stProductName = APEnvironment.Engine.OEMCustomization.ProductName;
            _stProductVersion = APEnvironment.ProfileName;
            // Release state defaults to the text "false" and changes only when the project info
            // object holds a bool Released value.
            _stProductReleased = "false";

            // Without a real object GUID or node there is no project info object to read, so the
            // defaults above are kept.
            if (ObjectGuid == Guid.Empty || node == null)
            {
                return;
            }

            if (APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid))
            {
                IProjectInfoObject projectInfoObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid).Object as IProjectInfoObject;
                if (projectInfoObject != null)
                {
                    // Only a boxed bool counts. Any other type or a missing value leaves "false",
                    // and True or False comes from bool.ToString.
                    object releasedValue = projectInfoObject.GetValue("Released");
                    if (releasedValue is bool)
                    {
                        bool released = (bool)releasedValue;
                        _stProductReleased = released.ToString();
                    }
                }
            }
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.FileHeader;
            }
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;

            // companyName, productName and productVersion are always added. The URL and release
            // attributes are optional and left out when empty.
            XElement fileHeaderElement = new XElement(IecXchangeNamespaces.NS_DEFAULT + "FileHeader");
            fileHeaderElement.Add(new XAttribute("companyName", _stCompanyName));
            // An empty OEM homepage value therefore drops the companyURL attribute entirely.
            if (!string.IsNullOrEmpty(_stCompanyUrl))
            {
                fileHeaderElement.Add(new XAttribute("companyURL", _stCompanyUrl));
            }
            fileHeaderElement.Add(new XAttribute("productName", _stProductName));
            fileHeaderElement.Add(new XAttribute("productVersion", _stProductVersion));
            if (!string.IsNullOrEmpty(_stProductReleased))
            {
                fileHeaderElement.Add(new XAttribute("productRelease", _stProductReleased));
            }

            elem.Add(fileHeaderElement);
        }
    }
}
