/*
 * Writes the body of an NWL implementation object as PLCopen XML. The object's default view mode
 * picks either the FBD or the LD writer, which is built from the object and the reporter and then
 * dumped to the given XmlWriter.
 */
namespace _3S.ElreVia.NWLObject.PLCopenXML
{
	using PELTELOR.ElreVia.NWLObject.PLCopenXML;
    using System;
    using System.Xml;
    using System.Resources;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.PLCopenXML;

    [TypeGuid("{99BCF1B2-0574-4221-ACD8-48CCE3E34107}")]
    public class PLCopenXMLBodyExporter : IPLCopenXMLBodyExporter
    {
        #region IPLCopenXMLBodyExporter Members

        public bool CanExportBody(int projectHandle, Guid objectGuid, IImplementationObject implObj)
        {
            return implObj is INWLImplementationObject;
        }

        public bool ExportBody(XmlWriter writer, int projectHandle, Guid objectGuid, IImplementationObject implObj,
            IPLCopenXMLExportReporter reporter)
        {
            // The cast throws if the object is not an INWLImplementationObject, so callers are
            // expected to check CanExportBody first.
            INWLImplementationObject nImplObj = (INWLImplementationObject)implObj;

            // The view mode comparison is exact and case-sensitive. Any other mode, such as "fbd",
            // writes nothing and returns false.
            if (nImplObj.DefaultViewMode == "Fbd")
            {
                ExportFBDBody(writer, nImplObj, reporter);
                return true;
            }
            else if (nImplObj.DefaultViewMode == "Ld")
            {
                ExportLDBody(writer, nImplObj, reporter);
                return true;
            }
            return false;
        }

        #endregion

        private static void ExportFBDBody(XmlWriter writer, INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            NWLObject.PLCopenXML.FBD fbd = new NWLObject.PLCopenXML.FBD(implObj, reporter);
            fbd.Dump(writer);
        }

        private static void ExportLDBody(XmlWriter writer, INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            LD ld = new LD(implObj, reporter);
            ld.Dump(writer);
        }
    }
}
