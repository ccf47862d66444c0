using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Extends IIntegratedVisuInputActionArguments by the visu project handle and visu object GUID
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IIntegratedVisuInputActionExecuteArguments2 : IIntegratedVisuInputActionExecuteArguments
    {
        /// <summary>
        /// The handle of the visu project
        /// </summary>
        int VisuProjectHandle { get; }

        /// <summary>
        /// GUID of the visu object that is clicked
        /// </summary>
        Guid VisuObjectGuid { get; }
    }
}
