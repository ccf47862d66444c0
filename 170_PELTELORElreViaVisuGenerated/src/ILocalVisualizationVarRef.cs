using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>	
    /// Interface for AdvancedLocalVarRef	
    /// </summary>	
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface ILocalVisualizationVarRef : PELTELOR.ElreVia.Core.Online.IOnlineVarRef
    {

        /// <summary>	
        /// Returns an IVisuOnlineVariable which describes the variable.	
        /// </summary>	
        IVisuOnlineVariable Variable { get; }
    
        /// <summary>	
        /// Suspends advanced variable monitoring	
        /// </summary>
        void SuspendMonitoring();
    
        /// <summary>	
        /// Resumes advanced variable monitoring	
        /// </summary>
        void ResumeMonitoring();
    }
}
