/*
 * Declares the manager contract for visualisations. It covers registering and unregistering them,
 * choosing the main one by name or by stepping, and handing out the frame, intern command and
 * dialog managers. Every member takes the global context as its last argument.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuManagerBase
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuManagerBase__RegOrdinal)]
    public interface IVisuManagerBase
    {
        /// <summary>
        /// Register and unregister both take the visualisation itself and return a short status.
        /// </summary>
        short UnregisterVisu(PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC visu, IGlobalContext globalContext);
        short RegisterVisu(PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC visu, IGlobalContext globalContext);
        /// <summary>
        /// SetMainVisu selects by the string stVisu. NextMainVisu and LastMainVisu take no name,
        /// only client data.
        /// </summary>
        short SetMainVisu(PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData pClientData, string stVisu, IGlobalContext globalContext);
        short NextMainVisu(PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData pClientData, IGlobalContext globalContext);
        short LastMainVisu(PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData pClientData, IGlobalContext globalContext);
        /// <summary>
        /// The three Get…Base accessors return the sub-manager interfaces and take only the
        /// context.
        /// </summary>
        PELTELOR.ElreVia.VisuGenerated.IFrameManagerBase GetFrameManagerBase(IGlobalContext globalContext);
        PELTELOR.ElreVia.VisuGenerated.IInternCommandManagerBase GetInternCommandManagerBase(IGlobalContext globalContext);
        PELTELOR.ElreVia.VisuGenerated.IDialogManagerBase GetDialogManagerBase(IGlobalContext globalContext);
    }
}
