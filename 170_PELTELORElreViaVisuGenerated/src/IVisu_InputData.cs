/*
 * Input data exposes only the edit box input, which is reached from client data through
 * IVisuStructClientData.Get_inputdata.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisu_InputData
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisu_InputData__RegOrdinal)]
    public interface IVisu_InputData
    {
        PELTELOR.ElreVia.VisuGenerated.IVisu_EditboxInput Get_editboxinput();
    }
}
