/*
 * Adds a get-only int maximum length alongside the char-array minimum and maximum.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;

    
    // IVisu_InputChecks2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisu_InputChecks2__RegOrdinal)]
    public interface IVisu_InputChecks2 : PELTELOR.ElreVia.VisuGenerated.IVisu_InputChecks
    {
        int Get_dimaxlen();
    }
}
