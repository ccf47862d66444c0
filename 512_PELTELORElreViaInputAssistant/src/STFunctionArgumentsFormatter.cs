using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Formats the argument part of a function invocation string.
	/// </summary>
	[TypeGuid("{B0025267-9BFB-4f4c-AD4B-2098381983EE}")]
	public class STFunctionArgumentsFormatter : STFunMethodArgumentsFormatter
	{
	}
}
