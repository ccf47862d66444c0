/*
 * Adds a short type code query and a long read to the online variable.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuOnlineVariable2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(RegisterIdentifiersOrdinal.VisuGenerated_IVisuOnlineVariable2__RegOrdinal)]
    public interface IVisuOnlineVariable2 : PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable
    {
        /// <summary>
        /// GetType(IGlobalContext) overloads object.GetType() rather than hiding it, because the
        /// parameter lists differ. A call with no argument still reaches the System.Object method.
        /// </summary>
        short GetType(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        long GetValueAsLong(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
