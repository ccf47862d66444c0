/*
 * Input-assistant argument formatter that returns an empty string for any signature; SINGLETON
 * provides one shared instance, since the class holds no state.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ELREVIA.LadderEditor {
	internal class EmptyInputAssistantArgumentsFormatter : IInputAssistantArgumentsFormatter {
		
		public string FormatString(ISignature signature) {
			return string.Empty;
		}
		
		internal static readonly IInputAssistantArgumentsFormatter SINGLETON = new EmptyInputAssistantArgumentsFormatter();
	}
}
