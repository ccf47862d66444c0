/*
 * Exposes minimum and maximum as char arrays through get-only methods, with no global context.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;

    
    // IVisu_InputChecks
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisu_InputChecks__RegOrdinal)]
    public interface IVisu_InputChecks
    {
        char[] Get_pmin();
        char[] Get_pmax();
    }
}
