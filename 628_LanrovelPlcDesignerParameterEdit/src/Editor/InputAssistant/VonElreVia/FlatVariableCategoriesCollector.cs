using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	class FlatVariableCategoriesCollector : VariableCategoriesCollectorBase
	{
		public FlatVariableCategoriesCollector(ISelector selector, InputAssistantScope iaScope)
			: base(selector, iaScope)
		{ }

		protected override Boolean Accept(IAPreCompileContext iapcc)
		{
			// We do want to see all variables and in particular all visible FBs. Otherwise, non-visible FBs may appear
			return true;
		}

		/// <summary>
		/// Adds all variables of the node "signature" into the selection list. If Selector has POU kind, then their
		/// invocations will be added.
		/// </summary>
		/// <param name="iapcc">The pre-compile context</param>
		/// <param name="signature">The signature</param>
		/// <param name="signParent">The parent signature of signature</param>
		/// <param name="stQualifier">The qualifier of the signature</param>
		/// <returns>True if it is possible to process the subnodes of the signature</returns>
		protected override Boolean Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent,
			String stQualifier)
		{
			IPreCompileContext context = iapcc.PCC;

			// A null variable checks the signature itself; when it fails, nothing is added and its
			// subnodes are not visited.
			if (Check(context, signature, signParent, null))
			{
				IVariable[] variables = signature.All;

				if (variables != null)
				{
					foreach (IVariable variable in variables)
					{
						// Any exception from one variable skips only that variable; the rest of
						// the signature is still listed.
						try
						{
							if (Check(context, signature, signParent, variable))
							{
								String stVarQualifier = stQualifier;
								if (variable.GetFlag(VarFlag.Alias))
								{
									// If it is a reference, the original name will be used, so that all global
									// variables can be reached and set via the namespace path.
									stVarQualifier = signature.OrgName;
								}

								// With an empty qualifier the bare name is used, so no leading dot
								// appears; qualifier "GVL" and variable "x" give "GVL.x".
								String stResultOrgName = stVarQualifier.Length > 0
									? stVarQualifier + "." + variable.OrgName
									: variable.OrgName;
								VariableInputAssistantItem iaItemVariable = new VariableInputAssistantItem (
									new IAPreCompileContext(context, context.Namespace, false, ""),
									variable, stResultOrgName, stResultOrgName, true, signParent, Selector, false);

								AddResult(iaItemVariable);
							}
						}
						catch
						{
							// see Mantis 0001858
						}
					}
				}

				// Returned even when the signature has no variables, so its subnodes are still
				// processed.
				return true;
			}

			return false;
		}
	}
}
