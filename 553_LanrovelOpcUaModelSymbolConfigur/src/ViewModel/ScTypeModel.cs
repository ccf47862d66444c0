/*
 * Base for parsed types; nodes find their type by Name.
 */
namespace Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel
{
    public abstract class ScTypeModel : ScItemModel
    {
        public string Name { get; set; }
    }
}
