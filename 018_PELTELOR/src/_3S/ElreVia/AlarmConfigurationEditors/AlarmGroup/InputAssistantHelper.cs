/*
 * Builds arrays of input assistant categories for several kinds of expression and type input, each
 * paired with a static filter callback that decides which variables or signatures appear. The
 * InputAssistant properties return a single category. The IntelliSense properties for expressions
 * and latch variables return four categories (variables, POUs, ST keywords, conversion operators),
 * and only the variables entry is filtered. Every property builds new category objects on each
 * read, so callers never share an instance. Variable callbacks first defer to
 * Utils.InputAssistantCallbackCheckShowVariable and then apply a type rule or a LATCH-flag rule.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
	internal static class InputAssistantHelper
	{
		/// <summary>
		/// Restricts the variables list to Bool and Bit variables through
		/// OnDeactivationVariableInputAssistantCallback.
		/// </summary>
		internal static IInputAssistantCategory[] DeactivationExpressionInputAssistant
		{
			get
			{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[1];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnDeactivationVariableInputAssistantCallback);
				retVal[0] = variables;
				return retVal;
			}
		}

		/// <summary>
		/// The index order is fixed: 0 is the variables category, which hides LATCH-flagged
		/// variables but sets no type limit, followed by POUs, ST implementation keywords and
		/// conversion operators, which get no callback here.
		/// </summary>
		internal static IInputAssistantCategory[] DeactivationExpressionIntelliSense
		{
			get
			{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[4];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnDeactivationVariableInputAssistantIntellisenseCallback);
				retVal[0] = variables;

				retVal[1] = APEnvironment.CreatePOUsInputAssistantCategory();
				retVal[2] = APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory();
				retVal[3] = APEnvironment.CreateConversionOperatorsInputAssistantCategory();
				return retVal;
			}
		}

		/// <summary>
		/// Same shape as the deactivation assistant, but its callback also admits Enum variables.
		/// </summary>
		internal static IInputAssistantCategory[] DigitalObservationExpressionInputAssistant
		{
			get
			{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[1];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnDigitalVariableInputAssistantCallback);
				retVal[0] = variables;
				return retVal;
			}
		}

		/// <summary>
		/// Returns the deactivation IntelliSense set, so digital observation and deactivation
		/// completion offer the same categories under the same LATCH rule.
		/// </summary>
		internal static IInputAssistantCategory[] DigitalObservationExpressionIntelliSense
		{
			get	{
				return DeactivationExpressionIntelliSense;
			}
		}

		/// <summary>
		/// Numeric limits get no type filter: the callback delegates to the latch rule, so any
		/// variable that passes the common check and lacks the LATCH flag is offered.
		/// </summary>
		internal static IInputAssistantCategory[] NumericLimitExpressionInputAssistant
		{
			get
			{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[1];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnNumericVariableInputAssistantCallback);
				retVal[0] = variables;
				return retVal;
			}
		}

		/// <summary>
		/// Shares the deactivation IntelliSense categories.
		/// </summary>
		internal static IInputAssistantCategory[] NumericLimitExpressionIntelliSense
		{
			get	{
				return DeactivationExpressionIntelliSense;
			}
		}

		/// <summary>
		/// Uses the same filter as the numeric limit assistant, through the latch rule.
		/// </summary>
		internal static IInputAssistantCategory[] AnyTypeExpressionInputAssistant
		{
			get
			{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[1];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnAnyTypeVariableInputAssistantCallback);
				retVal[0] = variables;
				return retVal;
			}
		}

		/// <summary>
		/// Builds the same four categories as the deactivation IntelliSense, and its variables
		/// callback delegates to the same LATCH-flag rule, so the result is equivalent but freshly
		/// constructed.
		/// </summary>
		internal static IInputAssistantCategory[] AnyTypeExpressionIntelliSense
		{
			get	{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[4];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnAnyTypeVariableInputAssistantIntellisenseCallback);
				retVal[0] = variables;

				retVal[1] = APEnvironment.CreatePOUsInputAssistantCategory();
				retVal[2] = APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory();
				retVal[3] = APEnvironment.CreateConversionOperatorsInputAssistantCategory();
				return retVal;
			}
		}

		/// <summary>
		/// Lists only signatures of function blocks and user-defined data types, and
		/// UserdefTypeInputAssistantCallback narrows them further.
		/// </summary>
		internal static IInputAssistantCategory[] UserDefTypeInputAssistant
		{
			get
			{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[1];

				// add struct. types input assistent
				IStructuredTypesInputAssistantCategory structsAndFbs = APEnvironment.CreateStructuredTypesInputAssistantCategory();

				structsAndFbs.Name = "FunctionBlock and Structur";
				structsAndFbs.POUTypes = new Operator[2] {Operator.FunctionBlock, Operator.UserDefinedDataType};
				structsAndFbs.CallbackSignature = new AcceptSignatureEventHandler(UserdefTypeInputAssistantCallback);

				retVal[0] = structsAndFbs;

				return retVal;
			}
		}

		/// <summary>
		/// Builds a category identical to UserDefTypeInputAssistant, with the same name, POU types
		/// and callback.
		/// </summary>
		internal static IInputAssistantCategory[] UserDefTypeIntelliSense
		{
			get
			{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[1];

				// add struct. types input assistent
				IStructuredTypesInputAssistantCategory structsAndFbs = APEnvironment.CreateStructuredTypesInputAssistantCategory();

				structsAndFbs.Name = "FunctionBlock and Structur";
				structsAndFbs.POUTypes = new Operator[2] {Operator.FunctionBlock, Operator.UserDefinedDataType};
				structsAndFbs.CallbackSignature = new AcceptSignatureEventHandler(UserdefTypeInputAssistantCallback);

				retVal[0] = structsAndFbs;

				return retVal;
			}
		}

		internal static IInputAssistantCategory[] LatchVariableInputAssistant
		{
			get
			{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[1];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnLatchVariableInputAssistantCallback);
				retVal[0] = variables;
				return retVal;
			}
		}

		/// <summary>
		/// Four categories as in the deactivation IntelliSense, with the variables entry filtered
		/// by the LATCH-flag rule through OnLatchVariableInputAssistantIntellisenseCallback.
		/// </summary>
		internal static IInputAssistantCategory[] LatchVariableIntelliSense
		{
			get	{
				IInputAssistantCategory[] retVal = new IInputAssistantCategory[4];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnLatchVariableInputAssistantIntellisenseCallback);
				retVal[0] = variables;

				retVal[1] = APEnvironment.CreatePOUsInputAssistantCategory();
				retVal[2] = APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory();
				retVal[3] = APEnvironment.CreateConversionOperatorsInputAssistantCategory();
				return retVal;
			}
		}

		
		private static bool OnDeactivationVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			// A false result from the shared check hides the variable before its type is examined;
			// every variable callback here starts with this same step.
			if (!AlarmConfigurationEditors.Common.Utils.InputAssistantCallbackCheckShowVariable(signature, variable))
				return false;

			// Example: a variable whose type class is Bool or Bit returns true, while an Enum
			// variable or any other class returns false.
			if (variable.Type.Class == TypeClass.Bool /*BOOL*/ || variable.Type.Class == TypeClass.Bit /*BIT*/) 
				return true;

			return false;
		}


		private static bool OnDigitalVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			if (!AlarmConfigurationEditors.Common.Utils.InputAssistantCallbackCheckShowVariable(signature, variable))
				return false;

			// Differs from the deactivation rule only by admitting Enum, so an enumeration
			// variable passes here but not there.
			if (variable.Type.Class == TypeClass.Bool || variable.Type.Class == TypeClass.Bit || variable.Type.Class == TypeClass.Enum) 
				return true;

			return false;
		}

		/// <summary>
		/// There is no type test: any variable that passes the common check is shown unless it
		/// carries the LATCH flag.
		/// </summary>
		private static bool OnLatchVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			if (!AlarmConfigurationEditors.Common.Utils.InputAssistantCallbackCheckShowVariable(signature, variable))
				return false;

			// wenn latch, dann wird anstelle des latch-parameters "..." geschrieben
			if (variable.GetFlag(VarFlag.LATCH) == true)
				return false;

			return true;
		}

		/// <summary>
		/// Same body as OnLatchVariableInputAssistantCallback; the latch and any-type IntelliSense
		/// callbacks and the numeric and any-type assistant callbacks all end in one of these two
		/// identical rules.
		/// </summary>
		private static bool OnDeactivationVariableInputAssistantIntellisenseCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			if (!AlarmConfigurationEditors.Common.Utils.InputAssistantCallbackCheckShowVariable(signature, variable))
				return false;

			// wenn latch, dann wird anstelle des latch-parameters "..." geschrieben
			if (variable.GetFlag(VarFlag.LATCH) == true)
				return false;

			return true;
		}

		private static bool OnLatchVariableInputAssistantIntellisenseCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			return OnDeactivationVariableInputAssistantIntellisenseCallback(pcc, signature, variable, signTopLevel, signCurrent);
		}

		private static bool OnAnyTypeVariableInputAssistantIntellisenseCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			return OnDeactivationVariableInputAssistantIntellisenseCallback(pcc, signature, variable, signTopLevel, signCurrent);
		}

		/// <summary>
		/// Because of this delegation, numeric and any-type filtering follow the latch rule, and
		/// changing OnLatchVariableInputAssistantCallback changes both.
		/// </summary>
		private static bool OnNumericVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			return OnLatchVariableInputAssistantCallback (pcc, signature, variable, signTopLevel, signCurrent);
		}

		private static bool OnAnyTypeVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			return OnLatchVariableInputAssistantCallback (pcc, signature, variable, signTopLevel, signCurrent);
		}

		/// <summary>
		/// Receives signatures rather than variables; only the signature argument is consulted, not
		/// the context or the parent and current signatures.
		/// </summary>
		private static bool UserdefTypeInputAssistantCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent) 
		{
			/* Filter operators so that no other functions appear inside the
			 * input category. Just show structs and functionblocks. Additionally 
			 * filter out some unnecessary sigs like "_INIT_ouu_" or "__SYSTEM"
			 * The VERSION of libraries appear for example as a structure with exactly
			 * one component; filter that out too. */
			if (signature.POUType != Operator.StructType &&
				signature.POUType != Operator.UserDefinedDataType &&
				signature.POUType != Operator.FunctionBlock)
				return false;

			// Contains is an ordinal, case-sensitive test for a double underscore anywhere in the
			// name, so "__SYSTEM" and "A__B" are rejected while "A_B" passes.
			if (signature.OrgName.Contains ("__"))
				return false;

			// Equals is exact and case-sensitive: only the name VERSION itself is dropped, while
			// "Version" or "VERSION2" still pass.
			if (signature.OrgName.Equals ("VERSION"))
				return false;

			// Signatures carrying the hide attribute are dropped even when their POU type and name
			// pass.
			if (signature.HasAttribute ("hide"))
				return false;

			return true;
		}
	}
}
