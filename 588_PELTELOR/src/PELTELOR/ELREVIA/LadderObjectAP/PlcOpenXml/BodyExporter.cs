/*
 * Registers ladder bodies with PLCopen XML export. CanExportBody claims any implementation that is
 * an ILadderImplementationObject, and ExportBody writes that implementation's data model through
 * the PLCopen XML service.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;
using System;
using System.Xml;

namespace PELTELOR.ELREVIA.LadderObjectAP.PlcOpenXml
{
    [TypeGuid("{B0B2CA27-7773-4945-A51F-5F3AE4F4A050}")]
    public sealed class BodyExporter : IPLCopenXMLBodyExporter
    {
        public bool CanExportBody(Int32 projectHandle, Guid objectGuid, IImplementationObject implObj)
        {
            return implObj is ILadderImplementationObject;
        }

        public bool ExportBody(XmlWriter writer, Int32 projectHandle, Guid objectGuid, IImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            try
            {
                LadderDataModel dataModel = (implObj as ILadderImplementationObject).DataModel;
                APEnvironment.PlcOpenXmlService.Export(dataModel, writer);
                return true;
            }
            catch (Exception ex)
            {
                // Failures are passed to the reporter and signalled by returning false; whether
                // export then stops depends on the reporter, and the legacy conversion reporter
                // throws.
                reporter.ReportError(projectHandle, objectGuid, ex.Message);
                return false;
            }
        }
    }
}
