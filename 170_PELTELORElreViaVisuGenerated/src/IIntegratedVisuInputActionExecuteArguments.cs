using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Represents the arguments used to call an IIntegratedVisuInputAction
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IIntegratedVisuInputActionExecuteArguments
    {
        /// <summary>
        /// The GUID of the application which runs the visu project
        /// </summary>
        Guid OnlineApplication { get; }

        /// <summary>
        /// The GenericVisualizationInstance that is used.
        /// </summary>
        IGeneratedVisualizationInstance GeneratedVisualizationInstance { get; }

        /// <summary>
        /// The ClientData to action should be executed on.
        /// </summary>
        IVisuStructClientData ClientData { get; }

        /// <summary>
        /// The visualization
        /// </summary>
        IVisualisationIEC Visualisation { get; }

        /// <summary>
        /// The element on which the action should be executed.
        /// </summary>
        IVisualElementIEC VisualElementIEC { get; }

        /// <summary>
        /// The configuration container element.
        /// </summary>
        IVisualElem VisualElem { get; }

        /// <summary>
        /// The object factory used to create new IEC objects.
        /// </summary>
        IGeneratedAssemblyObjectFactory ObjectFactory { get; }

        /// <summary>
        /// The enum value lookup for getting information about enums.
        /// </summary>
        IEnumValueLookup EnumValueLookup { get; }
    }
}
