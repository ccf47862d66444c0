/*
 * Holds the condition attached to a menu: a variable id, an optional subindex and a parameter
 * value. All three are set only by the constructor.
 */
namespace Engineering.Model.IoLink.Menu
{
    public class MenuCondition
    {
        public MenuCondition(string variableId, byte? subIndex, IoLinkParameterValue conditionParameterValue)
        {
            VariableId = variableId;
            SubIndex = subIndex;
            Value = conditionParameterValue;
        }


        public string VariableId { get; private set; }


        public byte? SubIndex { get; private set; }


        public IoLinkParameterValue Value { get; private set; }
    }
}
