using System.Collections.Generic;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace _3S.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Adapter interface used to determine IL transformation
    /// </summary>
    public interface IAdapterILCode
    {
        /// <summary>
        /// Determine a list of variables defined in implicit part of IL
        /// </summary>
        /// <param name="inwil">the current network</param>
        /// <returns>list of implicit variables</returns>
        IList<ImplicitVariable> GetImplicitVariables( INetworkWithIL inwil );

        /// <summary>
        /// Determine ST snippet corresponding to IL code snippet
        /// </summary>
        /// <param name="inwil">the current network</param>
        /// <param name="bPositionPragmas">flag indicating whether positioning compiler pragmas should be included</param>
        /// <param name="bImplicitVars">indicating whether list of variables should be included</param>
        /// <returns>the ST snippet</returns>
        string GetImplementationSnippetFromIL( INetworkWithIL inwil, bool bPositionPragmas, bool bImplicitVars );

        /// <summary>
        /// Determine ST snippet corresponding to IL code snippet
        /// </summary>
        /// <param name="inwil">the current network</param>
        /// <param name="bErrors">flag indicating whether errors should be included</param>
        /// <param name="bPositionPragmas">flag indicating whether positioning compiler pragmas should be included</param>
        /// <param name="bImplicitVars">indicating whether list of variables should be included</param>
        /// <returns>the ST snippet</returns>
        string GetImplementationSnippetFromIL( INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars );

        /// <summary>
        /// Determine ST snippet corresponding to IL code snippet
        /// </summary>
        /// <param name="inwil">the current network</param>
        /// <param name="iLineNum">The start line in IL which need to be generated in ST.</param>
        /// <param name="bErrors">flag indicating whether errors should be included</param>
        /// <param name="bPositionPragmas">flag indicating whether positioning compiler pragmas should be included</param>
        /// <param name="bImplicitVars">indicating whether list of variables should be included</param>
        /// <returns>the ST snippet</returns>
        string GetImplementationSnippetFromIL( INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars );
    }
}
