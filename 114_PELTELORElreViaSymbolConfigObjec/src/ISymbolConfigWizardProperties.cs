/*
 * Declares read-write settings for symbol configuration: flags for XML comment export, OPC UA
 * support, OPC UA calls and adding libraries to the device application, plus a Guid choosing a
 * client-side layout calculator.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal interface ISymbolConfigWizardProperties
    {
        bool ExportCommentsInXML { get; set; }
        bool SupportOPCUA { get; set; }
        bool SupportOPCUACalls { get; set; }
        Guid ClientSideLayoutCalculator { get; set; }
        bool AddLibrariesToDeviceApplication { get; set; }
    }
}
