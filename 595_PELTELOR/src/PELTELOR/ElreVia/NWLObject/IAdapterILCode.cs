using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Converts an IL network into ST text and lists the variables that the conversion would have
    /// to declare implicitly.
    /// </summary>
    public interface IAdapterILCode
    {
        /// <summary>
        /// retrieves a list of variable declarations that would have to be implicitly created if a <see cref="ISTImplementation"/> was
        /// created from <paramref name="inwil"/>.
        /// </summary>
        /// <param name="inwil">Implementation in IL with potentially implicit variables.</param>
        /// <returns>a list of variable declarations that would have to be implicitly created if its IL-code would be ST-code.</returns>
        IList<ImplicitVariable> GetImplicitVariables(INetworkWithIL inwil);

        /// <summary>
        /// Calculates the st code out of the given IL code string.
        /// </summary>
        /// <param name="inwil">Implementation structure.</param>
        /// <param name="bPositionPragmas">If set to <c>true</c> [b position pragmas].</param>
        /// <param name="bImplicitVars">If set to <c>true</c> [b implicit vars].</param>
        /// <returns>
        /// String with st code.
        /// </returns>
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bPositionPragmas, bool bImplicitVars);

        /// <summary>
        /// Calculates the IL code of the given IL string.
        /// </summary>
        /// <param name="inwil">Implementation structure.</param>
        /// <param name="bErrors">if set to <c>true</c> [b errors].</param>
        /// <param name="bPositionPragmas">if set to <c>true</c> [b position pragmas].</param>
        /// <param name="bImplicitVars">if set to <c>true</c> [b implicit vars].</param>
        /// <returns></returns>
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars);

        /// <summary>
        /// Calculates the st code out of the given IL code.
        /// </summary>
        /// <param name="inwil">Implementation structure.</param>
        /// <param name="iLineNum">Number of line to start counting.</param>
        /// <param name="bErrors">if set to <c>true</c> [b errors].</param>
        /// <param name="bPositionPragmas">if set to <c>true</c> [b position pragmas].</param>
        /// <param name="bImplicitVars">if set to <c>true</c> [b implicit vars].</param>
        /// <returns></returns>
        string GetImplementationSnippetFromIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars);
    }
}
