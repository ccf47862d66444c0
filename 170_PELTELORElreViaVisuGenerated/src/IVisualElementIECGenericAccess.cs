/*
 * Combines IVisualElementIEC with IGenericAccess. It adds instance creation from Hashtable ids,
 * plus an error state and error text.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using System.Collections;
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisualElementIECGenericAccess
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(false)]
    public interface IVisualElementIECGenericAccess : IVisualElementIEC, PELTELOR.ElreVia.VisuGenerated.IGenericAccess
    {
        /// <summary>
        /// ids is a non-generic Hashtable, so the compiler checks neither key nor value types.
        /// </summary>
        void CreateAnimationInstances(System.Collections.Hashtable ids, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        void CreateMultipleUsageInstances(System.Collections.Hashtable ids, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        /// <summary>
        /// The error code and the error text are set separately, and neither takes a context.
        /// </summary>
        void SetErrorState(long dwErrorCode);
        void SetErrorText(string stError);
    }
}
