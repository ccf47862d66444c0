using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.IdentifierList;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Formats the argument part of a function block invocation string.
	/// </summary>
	[TypeGuid("{026107CA-1E83-452b-988A-A66F14620C84}")]
	public class STFunctionBlockArgumentsFormatter : STPrgFBArgumentsFormatter
	{
	}
}
