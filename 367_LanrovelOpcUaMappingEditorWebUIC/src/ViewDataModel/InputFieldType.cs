namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    /// <summary>
    /// Widget the form renders for a value field.
    /// </summary>
    public enum InputFieldType
    {
        Input,
        Dropdown,
        NumberInput,
        // The names the mapping editor back end (550) gives its fields.
        Text = Input,
        TextField = Input,
        ComboBox = Dropdown,
        TextArea,
        CheckBox
    }
}
