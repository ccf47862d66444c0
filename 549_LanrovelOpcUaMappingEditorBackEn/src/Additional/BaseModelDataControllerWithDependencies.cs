/*
 * Extends a dependency-carrying base model record with its full file name.
 */
namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.Additional
{
    public class BaseModelDataControllerWithDependencies : BaseModelDataWithDependencies
    {
        public string FullFileName { get; set; }
    }
}
