using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.VarDeclObject;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    /// <summary>
    /// The members the wizard calls on the contracts it is handed: the native XML import service is the object
    /// commands' (229) service, and a POU's interface is a text declaration (198).
    /// </summary>
    internal static class WizardPartMembers
    {
        extension(INativeXmlImportService2 service)
        {
            public ErrorHandling ErrorHandling
            {
                get => ((NativeXmlImportService)service).ErrorHandling;
                set => ((NativeXmlImportService)service).ErrorHandling = value;
            }

            public NativeXmlImportResult Import(IPSNode rootNode, IEnumerable<string> fileNames, EntryFilter filterEntries, INativeImportProgressReporter reporter)
                => ((NativeXmlImportService)service).Import(rootNode, fileNames, filterEntries, reporter);
        }

        extension(IVarDeclObject declaration)
        {
            public PELTELOR.ElreVia.TextDocument.ITextDocument TextDocument => ((ITextVarDeclObject)declaration).TextDocument;
        }
    }

    /// <summary>The device type number of a programmable controller, the only type the wizard's catalogue lists.</summary>
    internal enum DeviceType
    {
        DeviceType = 0x1000
    }
}
