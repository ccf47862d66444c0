namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisu_InternCommandParameters
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisu_InternCommandParameters__RegOrdinal)]
    public interface IVisu_InternCommandParameters
    {
        // Set_dwparam1
        void Set_dwparam1(long dwparam1);
        // Set_dwparam1
        void Set_dwparam1(object dwparam1);
        // Set_dwparam2
        void Set_dwparam2(long dwparam2);
        // Set_dwparam2
        void Set_dwparam2(object dwparam2);
    }
}
