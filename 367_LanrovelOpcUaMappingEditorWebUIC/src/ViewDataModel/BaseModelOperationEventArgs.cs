/*
 * Describes an operation on one base model by id and type, together with the names of dependent
 * models found missing.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class BaseModelOperationEventArgs
    {
        public string Id { get; set; }
        public BaseModelOperationTypeEnum OperationType { get; set; }
        public string[] MissingDependentModelNameArray { get; set; }
    }
}
