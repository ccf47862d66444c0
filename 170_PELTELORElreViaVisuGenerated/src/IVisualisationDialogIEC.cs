/*
 * A dialog is both a visualisation and a visual element. It adds a dialog interface, an instance
 * accessor and a short result.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualisationDialogIEC
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisualisationDialogIEC__RegOrdinal)]
    public interface IVisualisationDialogIEC : IVisualisationIEC, IVisualElementIEC
    {
        /// <summary>
        /// The same IDialogInterface type is passed to both SetDialogInterface and
        /// GetDialogInterface, with no usage attribute. GetDialogInterfaceSize reports an int size.
        /// </summary>
        bool SetDialogInterface(PELTELOR.ElreVia.VisuGenerated.IDialogInterface pInterface, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        int GetDialogInterfaceSize(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        object GetInstance(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        bool GetDialogInterface(PELTELOR.ElreVia.VisuGenerated.IDialogInterface pInterface, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// SetResult and GetResult carry the same short result.
        /// </summary>
        bool SetResult(short result, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        short GetResult(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
