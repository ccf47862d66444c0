/*
 * Edit box input contract. It lets callers set dialog mode, input flags, the value, minimum and
 * maximum variable paths and the calling element, then write an input string and reset. This is
 * the type that IVisu_InputData.Get_editboxinput returns.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisu_EditboxInput
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisu_EditboxInput__RegOrdinal)]
    public interface IVisu_EditboxInput
    {
        /// <summary>
        /// Most setters here return bool rather than void.
        /// </summary>
        bool SetDialog([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] bool bDialog, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// The input flags are a single short, written with __setInputFlags and read back with
        /// __getInputFlags.
        /// </summary>
        bool __setInputFlags([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] short inputflags, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        short __getInputFlags(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// The value, minimum and maximum are given as three path strings together with the owning
        /// element. This version returns nothing, whereas SetVariables2 in IVisu_EditboxInput2
        /// returns the online variable.
        /// </summary>
        void SetVariables([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC owningElement, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string pstVariable, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string pstMinVariable, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string pstMaxVariable, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// The calling element is passed in, and a bool comes back.
        /// </summary>
        bool SetCallingElement([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC elem, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// Returns a short status and takes the client data as in only, unlike the proxy methods,
        /// where client data is inout.
        /// </summary>
        short WriteInputString([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stToWrite, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData pclient, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// Takes only the context and returns bool.
        /// </summary>
        bool ResetInput(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
