/*
 * Routes cross reference lookups for a signature or a variable, given by precompile ids, to the
 * early precompile service when it exists and to the regular precompile service otherwise.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Wrapper implementation for the access to the precompile cross reference informations.
	/// </summary>
	internal static class PrecompileCrossRefWrapper
	{
		#region internal methods
		/// <summary>
		/// Wrapper for the GetVariableCrossReferences method.
		/// </summary>
		internal static IList<ICrossReferenceNode> GetVariableCrossReferences(int signaturePrecompileId, int variablePrecompileId)
		{
			// If the early service is available it answers the query, and the regular precompile
			// service is used only when it is null.
			if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull != null)
				return APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull.GetEarlyVariableCrossReferences(signaturePrecompileId, variablePrecompileId);
			return APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(signaturePrecompileId, variablePrecompileId);
		}

		/// <summary>
		/// Gets the SignatureCrossReferences.
		/// </summary>
		internal static IList<ICrossReferenceNode> GetSignatureCrossReferences(int signaturePrecompileId, SignatureCrossReferenceFlags flags = SignatureCrossReferenceFlags.None)
		{
			if (APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull != null)
				return APEnvironment.EarlyPrecompileCrossReferenceServiceOrNull.GetEarlySignatureCrossReferences(signaturePrecompileId, flags);
			// Without an early service, the flags reach only a service implementing
			// IPrecompileCrossReferenceService3. The older interface is called with the id alone,
			// so any flags passed are dropped.
			IPrecompileCrossReferenceService3 pc = APEnvironment.PrecompileCrossReferenceService as IPrecompileCrossReferenceService3;
			if (pc != null)
				return pc.GetSignatureCrossReferences(signaturePrecompileId, flags);
			return APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(signaturePrecompileId);
		}
		#endregion
	}
}
