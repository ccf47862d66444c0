/*
 * Builds the data for an editor quick tip about a POU signature: header lines followed by
 * four-cell parameter rows. GetQuickTipDataFBInit resolves an FB_init signature through the base
 * class, while GetQuickTipData resolves a signature together with the identifiers to list. Both
 * paths add a header line containing the kind keyword, the parent and the name, then a cleaned
 * comment line, and then one row for each input, output or in-out variable. GetQuickTipData also
 * adds the library path and a "[return]" row. The class declares no fields, so the single Instance
 * can serve every call.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
	using System;
	using System.Drawing;
	using System.Linq;

	using ELREVIA.WhiteParseTrees;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;


	internal sealed class QuickTipBuilder : AbstractFB_InitSupportingBuilder
	{
		internal static QuickTipBuilder Instance { get; } = new QuickTipBuilder();

		private QuickTipBuilder() {}


		/// <summary>
		/// Returns null when no FB_init signature is found. Variables are listed in the signature's
		/// own order, minus the default FB_init parameters, the default output and implicit inputs.
		/// </summary>
		internal QuickTipData GetQuickTipDataFBInit(Guid gdObject, string stAccessPath)
		{
			IPreCompileContext pcc;
			ISignature sign = DetermineFBInitSignature(gdObject, stAccessPath, out pcc);
			if (sign != null)
			{
				var quickTipData = new QuickTipData();
				AddSignature(sign, pcc, quickTipData);
				AddSignatureCommentIfExists(sign, quickTipData);
				foreach (IVariable var in sign.All)
				{
					if (IsDefaultFB_InitParameter(var))
						continue;
					if (IsDefaultVarOutput(var, sign))
						continue;
					if (var.HasAttribute(CompileAttributes.ATTRIBUTE_IMPLICIT_INPUT))
						continue;
					AddVariable(var, quickTipData);
				}
				return quickTipData;
			}
			return null;
		}

		/// <summary>
		/// Builds one header line from a keyword, the parent name, the name and the type. For
		/// example, a method M under FB_A whose same-named variable is INT gives "METHOD FB_A.M:
		/// INT". POU kinds not in the switch get no keyword, and the ": type" part appears only if
		/// a variable matches the signature name, compared case-insensitively.
		/// </summary>
		private void AddSignature(ISignature sign, IPreCompileContext pcc, QuickTipData quickTipData)
		{
			var headerLineText = new LStringBuilder();
			// POU Type
			switch (sign.POUType)
			{
				case Operator.TypeDefinition: headerLineText.Append("TYPE "); break;
				case Operator.FunctionBlock: headerLineText.Append("FUNCTION_BLOCK "); break;
				case Operator.Program: headerLineText.Append("PROGRAM "); break;
				case Operator.Function: headerLineText.Append("FUNCTION "); break;
				case Operator.GlobalVariabels: headerLineText.Append("VAR_GLOBAL "); break;
				case Operator.GlobalVar_Access: headerLineText.Append("VAR_ACCESS "); break;
				case Operator.VariableConfiguration: headerLineText.Append("VAR_CONFIG "); break;
				case Operator.Method: headerLineText.Append("METHOD "); break;
				case Operator.Action: headerLineText.Append("ACTION "); break;
				case Operator.Property: headerLineText.Append("PROPERTY "); break;
			}

			// Parent Object
			if (sign.ParentObjectGuid != Guid.Empty)
			{
				// The parent prefix is left out when the parent signature cannot be resolved in
				// this context.
				ISignature parenSign = pcc.GetSignature(sign.ParentObjectGuid);
				if (parenSign != null)
				{
					headerLineText.Append(parenSign.OrgName + ".");
				}
			}

			// Signature Name
			headerLineText.Append(sign.OrgName);

			// Signature Type
			IType type = null;
			foreach (IVariable var in sign.All)
			{
				if (string.Equals(var.Name, sign.Name, StringComparison.OrdinalIgnoreCase))
				{
					type = var.Type;
					break;
				}
			}
			if (type != null)
			{
				headerLineText.Append(": ");
				headerLineText.Append(type.ToString());
			}
			var headerLineFooter = new QuickTipHeaderLine(headerLineText.ToString(), FontStyle.Regular);
			quickTipData.AddHeaderLine(headerLineFooter);
		}

		/// <summary>
		/// DOCU__COMMENT takes priority over NORMAL__COMMENT. If the chosen value is empty, the
		/// code falls back to ISignature3.Comment, but only when one of the attributes exists.
		/// Summary tags are stripped, and line breaks and tabs become single spaces.
		/// </summary>
		private void AddSignatureCommentIfExists(ISignature sign, QuickTipData quickTipData)
		{
			if (sign.HasAttribute("''DOCU__COMMENT")
				|| sign.HasAttribute("''NORMAL__COMMENT"))
			{
				string stSignComment;
				if (sign.HasAttribute("''DOCU__COMMENT"))
				{
					stSignComment = sign.GetAttributeValue("''DOCU__COMMENT");
				}
				else
				{
					stSignComment = sign.GetAttributeValue("''NORMAL__COMMENT");
				}
				if (string.IsNullOrEmpty(stSignComment))
				{
					stSignComment = (sign as ISignature3)?.Comment;
				}
				if (!string.IsNullOrEmpty(stSignComment))
				{
					stSignComment = stSignComment.Replace("<summary>", string.Empty)
													.Replace("</summary>", string.Empty)
													.Replace('\r', ' ')
													.Replace('\n', ' ')
													.Replace('\t', ' ');
					stSignComment = NormalizeAndTrimMultiWhiteSpaces(stSignComment);
					var headerLine = new QuickTipHeaderLine(stSignComment, FontStyle.Italic);
					quickTipData.AddHeaderLine(headerLine);
				}
			}
		}

		/// <summary>
		/// Returns null when the variable has none of the three scope flags; otherwise IN_OUT wins
		/// over INPUT, which wins over OUTPUT.
		/// </summary>
		private string GetVariableScope(IVariable var, out bool bIsInput)
		{
			bIsInput = var.GetFlag(VarFlag.VAR_INPUT); //2L
			bool bIsOutput = var.GetFlag(VarFlag.VAR_OUTPUT); //4L
			bool bIsInOut = var.GetFlag(VarFlag.VAR_IN_OUT); //8L
			string stResult = null;

			if (bIsInput || bIsOutput || bIsInOut)
			{
				if (bIsInput)
				{
					// A variable-length array flagged as input reports its recorded original
					// scope, so "Inout" yields VAR_IN_OUT. Any other value falls through to the
					// flag checks.
					if (var.HasAttribute(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY)
						&& var.HasAttribute("variable_length_array_original_scope"))
					{
						switch (var.GetAttributeValue("variable_length_array_original_scope"))
						{
							case "Inout":
								return "VAR_IN_OUT";
							case "Input":
								return "VAR_INPUT";
						}
					}
				}
				if (bIsInOut)
				{
					stResult = "VAR_IN_OUT";
				}
				else if (bIsInput)
				{
					stResult = "VAR_INPUT";
				}
				else
				{
					stResult = "VAR_OUTPUT";
				}
			}
			return stResult;
		}

		/// <summary>
		/// Variables without a scope produce no row. A row's cells are, in order: scope, bold name,
		/// type and italic comment.
		/// </summary>
		private void AddVariable(IVariable var, QuickTipData quickTipData)
		{
			var varKind = GetVariableScope(var, out bool bIsInput);
			if (string.IsNullOrEmpty(varKind))
			{
				return;
			}

			var paramLine = new QuickTipParameterLine();
			// The line is added before its cells are filled, so the cells appear on the line
			// already held by quickTipData.
			quickTipData.AddParameterLine(paramLine);

			string varComment = string.Empty;
			if (var.Comment != null)
			{
				varComment = var.Comment;
				varComment = varComment.Replace("<summary>", string.Empty)
										.Replace("</summary>", string.Empty)
										.Replace('\r', ' ')
										.Replace('\n', ' ')
										.Replace('\t', ' ');
				varComment = NormalizeAndTrimMultiWhiteSpaces(varComment);
			}

			paramLine.AddParameterCell(new QuickTipParameterCell(varKind, FontStyle.Regular));
			paramLine.AddParameterCell(new QuickTipParameterCell(var.OrgName, FontStyle.Bold));
			bool isLengthVarArray = var.HasAttribute(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY);
			string stType = (var.Type == null) ? string.Empty : var.Type.ToString();
			if (bIsInput && var.Initial != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0 /*CompilerVersion3516Sp0*/))
			{
				string stInit = var.Initial.ToString();
				stType += " := " + stInit + ";";
			}
			else if (isLengthVarArray)
			{
				string stArrayLengthExp = var.GetAttributeValue(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY);
				if (!string.IsNullOrEmpty(stArrayLengthExp))
				{
					stType = stArrayLengthExp;
				}
			}
			paramLine.AddParameterCell(new QuickTipParameterCell(stType, FontStyle.Regular));
			paramLine.AddParameterCell(new QuickTipParameterCell(varComment, FontStyle.Italic));
		}

		/// <summary>
		/// The out parameter sign is set even when the method returns null, so callers can tell
		/// which signature was found.
		/// </summary>
		internal QuickTipData GetQuickTipData(Guid gdObject, string accessPath, out ISignature sign)
		{
			sign = null;
			IPreCompileContext11 pcc;
			IIdentifierInfo[] variables;
			DetermineSignature(gdObject, accessPath, out sign, out pcc, out variables);

			if (sign == null)
			{
				return null;
			}
			var result = new QuickTipData();

			//Signature
			AddSignature(sign, pcc, result);

			// Library
			if (!string.IsNullOrEmpty(sign.LibraryPath))
			{
				var libraryLine = new QuickTipHeaderLine(sign.LibraryPath, FontStyle.Regular);
				result.AddHeaderLine(libraryLine);
			}

			// Signature Comment
			AddSignatureCommentIfExists(sign, result);

			// Variables
			var sigTemp = sign;  //only used for sorting lambda
			// Rows follow declaration order in sign.All. A variable that is missing from it gets
			// index -1 and sorts first, and ties keep their input order because OrderBy is stable.
			foreach (IVariable var in variables.Select(ii => ii.Variable).OrderBy(x => Array.IndexOf(sigTemp.All, x)))
			{
				if (var == null)
					continue;
				// The default output is skipped here and shown by AddReturnValue as a "[return]"
				// row at the end instead.
				if (IsDefaultVarOutput(var, sign))
					continue;

				AddVariable(var, result);
			}

			// Return value
			AddReturnValue(sign, result);

			return result;
		}

		/// <summary>
		/// Adds a "[return]" row for each default output whose cleaned comment is not blank. The
		/// empty bold cell keeps the four-column layout of the parameter rows.
		/// </summary>
		private void AddReturnValue(ISignature sign, QuickTipData result)
		{
			var allVariabels = sign.All;
			foreach (IVariable var in allVariabels)
			{
				if (var != null && IsDefaultVarOutput(var, sign))
				{
					string stComment = string.Empty;
					if (var.Comment != null)
					{
						stComment = var.Comment;
						stComment = stComment.Replace("<summary>", string.Empty).
													Replace("</summary>", string.Empty).
													Replace('\r', ' ').
													Replace('\n', ' ').
													Replace('\t', ' ');
						stComment = NormalizeAndTrimMultiWhiteSpaces(stComment);
					}

					if (!string.IsNullOrWhiteSpace(stComment))
					{
						QuickTipParameterLine returnLine = new QuickTipParameterLine();
						result.AddParameterLine(returnLine);
						returnLine.AddParameterCell(new QuickTipParameterCell("[return]", FontStyle.Regular));
						returnLine.AddParameterCell(new QuickTipParameterCell("", FontStyle.Bold));
						returnLine.AddParameterCell(new QuickTipParameterCell(var.Type != null ? var.Type.ToString() : string.Empty, FontStyle.Regular));
						returnLine.AddParameterCell(new QuickTipParameterCell(stComment, FontStyle.Italic));
					}
				}
			}
		}

		/// <summary>
		/// Splits on spaces only, since callers have already turned tabs and line breaks into
		/// spaces, and joins the words with single spaces. For example, "  a   b " becomes "a b",
		/// and input made only of spaces becomes "".
		/// </summary>
		private string NormalizeAndTrimMultiWhiteSpaces(string stInputComment)
		{
			char[] spliter = {' '};
			string[] commentlist = stInputComment.Split(spliter, StringSplitOptions.RemoveEmptyEntries);
			string stResultComment = "";
			foreach (string stWord in commentlist)
			{
				stResultComment += stWord + " ";
			}
			stResultComment = stResultComment.Trim();
			return stResultComment;
		}
	}
}
