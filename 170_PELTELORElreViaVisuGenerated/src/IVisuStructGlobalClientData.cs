/*
 * Carries the current language as a string with a getter and a setter. This is the type that
 * IVisuStructClientData.Get_globaldata returns.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuStructGlobalClientData
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuStructGlobalClientData__RegOrdinal)]
    public interface IVisuStructGlobalClientData
    {
        void Set_currentlanguage(string currentlanguage);
        string Get_currentlanguage();
    }
}
