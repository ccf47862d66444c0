/*
 * Simple type whose size and layout values are kept as strings.
 */
namespace Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel
{
    public class ScSimpleTypeModel : ScTypeModel
    {
        /// <summary>
        /// These five values are copied as Type child attributes onto the nodes that resolve to
        /// this type.
        /// </summary>
        public string Size { get; set; }

        public string SwapSize { get; set; }

        public string TypeClass { get; set; }

        public string IecName { get; set; }

        public string BitOffset { get; set; }

        public override string ToString()
        {
            return (string.IsNullOrEmpty(Name) ? "???" : Name) + " [Simple Type]";
        }
    }
}
