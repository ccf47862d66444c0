/*
 * Maps a property name to a newly created property control, so each call returns a fresh instance.
 * Matching is an exact, case-sensitive comparison against fixed names, some German and some
 * English. Two names share one control type, and that control is given the name it was created
 * for.
 */
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// Defines the <see cref="PropertyControlFactory" />
    /// </summary>
    public class PropertyControlFactory : IPropertyControlFactory
    {
        /// <summary>
        /// The CreatePropertyControl
        /// </summary>
        /// <param name="propertyName">The name of the property<see cref="string"/></param>
        /// <returns>The <see cref="IPropertyControl"/></returns>
        public IPropertyControl CreatePropertyControl(string propertyName)
        {
            // Stays null unless one of the cases below matches.
            IPropertyControl result = null;

            switch (propertyName)
            {
                case "Kuppelkörper":
                    result = new Properties.TappetPropertyControl();
                    break;

                case "Flügelmaße":
                    result = new Properties.MarginPropertyControl();
                    break;

                case "Polynomkoeffizienten":
                    result = new Properties.CoeffPolynomialProperty();
                    break;

                case "Bahnen":
                    result = new Properties.TrackProperty();
                    break;

                // "Coordinates" falls through to "Line bottom", so both names build the same
                // control type.
                case "Coordinates":

                case "Line bottom":

                    // The requested name is stored on the control, since the type alone does not
                    // tell the two names apart.
                    result = new Properties.CoordinatesProperty() { PropertyControlName = propertyName };
                    break;

                case "Kennlinien":
                    result = new Properties.CharacteristicsProperty();
                    break;

                case "Lambda":
                    result = new Properties.LambdaControl();
                    break;

                case "Segment":
                    result = new Properties.SegmentProperty();
                    break;

                case "Punktetabelle":
                    result = new Properties.PointTableProperty();
                    break;

                case "VerticalScaling":
                    result = new Properties.VerticalScaling();
                    break;

                case "Parameter":
                    result = new Properties.ParametersProperty();
                    break;
            }

            // Null for an unknown name or a null argument, because a null string matches no case,
            // so callers must check the result.
            return result;
        }
    }
}
