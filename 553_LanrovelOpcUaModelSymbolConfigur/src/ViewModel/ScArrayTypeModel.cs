/*
 * Array type that keeps the name of its base type; ToString shows "???" when the name is missing.
 */
namespace Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel
{
    public class ScArrayTypeModel : ScTypeModel
    {
        public string BaseType { get; set; }

        public override string ToString()
        {
            return (string.IsNullOrEmpty(Name) ? "???" : Name) + " [Array Type]";
        }
    }
}
