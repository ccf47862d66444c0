/*
 * Callable type that carries only a name, which ToString labels as callable.
 */
namespace Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel
{
    public class ScCallableTypeModel : ScTypeModel
    {
        public override string ToString()
        {
            return (string.IsNullOrEmpty(Name) ? "???" : Name) + " [Callable Type]";
        }
    }
}
