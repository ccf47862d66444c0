using System;
using System.Collections.Generic;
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
	/// Formats the argument part of a function block or program invocation string.
	/// </summary> 
	public class STPrgFBArgumentsFormatter : IInputAssistantArgumentsFormatter3
	{
        /// <summary>
        /// Creates a string representing the arguments for the given signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        ///  <returns>The arguments of the call of that signature.</returns>
        public string FormatString(ISignature signature)
        {
            // With no primary project or no active application, the empty Guid is passed on, so
            // base signature lookup runs against that value.
            return FormatString(signature, APEnvironment.Engine.Projects.PrimaryProject?.ActiveApplication ?? new Guid());
        }

        /// <summary>
        /// Creates a string representing the arguments in the LL variable list.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="appGuid">The application Guid to use for variable retrieval</param>
        ///  <returns>The arguments of the call of that signature.</returns>
        public string FormatString(ISignature signature, Guid appGuid)
		{
			// Null is rejected before any output is built, so callers never get a partial argument
			// list.
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}

			LStringBuilder retVal = new LStringBuilder();

		    var vars = new System.Collections.Generic.List<IVariable>();

		    HashSet<ISignature> recursionCheck = new HashSet<ISignature>();

			GetAllVariables(signature, appGuid, vars, recursionCheck);

			// More than four collected parameters puts each one on its own tab-indented line; the
			// count includes inherited base variables, so an FB with three own and two base inputs
			// goes multi-line.
			bool bMultiLine = vars.Count > 4;

			bool bFirst = true;

			// With NoSlash the text starts with " := (" so it can follow an instance name as an
			// assignment; otherwise it starts a plain call.
			if (GetFlag(FormatterFlags.NoSlash))
			{
				retVal.Append(" := (");
			}
			else
			{
				retVal.Append("(");
			}

			foreach (IVariable variable in vars)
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

				// Outputs get "=> " and everything else ":= ", leaving the cursor where the user
				// types the actual value; with no parameters the result is just "();".
				retVal.Append(variable.OrgName);

				if (variable.GetFlag(VarFlag.OUTPUT_VAR))
				{
					retVal.Append("=> ");
				}
				else
				{
					retVal.Append(":= ");
				}
			}

			retVal.Append(");");

			return retVal.ToString();
		}
        /// <summary>
        /// Collects parameters depth-first, base signature first, so inherited parameters come
        /// before the signature's own in the output.
        /// </summary>
        private void GetAllVariables(ISignature signature, Guid appGuid, System.Collections.Generic.List<IVariable> alVars, HashSet<ISignature> hsRecursionCheck)
		{
			// The visited set stops endless recursion when base signatures form a cycle, and also
			// skips a signature reached twice.
			if (hsRecursionCheck.Contains(signature))
				return;

			hsRecursionCheck.Add(signature);

			if (signature is ISignature2 s2)
			{
				var s = APEnvironment.LanguageModelMgr.GetBaseSignature(s2, appGuid);
				if (s != null)
				{
					GetAllVariables(s, appGuid, alVars, hsRecursionCheck);
				}
			}

			bool bNoSlash = GetFlag(FormatterFlags.NoSlash);

			// Inputs are always kept; in-outs and outputs only without NoSlash; with NoSlash only
			// attribute variables of a function that are not properties are added besides inputs.
			foreach (IVariable variable in signature.All)
			{
				if (VisibilityUtil.IsHiddenVariable(signature, variable, GUIHidingFlags.Argument))
					continue;
				if (!variable.GetFlag(VarFlag.INPUT_VAR))
				{
					if (!variable.GetFlag(VarFlag.IN_OUT_VAR) || bNoSlash)
					{
						if (!variable.GetFlag(VarFlag.OUTPUT_VAR) || bNoSlash)
						{
							if (!(variable.GetFlag(VarFlag.ATTRIBUTE) && signature.POUType == Operator.Function && !variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)) || !bNoSlash)
								continue;
						}
					}
				}

				alVars.Add(variable);
			}
		}

		/// <summary>
		/// Sets the designated flag for the formatter to the given value.
		/// </summary>
		/// <param name="flag">The flags which value shall be set.</param>
		/// <param name="bSetTrue">If true, the flag shall be set. False to reset this flag.</param>
		public void SetFlag(FormatterFlags flag, bool bSetTrue)
		{
			// Flags combine bitwise, so several can be set at once and clearing one leaves the
			// others.
			if (bSetTrue)
			{
				m_flags |= flag;
			}
			else
			{
				m_flags &= ~flag;
			}
		}


		/// <summary>
		/// Query a flag of the arguments formatter.
		/// </summary>
		/// <param name="flag">The flags to get.</param>
		/// <returns>true, if the this flag is set, false else (and also when there is no View 
		/// which uses a Formatter)</returns>
		public bool GetFlag(FormatterFlags flag)
		{
			// True only when every bit of the given value is set, so a combined value asks for all
			// of them.
			return ((m_flags & flag) == flag);
		}

		private FormatterFlags m_flags;
	}
}
