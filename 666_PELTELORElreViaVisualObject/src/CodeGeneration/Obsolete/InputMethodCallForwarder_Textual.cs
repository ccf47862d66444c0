using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// The textual generator's forwarding of an event method of the input function block to the method a complex
	/// input implements for that event (in no part: written from its caller, STInputsGenerator, after the language
	/// model generator's InputMethodCallForwarder in CodeGenerationInputs): the call is written as ST text.
	/// </summary>
	internal class InputMethodCallForwarder_Textual
	{
		private readonly ComplexInputFbWrapper _wrapper;

		public InputMethodCallForwarder_Textual(ComplexInputFbWrapper wrapper)
		{
			if (wrapper == null)
				throw new ArgumentNullException("wrapper");
			_wrapper = wrapper;
		}

		/// <summary>
		/// The call of the input's method for the event method <paramref name="stMethodCaller"/> on the instance
		/// <paramref name="stInstance"/>: each input of the called method gets the caller's parameter of the same
		/// name (the owning element parameter also goes to an input marked OwningElement); an input without one gets
		/// no argument.
		/// </summary>
		public string ForwardCall(string stInstance, string stMethodCaller)
		{
			IVisualElementInputMethod method = _wrapper.GetMethodInfoToCallInEventMethod(stMethodCaller);
			List<string> callArguments = new List<string>();

			foreach (IVisualElementInputVariable itfInVarCalle in method.Variables)
			{
				if (itfInVarCalle.VariableType != Operator.VarInput && itfInVarCalle.VariableType != Operator.VarInOut)
					continue;

				foreach (VarInfo itfInVarCaller in FunctionBlockTemplates.InputHandlingTemplate.GetMethod(stMethodCaller).Variables)
				{
					if (itfInVarCalle.Name.Equals(itfInVarCaller.name, StringComparison.OrdinalIgnoreCase) ||
						(itfInVarCaller.name.Equals(FunctionBlockTemplates.InputHandlingTemplate.OwningElemVar, StringComparison.OrdinalIgnoreCase) &&
							itfInVarCalle.HasAttribute("OwningElement")))
					{
						callArguments.Add(itfInVarCaller.name);
						break;
					}
				}
			}

			return string.Format("{0}.{1}({2});", stInstance, method.MethodName, string.Join(", ", callArguments));
		}
	}
}
