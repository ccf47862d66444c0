/*
 * Builds the parenthesised named-argument list for a function or method call, and the function and
 * method formatters inherit it unchanged. It walks signature.All once and skips hidden variables
 * and the return value. Each remaining input, in-out or output name is written with its assignment
 * operator.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.IdentifierList;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.TargetSettings.IEC61131;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Formats the argument part of a function or method invocation string.
	/// </summary>
	public class STFunMethodArgumentsFormatter : IInputAssistantArgumentsFormatter
	{
		/// <summary>
		/// Creates a string representing the arguments for the given signature.
		/// </summary>
		/// <param name="signature">The signature.</param>
		///  <returns>The arguments of the call of that signature.</returns>
		public string FormatString(ISignature signature)
		{
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}

			LStringBuilder retVal = new LStringBuilder();

			// The threshold is lower than the FB_Init formatter's, so 3 inputs and 2 in-outs (5 >
			// 4) already give one argument per line.
			bool bMultiLine = ((signature.Inputs.Length + signature.InOuts.Length) > 4);

			bool bFirst = true;

			retVal.Append("(");

			foreach (IVariable variable in signature.All)
			{
			    // VisibilityUtil decides which arguments are hidden, per signature, instead of a
			    // fixed name list.
			    if (VisibilityUtil.IsHiddenVariable(signature, variable, GUIHidingFlags.Argument))
			        continue;
                if (variable.GetFlag(VarFlag.OUTPUT_VAR) && variable.Name == signature.Name)
					continue;
				if (variable.GetFlag(VarFlag.INPUT_VAR) || variable.GetFlag(VarFlag.IN_OUT_VAR) || variable.GetFlag(VarFlag.OUTPUT_VAR))
				{
					if (bFirst == true)
					{
						bFirst = false;
					}
					else
					{
						retVal.Append(", ");
					}

					if (bMultiLine)
					{
						retVal.Append("\r\n\t");
					}

					retVal.Append(variable.OrgName);

					// For example, input X and output Y give "(X:= , Y=> )".
					if (variable.GetFlag(VarFlag.OUTPUT_VAR))
					{
						retVal.Append("=> ");
					}
					else
					{
						retVal.Append(":= ");
					}
				}
			}

			retVal.Append(")");

			return retVal.ToString();
		}
	}
}
