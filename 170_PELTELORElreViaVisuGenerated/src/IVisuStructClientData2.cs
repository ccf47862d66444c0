/*
 * Adds a paint buffer getter to client data. It returns IAnyObject, so callers must cast it to use
 * it.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;

    
    // IVisuStructClientData2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuStructClientData2__RegOrdinal)]
    public interface IVisuStructClientData2 : PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData
    {
        PELTELOR.ElreVia.ConvertedIECCode.IAnyObject Get_paintbuffer();
    }
}
