namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    /// <summary>
    /// Tells BaseModelOperationEventArgs listeners which base model change took place.
    /// </summary>
    public enum BaseModelOperationTypeEnum
    {
        AddedBaseModel,
        DeletedBaseModel,
        UpdatedBaseModelVersion,
        // The names the mapping editor back end (550) reports.
        ModelAdded = AddedBaseModel,
        ModelRemoved = DeletedBaseModel,
        Unknown
    }
}
