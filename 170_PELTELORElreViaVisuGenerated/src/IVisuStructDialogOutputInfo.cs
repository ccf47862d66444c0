/*
 * One entry in IVisuStructDialogOutputInfoList. It exposes a value only as object, through a
 * getter with no setter.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuStructDialogOutputInfo
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuStructDialogOutputInfo__RegOrdinal)]
    public interface IVisuStructDialogOutputInfo
    {
        object Get_piecvalue();
    }
}
