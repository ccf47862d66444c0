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
    }
}
