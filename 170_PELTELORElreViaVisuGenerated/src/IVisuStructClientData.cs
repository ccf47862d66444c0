/*
 * Client data exposes input data, global client data and a short flags value; only flags has a
 * setter.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuStructClientData
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuStructClientData__RegOrdinal)]
    public interface IVisuStructClientData
    {
        PELTELOR.ElreVia.VisuGenerated.IVisu_InputData Get_inputdata();
        PELTELOR.ElreVia.VisuGenerated.IVisuStructGlobalClientData Get_globaldata();
        /// <summary>
        /// flags is read and written as a single short value.
        /// </summary>
        void Set_flags(short flags);
        short Get_flags();
    }
}
