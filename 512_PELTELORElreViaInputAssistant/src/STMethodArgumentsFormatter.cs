using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Formats the argument part of a method invocation string.
	/// </summary>
	[TypeGuid("{EBB83E2A-74FB-4a62-96C3-977304005A34}")]
	public class STMethodArgumentsFormatter : STFunMethodArgumentsFormatter
	{
	}
}
