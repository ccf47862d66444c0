using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Creator interface for elements of type <see cref="PELTELOR.ElreVia.VisualElem.VisualElemEnum.LegendDisplayer"/>.
    /// </summary>
    [ReleasedInterface]
    public interface ILegendDisplayerCreator : IVisualElemCreator
                                             , ISimpleRectangularElementCreator
    {
        /// <summary>
        /// Gets or sets the maximum number of rows. 
        /// </summary>
        /// <value>The maximum number of rows.</value>
        ushort MaxNumberOfRows
        {
            // A ushort, so the limit runs from 0 to 65535.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum number of columns..
        /// </summary>
        /// <value>The maximum number of columns.</value>
        ushort MaxNumberOfColumns
        {
            // Set separately from MaxNumberOfRows, so the legend is limited both by rows and by
            // columns.
            get;
            set;
        }

    }   
}
