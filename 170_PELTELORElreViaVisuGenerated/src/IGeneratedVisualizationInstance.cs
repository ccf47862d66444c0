/*
 * Declares the contract of one generated visualization instance: a cyclic entry point, plus access
 * to its event queue, global context, external methods, visu manager, paint result, visualization
 * data and client id, and a log event.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Base for generated visualizations.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IGeneratedVisualizationInstance)]
    public interface IGeneratedVisualizationInstance
    {
        void CyclicCall();
    	
        IEventQueue EventQueue {get;}
        IGlobalContext GlobalContext {get;}
        IRequiredExternalMethods ExternalMethods {get;}
        IVisuManagerBase VisuManager {get;}
        IGeneratedPaintResult PaintResult {get;}

        /// <summary>
        /// VisualizationData is the only property here that has a setter.
        /// </summary>
        IVisualizationData VisualizationData { get; set; }
        event LogMessageEventHandler LoggedMessage;
        uint ClientId { get; }
    }
}
