/*
 * Bundles an error provider with an icon alignment and a padding value, set once by the internal
 * constructor because every property has a private setter.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public class ErrorProviderPositionConfiguration
    {
        /// <summary>
        /// Stores the arguments as given, without checking for a null provider or a negative
        /// padding.
        /// </summary>
        internal ErrorProviderPositionConfiguration(ErrorProvider errorProvider, ErrorIconAlignment errorIconAlignment, int padding)
        {
            ErrorProviderInstance = errorProvider;
            IconAlignment = errorIconAlignment;
            IconPadding = padding;
        }

        internal ErrorProvider ErrorProviderInstance { get; private set; }

        internal ErrorIconAlignment IconAlignment { get; private set; }

        internal int IconPadding { get; private set; }
    }
}
