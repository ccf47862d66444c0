/*
 * Builds tooltip text for the ladder editor. Symbol tooltips climb from the editor object to its
 * application object to get a precompile context, resolve the trimmed text to a variable and its
 * signature, and suppress the tooltip for expression kinds outside a fixed allowed set. Parameter
 * tooltips find the pin at a path and its owning block, then match the pin by name against the
 * variables of the block's signature. Call blocks append the instance's initial value. Without a
 * matching variable, the text falls back to the pin label, with type and hint text for SEL, MUX
 * and LIMIT pins.
 */
using System;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using PELTELOR.ELREVIA.LadderObjectAP.Properties;
using _3S.ELREVIA.LadderObjectAP.Util;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ELREVIA.LadderObjectAP.LanguageModel
{
	public static class ToolTipBuilder
	{
		/// <summary>
		/// Returns empty for a null or empty symbol or a disallowed expression. Without a
		/// precompile context, variable and signature stay null but the tooltip service is still
		/// asked, as it is when the text does not parse.
		/// </summary>
		internal static string BuildSymbolInfoTooltip(string stSymbol, int projectHandle, Guid editorGuid)
		{
			string text = string.Empty;
			if (string.IsNullOrEmpty(stSymbol))
			{
				return text;
			}
			IPreCompileContext preCompileContext = GetPrecompileContext(editorGuid, projectHandle);
			IVariable variable = null;
			ISignature signature = null;
			if (preCompileContext != null)
			{
				variable = FindVariableByExpressionText(editorGuid, preCompileContext, stSymbol.Trim(), out signature);
			}
			// The same trimmed text is parsed only to check its expression kind.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stSymbol.Trim(), false, false, false, false);
			IExpression expression = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2).ParseExpression();
			if (expression != null && !IsAllowedExpression(expression))
			{
				text = string.Empty;
			}
			else
			{
				text = APEnvironment.CreateToolTipService().CreateSymbolInfoToolTip(preCompileContext, signature, variable);
			}
			return text;
		}

		/// <summary>
		/// An index access is allowed only when every index expression is allowed, so a[i] passes
		/// while an index of any other expression kind rejects the whole access; only the Accesses
		/// entries are checked here.
		/// </summary>
		internal static bool IsAllowedExpression(IExpression expr)
		{
			bool result;
			if (expr is ILiteralExpression || expr is IAddressExpression || expr is IVariableExpression || expr is ICompoAccessExpression || expr is IDeRefAccessExpression || expr is IGlobalScopeExpression)
			{
				result = true;
			}
			else if (expr is IIndexAccessExpression)
			{
				IExpression[] accesses = ((IIndexAccessExpression)expr).Accesses;
				int i = 0;
				while (i < accesses.Length)
				{
					IExpression access = accesses[i];
					if (!IsAllowedExpression(access))
					{
						return false;
					}
					i++;
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Follows parent object guids from the editor object until one whose type is an
		/// IApplicationObject; if the chain reaches Guid.Empty first, Guid.Empty is passed to the
		/// context lookup.
		/// </summary>
		private static IPreCompileContext GetPrecompileContext(Guid editorGuid, int projectHandle)
		{
			Guid objectGuid = Guid.Empty;
			Guid guid = editorGuid;
			while (guid != Guid.Empty)
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
				if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					objectGuid = guid;
					break;
				}
				guid = metaObjectStub.ParentObjectGuid;
			}
			return APEnvironment.LanguageModelMgr.GetPrecompileContext(objectGuid);
		}

		/// <summary>
		/// Returns empty when the path holds no pin.
		/// </summary>
		internal static string BuildToolTipForParameter(ILadderPath path, IIdentificationModel identModel, ILocus locus)
		{
			Pin pinForObject = GetPinForObject(path, identModel);
			if (pinForObject == null)
			{
				return string.Empty;
			}
			string text = string.Empty;
			Block blockAtPath = GetBlockAtPath(path, identModel);
			IBlockSymbolInformation blockSymbolInformation = LadderServicesAP.SymbolInformation.GetBlockSymbolInformation(blockAtPath.BlockType, locus);
			ISignature2 blockSignature = SymbolInformationService.GetBlockSignature(blockAtPath.BlockType, locus);
			if (blockSignature != null)
			{
				IVariable variable = null;
				foreach (IVariable2 candidate in APEnvironment.LanguageModelMgr.GetAllVariables(blockSignature))
				{
					// Pin and variable names match case-insensitively, and the first match wins.
					if (string.Equals(pinForObject.Name, candidate.OrgName, StringComparison.OrdinalIgnoreCase))
					{
						variable = candidate;
						break;
					}
				}
				if (variable != null)
				{
					IPreCompileContext precompileContext = GetPrecompileContext(locus.ObjectGuid(), locus.ProjectHandle());
					text += APEnvironment.CreateToolTipService().CreateSymbolInfoToolTip(precompileContext, blockSignature, variable);
				}
				// Only Operator.Call blocks look up an instance initialization, which is added on
				// a new line after the resource label.
				if (blockSymbolInformation.CallType == Operator.Call)
				{
					string instanceInitialization = GetInstanceInitialization(locus.ObjectGuid(), blockAtPath.Instance.Expression, pinForObject.Name);
					if (!string.IsNullOrEmpty(instanceInitialization))
					{
						text = text + "\r\n" + Resources.InitialValueInstance + " : " + instanceInitialization;
					}
				}
			}
			// Reached when the block has no signature, no variable matched, or the tooltip service
			// and initialization gave nothing.
			if (string.IsNullOrEmpty(text))
			{
				text = MaybeApplySpecialHint(pinForObject, blockSymbolInformation);
			}
			return text;
		}

		/// <summary>
		/// Only Input and Output elements carry a pin; any other object gives null.
		/// </summary>
		private static Pin GetPinForObject(ILadderPath path, IIdentificationModel identModel)
		{
			if (path == null || identModel == null)
			{
				return null;
			}
			object ladderObject = identModel.GetObject(path);
			Output output = ladderObject as Output;
			Input input = ladderObject as Input;
			if (output != null)
			{
				return output.Pin;
			}
			if (input != null)
			{
				return input.Pin;
			}
			return null;
		}

		/// <summary>
		/// For SEL G the result is "G : " plus Inputs[0].Type, a line break and the hint. Operators
		/// other than SEL, MUX and LIMIT give "name : " with an empty type, and unlisted pins of
		/// these operators give the same.
		/// </summary>
		private static string MaybeApplySpecialHint(Pin pin, IBlockSymbolInformation blockInfo)
		{
			string pinLabel = pin.Name;
			string pinType = string.Empty;
			string hint = string.Empty;
			if (blockInfo.CallType == Operator.Sel)
			{
				switch (pin.Name)
				{
					case "G":
						hint = Resources.HintOperatorSelG;
						pinType = blockInfo.Inputs[0].Type;
						break;
					case "IN0":
						hint = Resources.HintOperatorSelIn0;
						pinType = blockInfo.Inputs[1].Type;
						break;
					case "IN1":
						hint = Resources.HintOperatorSelIn1;
						pinType = blockInfo.Inputs[2].Type;
						break;
				}
			}
			else if (blockInfo.CallType == Operator.Mux)
			{
				if (pin.Name == "K")
				{
					hint = Resources.HintOperatorMuxK;
					pinType = blockInfo.Inputs[0].Type;
				}
			}
			else if (blockInfo.CallType == Operator.Limit)
			{
				switch (pin.Name)
				{
					case "MN":
						hint = Resources.HintOperatorLimitMn;
						pinType = blockInfo.Inputs[0].Type;
						break;
					case "IN":
						hint = Resources.HintOperatorLimitIn;
						pinType = blockInfo.Inputs[1].Type;
						break;
					case "MX":
						hint = Resources.HintOperatorLimitMx;
						pinType = blockInfo.Inputs[2].Type;
						break;
				}
			}
			else
			{
				return FormatedResultString(pinLabel, pinType);
			}
			if (!string.IsNullOrEmpty(hint))
			{
				hint = pinType + "\r\n" + hint;
			}
			return FormatedResultString(pinLabel, hint);
		}

		private static string FormatedResultString(string pinLabel, string additionalInfo)
		{
			// Empty only when both label and extra text are empty; otherwise the separator is
			// always present.
			if (string.IsNullOrEmpty(pinLabel) && string.IsNullOrEmpty(additionalInfo))
			{
				return string.Empty;
			}
			return pinLabel + " : " + additionalInfo;
		}

		/// <summary>
		/// Only the first identifier match is used; signature stays null when nothing matches.
		/// </summary>
		public static IVariable FindVariableByExpressionText(Guid objectGuid, IPreCompileContext pcc, string stExpressionText, out ISignature signature)
		{
			signature = null;
			IIdentifierInfo[] identifierInfo = pcc.GetIdentifierInfo(objectGuid, stExpressionText);
			if (identifierInfo == null || identifierInfo.Length == 0)
			{
				return null;
			}
			signature = identifierInfo[0].Signature;
			return identifierInfo[0].Variable;
		}

		/// <summary>
		/// Looks up the instance name when given, else the component name itself; FindSignature
		/// serves only to obtain the precompile context.
		/// </summary>
		public static string GetInstanceInitialization(Guid objGuid, string stInstanceName, string stComponent)
		{
			string text = string.Empty;
			if (stComponent != null)
			{
				IPreCompileContext preCompileContext;
				APEnvironment.LanguageModelMgr.FindSignature(objGuid, out preCompileContext);
				if (preCompileContext != null)
				{
					string stExpressionText = null;
					stExpressionText = (string.IsNullOrEmpty(stInstanceName) ? stComponent : stInstanceName);
					ISignature signature;
					IVariable variable = FindVariableByExpressionText(objGuid, preCompileContext, stExpressionText, out signature);
					if (variable != null)
					{
						text = GetInitialization(variable.Initial, stInstanceName, stComponent);
					}
				}
			}
			return text;
		}

		/// <summary>
		/// For a structure initialization, returns the right-hand side whose left-hand text equals
		/// stComponent, and only when an instance name is given. A literal returns its own text,
		/// and anything else gives empty.
		/// </summary>
		public static string GetInitialization(IExpression expression, string stInstanceName, string stComponent)
		{
			string text = string.Empty;
			if (expression != null)
			{
				if (expression is IStructureInitialization)
				{
					IStructureInitialization structureInitialization = expression as IStructureInitialization;
					IAssignmentExpression[] compoInits = structureInitialization.CompoInits;
					int i = 0;
					while (i < compoInits.Length)
					{
						IAssignmentExpression assignmentExpression = compoInits[i];
						if (((IExprement)assignmentExpression.LValue).ToString() == stComponent && !string.IsNullOrEmpty(stInstanceName))
						{
							text = ((IExprement)assignmentExpression.RValue).ToString();
							break;
						}
						i++;
					}
				}
				else if (expression is ILiteralExpression)
				{
					text = ((IExprement)(expression as ILiteralExpression)).ToString();
				}
			}
			return text;
		}

		/// <summary>
		/// Accepts a path to the block itself, or to an operand or pin of it; for the latter the
		/// block is the parent element.
		/// </summary>
		public static Block GetBlockAtPath(ILadderPath path, IIdentificationModel identificationModel)
		{
			object ladderObject = identificationModel.GetObject(path.WithoutPart());
			Block block = ladderObject as Block;
			if (block != null)
			{
				return block;
			}
			if (ladderObject is Operand)
			{
				ILadderPath operandParentPath = path.WithoutPart().GetParent();
				return identificationModel.GetObject(operandParentPath) as Block;
			}
			if (ladderObject is Input || ladderObject is Output)
			{
				ILadderPath pinParentPath = path.WithoutPart().GetParent();
				return identificationModel.GetObject(pinParentPath) as Block;
			}
			return null;
		}
	}
}
