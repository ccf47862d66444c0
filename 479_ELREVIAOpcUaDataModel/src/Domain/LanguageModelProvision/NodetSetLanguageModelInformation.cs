/*
 * Holds the names of the generated GVL and of its node, reference and fragment description
 * variables; only this assembly can set them.
 */
namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
	public class NodetSetLanguageModelInformation : INodeSetLanguageModelInformation
	{
        public string GvlName { get; internal set; }
        public string ServerNodeDescriptionVarName { get; internal set; }
        public string ServerReferenceDescriptionVarName { get; internal set; }
        public string FragmentDescriptionVarName { get; internal set; }
	}
}
