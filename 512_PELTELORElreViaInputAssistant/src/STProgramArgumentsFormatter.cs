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
	/// Formats the argument part of a program invocation string.
	/// </summary>
	[TypeGuid("{4FA824C2-D566-44d1-B911-3AC22AC17A97}")]
	public class STProgramArgumentsFormatter : STPrgFBArgumentsFormatter
	{
	}
}
