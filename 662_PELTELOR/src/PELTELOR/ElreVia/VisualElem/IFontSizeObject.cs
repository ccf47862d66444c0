using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Font size given by an expression and a unit.
    /// </summary>
    [ReleasedInterface]
    public interface IFontSizeObject
    {
        /// <summary>
        /// Gets or sets the expression of the font size.
        /// </summary>
        /// <value>The expression.</value>
        string Expression
        {
            // Kept as expression text, not a number, so the size may be resolved only when it is
            // evaluated.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the unit of the font size.
        /// </summary>
        /// <value>The unit.</value>
        string Unit
        {
            // Unit is stored apart from Expression; both must be read together to get the actual
            // size.
            get;
            set;
        }
    }
}
