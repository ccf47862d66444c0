// Written from its callers in this part: the motion GUI's names, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// The names of the property controls and of the property box's events; PropertyDictionary names the file that lists the controls of each mode.
    /// </summary>
    internal static class PropertyId
    {
        /// <summary>
        /// Same text as Strings.GroupName in the Utility namespace; the two are separate literals,
        /// so renaming one leaves the other unchanged.
        /// </summary>
        internal const string Characteristics = "Characteristics";

        /// <summary>
        /// Differs from CoeffPolynominal by one letter; the two are distinct strings, and a name
        /// spelled one way matches only its own constant.
        /// </summary>
        internal const string CoeffPolynomial = "CoeffPolynomial";

        internal const string CoeffPolynominal = "CoeffPolynominal";

        /// <summary>
        /// Same text as Strings.CommentPropName; CurveType below likewise equals
        /// Strings.CurveTypePropName.
        /// </summary>
        internal const string CommentCharecteristics = "CommentCharecteristics";

        internal const string CropProperty = "CropProperty";

        internal const string CurveType = "CurveType";

        internal const string ExportButton = "ExportButton";

        internal const string GroupPosition = "GroupPosition";

        internal const string GroupPositionDOF = "GroupPositionDOF";

        internal const string ImportButton = "ImportButton";

        internal const string ImportButtonStatus = "ImportButtonStatus";

        /// <summary>
        /// InterPolationPoint and InterPolationPoints are distinct values that differ only by the
        /// trailing s.
        /// </summary>
        internal const string InterPolationPoint = "InterPolationPoint";

        internal const string InterPolationPoints = "InterPolationPoints";

        internal const string Lambda = "Lambda";

        internal const string LambdaProperty = "LambdaProperty";

        internal const string LambdaSectionDOF = "LambdaSectionDOF";

        internal const string LambdaSectionData = "LambdaSectionData";

        /// <summary>
        /// Same text as Metadata.Texts.Margin; Position below likewise equals
        /// Metadata.Texts.Position.
        /// </summary>
        internal const string Margin = "Margin";

        internal const string OneToOneButton = "OneToOneButton";

        internal const string OneToOneStatus = "OneToOneStatus";

        /// <summary>
        /// Same text as ParametersPropertyStrings.PROPERTY_CONTROL_NAME.
        /// </summary>
        internal const string Parameter = "Parameter";

        internal const string PointTable = "PointTable";

        internal const string Position = "Position";

        /// <summary>
        /// The only value here with a file extension: it is a whole file name, not a control name.
        /// </summary>
        internal const string PropertyDictionary = "PropertyDictionary.xml";

        internal const string Segment = "Segment";

        internal const string SegmentDOF = "SegmentDOF";

        /// <summary>
        /// TappetProp and TappetProperty are distinct values.
        /// </summary>
        internal const string TappetProp = "TappetProp";

        internal const string TappetProperty = "TappetProperty";

        internal const string TrackMode = "TrackMode";

        internal const string TrackProperty = "TrackProperty";

        internal const string UpperLowerBounds = "UpperLowerBounds";

        internal const string VScalingDOF = "VScalingDOF";

        internal const string VerticalScaling = "VerticalScaling";

        internal const string WorkingDirection = "WorkingDirection";
    }
}
