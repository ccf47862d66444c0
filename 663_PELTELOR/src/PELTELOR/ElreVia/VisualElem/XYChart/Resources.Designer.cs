#pragma warning disable 1591

namespace PELTELOR.ElreVia.VisualElem.XYChart {
    /// <summary>Dynamically generated. Contains all strings of language file</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>Returns the cached ResourceManager instance used by this class.</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.VisualElem.XYChart.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Ressource des Typs System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Add {
            get {
                object obj = ResourceManager.GetObject("Add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure?.
        /// </summary>
        internal static string AreYouSure {
            get {
                return ResourceManager.GetString("AreYouSure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you really sure you want to delete the chart &apos;{0}&apos;?
        ///If you do, all the contained objects will be deleted too!.
        /// </summary>
        internal static string AreYouSure2 {
            get {
                return ResourceManager.GetString("AreYouSure2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left.
        /// </summary>
        internal static string AxisPos_Left {
            get {
                return ResourceManager.GetString("AxisPos_Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right.
        /// </summary>
        internal static string AxisPos_Right {
            get {
                return ResourceManager.GetString("AxisPos_Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal.
        /// </summary>
        internal static string AxisPos_x {
            get {
                return ResourceManager.GetString("AxisPos_x", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Axis {0} not present.
        /// </summary>
        internal static string AxisPresent {
            get {
                return ResourceManager.GetString("AxisPresent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Standard.
        /// </summary>
        internal static string BgType_FromStyle {
            get {
                return ResourceManager.GetString("BgType_FromStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image.
        /// </summary>
        internal static string BgType_Image {
            get {
                return ResourceManager.GetString("BgType_Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to none.
        /// </summary>
        internal static string BgType_No {
            get {
                return ResourceManager.GetString("BgType_No", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Boolean variables ähnelt.
        /// </summary>
        internal static string BoolVars {
            get {
                return ResourceManager.GetString("BoolVars", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Area graph ähnelt.
        /// </summary>
        internal static string ChartType_Area {
            get {
                return ResourceManager.GetString("ChartType_Area", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bar graph.
        /// </summary>
        internal static string ChartType_Bar {
            get {
                return ResourceManager.GetString("ChartType_Bar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bar with fixed width.
        /// </summary>
        internal static string ChartType_BarFixed {
            get {
                return ResourceManager.GetString("ChartType_BarFixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bar with variable width.
        /// </summary>
        internal static string ChartType_BarVariable {
            get {
                return ResourceManager.GetString("ChartType_BarVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line graph.
        /// </summary>
        internal static string ChartType_Line {
            get {
                return ResourceManager.GetString("ChartType_Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon CheckWarning {
            get {
                object obj = ResourceManager.GetObject("CheckWarning", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum.
        /// </summary>
        internal static string Compare_Maximum {
            get {
                return ResourceManager.GetString("Compare_Maximum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum.
        /// </summary>
        internal static string Compare_Minimum {
            get {
                return ResourceManager.GetString("Compare_Minimum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die *Autoscale. Im Fall der Y-Achse ähnelt.
        /// </summary>
        internal static string CompareAX_Autoscale {
            get {
                return ResourceManager.GetString("CompareAX_Autoscale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Related variable.
        /// </summary>
        internal static string CompareAX_AxisVariable {
            get {
                return ResourceManager.GetString("CompareAX_AxisVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color.
        /// </summary>
        internal static string CompareAX_Color {
            get {
                return ResourceManager.GetString("CompareAX_Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display status.
        /// </summary>
        internal static string CompareAX_DisplayMode {
            get {
                return ResourceManager.GetString("CompareAX_DisplayMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External parametrs.
        /// </summary>
        internal static string CompareAX_ExtPar {
            get {
                return ResourceManager.GetString("CompareAX_ExtPar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format string.
        /// </summary>
        internal static string CompareAX_FormatStr {
            get {
                return ResourceManager.GetString("CompareAX_FormatStr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label (or text-id).
        /// </summary>
        internal static string CompareAX_Label {
            get {
                return ResourceManager.GetString("CompareAX_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum.
        /// </summary>
        internal static string CompareAX_Max {
            get {
                return ResourceManager.GetString("CompareAX_Max", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum.
        /// </summary>
        internal static string CompareAX_Min {
            get {
                return ResourceManager.GetString("CompareAX_Min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string CompareAX_Name {
            get {
                return ResourceManager.GetString("CompareAX_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite axis parmeters.
        /// </summary>
        internal static string CompareAX_OptAxesOverOrig {
            get {
                return ResourceManager.GetString("CompareAX_OptAxesOverOrig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display max. of area.
        /// </summary>
        internal static string CompareAX_OptDispMax {
            get {
                return ResourceManager.GetString("CompareAX_OptDispMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display middle of area.
        /// </summary>
        internal static string CompareAX_OptDispMiddle {
            get {
                return ResourceManager.GetString("CompareAX_OptDispMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display min. of area.
        /// </summary>
        internal static string CompareAX_OptDispMin {
            get {
                return ResourceManager.GetString("CompareAX_OptDispMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display number if data in the area.
        /// </summary>
        internal static string CompareAX_OptDispNum {
            get {
                return ResourceManager.GetString("CompareAX_OptDispNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use extra space.
        /// </summary>
        internal static string CompareAX_OptExtraSpace {
            get {
                return ResourceManager.GetString("CompareAX_OptExtraSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overwrite original graph axis parameters.
        /// </summary>
        internal static string CompareAX_OptOverW {
            get {
                return ResourceManager.GetString("CompareAX_OptOverW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display the ruler.
        /// </summary>
        internal static string CompareAX_OptRuler {
            get {
                return ResourceManager.GetString("CompareAX_OptRuler", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Position ähnelt.
        /// </summary>
        internal static string CompareAX_Position {
            get {
                return ResourceManager.GetString("CompareAX_Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotations Assignment.
        /// </summary>
        internal static string CompareAX_RotAlign {
            get {
                return ResourceManager.GetString("CompareAX_RotAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotation angle.
        /// </summary>
        internal static string CompareAX_RotAngle {
            get {
                return ResourceManager.GetString("CompareAX_RotAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of timestamps.
        /// </summary>
        internal static string CompareAX_TLRepNum {
            get {
                return ResourceManager.GetString("CompareAX_TLRepNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Axis.
        /// </summary>
        internal static string CompareAxis {
            get {
                return ResourceManager.GetString("CompareAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background.
        /// </summary>
        internal static string CompareBackground {
            get {
                return ResourceManager.GetString("CompareBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main cursor.
        /// </summary>
        internal static string CompareBG_CursorM {
            get {
                return ResourceManager.GetString("CompareBG_CursorM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extra cursor.
        /// </summary>
        internal static string CompareBG_CursorS {
            get {
                return ResourceManager.GetString("CompareBG_CursorS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External variables automatically.
        /// </summary>
        internal static string CompareBG_ExtVarsAuto {
            get {
                return ResourceManager.GetString("CompareBG_ExtVarsAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of the external variables.
        /// </summary>
        internal static string CompareBG_ExtVarsElem {
            get {
                return ResourceManager.GetString("CompareBG_ExtVarsElem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grid.
        /// </summary>
        internal static string CompareBG_Grid {
            get {
                return ResourceManager.GetString("CompareBG_Grid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update period.
        /// </summary>
        internal static string CompareBG_Update {
            get {
                return ResourceManager.GetString("CompareBG_Update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X scrol bar variable.
        /// </summary>
        internal static string CompareBG_XCursVar {
            get {
                return ResourceManager.GetString("CompareBG_XCursVar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional cursors.
        /// </summary>
        internal static string CompareBG_ZL {
            get {
                return ResourceManager.GetString("CompareBG_ZL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use additional cursor timestamp.
        /// </summary>
        internal static string CompareBG_ZLPos {
            get {
                return ResourceManager.GetString("CompareBG_ZLPos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Curve.
        /// </summary>
        internal static string CompareCurve {
            get {
                return ResourceManager.GetString("CompareCurve", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Array `n` index ähnelt.
        /// </summary>
        internal static string CompareCV_ArrayIx {
            get {
                return ResourceManager.GetString("CompareCV_ArrayIx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Axis assignment.
        /// </summary>
        internal static string CompareCV_AxAtt {
            get {
                return ResourceManager.GetString("CompareCV_AxAtt", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alternating color ähnelt.
        /// </summary>
        internal static string CompareCV_BarAltColor {
            get {
                return ResourceManager.GetString("CompareCV_BarAltColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Border color.
        /// </summary>
        internal static string CompareCV_BarBorColor {
            get {
                return ResourceManager.GetString("CompareCV_BarBorColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main color.
        /// </summary>
        internal static string CompareCV_BarMainColor {
            get {
                return ResourceManager.GetString("CompareCV_BarMainColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bar shape.
        /// </summary>
        internal static string CompareCV_BarShape {
            get {
                return ResourceManager.GetString("CompareCV_BarShape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chart type.
        /// </summary>
        internal static string CompareCV_Chart {
            get {
                return ResourceManager.GetString("CompareCV_Chart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Indexed variable.
        /// </summary>
        internal static string CompareCV_CurveVariable {
            get {
                return ResourceManager.GetString("CompareCV_CurveVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dynamic error.
        /// </summary>
        internal static string CompareCV_DataX {
            get {
                return ResourceManager.GetString("CompareCV_DataX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dynamic data error.
        /// </summary>
        internal static string CompareCV_DataY {
            get {
                return ResourceManager.GetString("CompareCV_DataY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To be used.
        /// </summary>
        internal static string CompareCV_ElementToUse {
            get {
                return ResourceManager.GetString("CompareCV_ElementToUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filling color.
        /// </summary>
        internal static string CompareCV_FillingColor {
            get {
                return ResourceManager.GetString("CompareCV_FillingColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filling.
        /// </summary>
        internal static string CompareCV_FillingType {
            get {
                return ResourceManager.GetString("CompareCV_FillingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        internal static string CompareCV_Name {
            get {
                return ResourceManager.GetString("CompareCV_Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reference curve ähnelt.
        /// </summary>
        internal static string CompareCV_RefCurve {
            get {
                return ResourceManager.GetString("CompareCV_RefCurve", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Use filling color ähnelt.
        /// </summary>
        internal static string CompareCV_UseFillingColor {
            get {
                return ResourceManager.GetString("CompareCV_UseFillingColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value variable.
        /// </summary>
        internal static string CompareCV_ValueVariable {
            get {
                return ResourceManager.GetString("CompareCV_ValueVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External variables.
        /// </summary>
        internal static string CompareExtVars {
            get {
                return ResourceManager.GetString("CompareExtVars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle of the axes.
        /// </summary>
        internal static string CompareGradientAngle {
            get {
                return ResourceManager.GetString("CompareGradientAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Brightness.
        /// </summary>
        internal static string CompareGradientBrightness {
            get {
                return ResourceManager.GetString("CompareGradientBrightness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main color brightness.
        /// </summary>
        internal static string CompareGradientBrightnessCol {
            get {
                return ResourceManager.GetString("CompareGradientBrightnessCol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizolta middle position of the axe.
        /// </summary>
        internal static string CompareGradientCenterX {
            get {
                return ResourceManager.GetString("CompareGradientCenterX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical middle position of the axe.
        /// </summary>
        internal static string CompareGradientCenterY {
            get {
                return ResourceManager.GetString("CompareGradientCenterY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Two color effect.
        /// </summary>
        internal static string CompareGradientTwoColor {
            get {
                return ResourceManager.GetString("CompareGradientTwoColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string CompareGradientType {
            get {
                return ResourceManager.GetString("CompareGradientType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID.
        /// </summary>
        internal static string CompareImageID {
            get {
                return ResourceManager.GetString("CompareImageID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image mode (Scaling).
        /// </summary>
        internal static string CompareImageScaling {
            get {
                return ResourceManager.GetString("CompareImageScaling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color.
        /// </summary>
        internal static string CompareLB_ColUsed {
            get {
                return ResourceManager.GetString("CompareLB_ColUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Font.
        /// </summary>
        internal static string CompareLB_Font {
            get {
                return ResourceManager.GetString("CompareLB_Font", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotation.
        /// </summary>
        internal static string CompareLB_Rotation {
            get {
                return ResourceManager.GetString("CompareLB_Rotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grid lines.
        /// </summary>
        internal static string CompareLevelLines {
            get {
                return ResourceManager.GetString("CompareLevelLines", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Grid line position ähnelt.
        /// </summary>
        internal static string CompareLL_LbPos {
            get {
                return ResourceManager.GetString("CompareLL_LbPos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grid line rotation.
        /// </summary>
        internal static string CompareLL_LbRot {
            get {
                return ResourceManager.GetString("CompareLL_LbRot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        internal static string CompareLL_Line {
            get {
                return ResourceManager.GetString("CompareLL_Line", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Text-id ähnelt.
        /// </summary>
        internal static string CompareLL_TextId {
            get {
                return ResourceManager.GetString("CompareLL_TextId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value for X axis.
        /// </summary>
        internal static string CompareLL_Value {
            get {
                return ResourceManager.GetString("CompareLL_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text-ID.
        /// </summary>
        internal static string CompareTextID {
            get {
                return ResourceManager.GetString("CompareTextID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transparency color.
        /// </summary>
        internal static string CompareTranspColor {
            get {
                return ResourceManager.GetString("CompareTranspColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transparency.
        /// </summary>
        internal static string CompareTranspColorUse {
            get {
                return ResourceManager.GetString("CompareTranspColorUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Copy {
            get {
                object obj = ResourceManager.GetObject("Copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon CursorCrossBig {
            get {
                object obj = ResourceManager.GetObject("CursorCrossBig", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon CursorCrossSmall {
            get {
                object obj = ResourceManager.GetObject("CursorCrossSmall", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon CursorInterceptor {
            get {
                object obj = ResourceManager.GetObject("CursorInterceptor", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cross (big).
        /// </summary>
        internal static string CursorTypeCrossBig {
            get {
                return ResourceManager.GetString("CursorTypeCrossBig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cross (small).
        /// </summary>
        internal static string CursorTypeCrossSmall {
            get {
                return ResourceManager.GetString("CursorTypeCrossSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Intercept cursor.
        /// </summary>
        internal static string CursorTypeInterceptor {
            get {
                return ResourceManager.GetString("CursorTypeInterceptor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string CursorTypeNone {
            get {
                return ResourceManager.GetString("CursorTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical cursor.
        /// </summary>
        internal static string CursorTypeVertical {
            get {
                return ResourceManager.GetString("CursorTypeVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon CursorVertical {
            get {
                object obj = ResourceManager.GetObject("CursorVertical", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Curve {0} not present ähnelt.
        /// </summary>
        internal static string CurvePresent {
            get {
                return ResourceManager.GetString("CurvePresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Curve variables.
        /// </summary>
        internal static string CurveVars {
            get {
                return ResourceManager.GetString("CurveVars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cut node.
        /// </summary>
        internal static string CutNode {
            get {
                return ResourceManager.GetString("CutNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No filling.
        /// </summary>
        internal static string CvFillingType_No {
            get {
                return ResourceManager.GetString("CvFillingType_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Delete {
            get {
                object obj = ResourceManager.GetObject("Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete node.
        /// </summary>
        internal static string DeleteNode {
            get {
                return ResourceManager.GetString("DeleteNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EditCut {
            get {
                object obj = ResourceManager.GetObject("EditCut", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap EditPaste {
            get {
                object obj = ResourceManager.GetObject("EditPaste", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon Error {
            get {
                object obj = ResourceManager.GetObject("Error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use of an undefined axis!.
        /// </summary>
        internal static string ErrorAxisNotAssigned {
            get {
                return ResourceManager.GetString("ErrorAxisNotAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference curve not valid!.
        /// </summary>
        internal static string ErrorCurveNotItself {
            get {
                return ResourceManager.GetString("ErrorCurveNotItself", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reference curve not present! ähnelt.
        /// </summary>
        internal static string ErrorCurveNotPresent {
            get {
                return ResourceManager.GetString("ErrorCurveNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ..].
        /// </summary>
        internal static string ErrorNegative {
            get {
                return ResourceManager.GetString("ErrorNegative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filling color.
        /// </summary>
        internal static string FillingColor {
            get {
                return ResourceManager.GetString("FillingColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic.
        /// </summary>
        internal static string GenericText_Automatic {
            get {
                return ResourceManager.GetString("GenericText_Automatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color.
        /// </summary>
        internal static string GenericText_Color {
            get {
                return ResourceManager.GetString("GenericText_Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color.
        /// </summary>
        internal static string GenericText_ColUsed {
            get {
                return ResourceManager.GetString("GenericText_ColUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visible.
        /// </summary>
        internal static string GenericText_Draw {
            get {
                return ResourceManager.GetString("GenericText_Draw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False.
        /// </summary>
        internal static string GenericText_False {
            get {
                return ResourceManager.GetString("GenericText_False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gradient filling.
        /// </summary>
        internal static string GenericText_Gradient {
            get {
                return ResourceManager.GetString("GenericText_Gradient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line color.
        /// </summary>
        internal static string GenericText_LineColor {
            get {
                return ResourceManager.GetString("GenericText_LineColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line style.
        /// </summary>
        internal static string GenericText_LineStyle {
            get {
                return ResourceManager.GetString("GenericText_LineStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line type.
        /// </summary>
        internal static string GenericText_LineType {
            get {
                return ResourceManager.GetString("GenericText_LineType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line width.
        /// </summary>
        internal static string GenericText_LineWidth {
            get {
                return ResourceManager.GetString("GenericText_LineWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Symbol.
        /// </summary>
        internal static string GenericText_PointStyle {
            get {
                return ResourceManager.GetString("GenericText_PointStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transparency color.
        /// </summary>
        internal static string GenericText_Transparency {
            get {
                return ResourceManager.GetString("GenericText_Transparency", resourceCulture);
            }
        }
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die True ähnelt.
        /// </summary>
        internal static string GenericText_True {
            get {
                return ResourceManager.GetString("GenericText_True", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string GenericText_Type {
            get {
                return ResourceManager.GetString("GenericText_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variable.
        /// </summary>
        internal static string GenericText_Variable {
            get {
                return ResourceManager.GetString("GenericText_Variable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Axial.
        /// </summary>
        internal static string GradientType_Axial {
            get {
                return ResourceManager.GetString("GradientType_Axial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linear.
        /// </summary>
        internal static string GradientType_Linear {
            get {
                return ResourceManager.GetString("GradientType_Linear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radial.
        /// </summary>
        internal static string GradientType_Radial {
            get {
                return ResourceManager.GetString("GradientType_Radial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal and vertical (separate each 8 Units).
        /// </summary>
        internal static string GridTypeDotLarge {
            get {
                return ResourceManager.GetString("GridTypeDotLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal and vertical (separate each 4 Units).
        /// </summary>
        internal static string GridTypeDotNarrow {
            get {
                return ResourceManager.GetString("GridTypeDotNarrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal (separate each 8 Units).
        /// </summary>
        internal static string GridTypeHLarge {
            get {
                return ResourceManager.GetString("GridTypeHLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string GridTypeHNarrow {
            get {
                return ResourceManager.GetString("GridTypeHNarrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal and vertical (separate each 16 Units).
        /// </summary>
        internal static string GridTypeLarge {
            get {
                return ResourceManager.GetString("GridTypeLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal and vertical (separate each 8 Units).
        /// </summary>
        internal static string GridTypeNarrow {
            get {
                return ResourceManager.GetString("GridTypeNarrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not displayed.
        /// </summary>
        internal static string GridTypeNone {
            get {
                return ResourceManager.GetString("GridTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical (separate each 8 Units).
        /// </summary>
        internal static string GridTypeVLarge {
            get {
                return ResourceManager.GetString("GridTypeVLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        internal static string GridTypeVNarrow {
            get {
                return ResourceManager.GetString("GridTypeVNarrow", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Image id invalid for the image pool ähnelt.
        /// </summary>
        internal static string ImageIDNotCorrect {
            get {
                return ResourceManager.GetString("ImageIDNotCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image (ID {0}) not present.
        /// </summary>
        internal static string ImageNotPresent {
            get {
                return ResourceManager.GetString("ImageNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ImagePool not present (Standard ImagePool.ImagePool erstellen).
        /// </summary>
        internal static string ImgPoolNotPresent {
            get {
                return ResourceManager.GetString("ImgPoolNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anisotropic (Keep aspect, fill up with background).
        /// </summary>
        internal static string ImgType_Anisotropic {
            get {
                return ResourceManager.GetString("ImgType_Anisotropic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Orginal size.
        /// </summary>
        internal static string ImgType_Fixed {
            get {
                return ResourceManager.GetString("ImgType_Fixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Isotropic (Keep aspect ratio and fill up with image).
        /// </summary>
        internal static string ImgType_Isotropic {
            get {
                return ResourceManager.GetString("ImgType_Isotropic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index not OK.
        /// </summary>
        internal static string IndexNotOk {
            get {
                return ResourceManager.GetString("IndexNotOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid format ähnelt.
        /// </summary>
        internal static string InvalidFormat {
            get {
                return ResourceManager.GetString("InvalidFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid literal.
        /// </summary>
        internal static string InvalidLiteral {
            get {
                return ResourceManager.GetString("InvalidLiteral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid name.
        /// </summary>
        internal static string InvalidName {
            get {
                return ResourceManager.GetString("InvalidName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid timestap.
        /// </summary>
        internal static string InvalidTimeFormat {
            get {
                return ResourceManager.GetString("InvalidTimeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Above.
        /// </summary>
        internal static string LabelPosition_Above {
            get {
                return ResourceManager.GetString("LabelPosition_Above", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Below.
        /// </summary>
        internal static string LabelPosition_Below {
            get {
                return ResourceManager.GetString("LabelPosition_Below", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inline.
        /// </summary>
        internal static string LabelPosition_Inline {
            get {
                return ResourceManager.GetString("LabelPosition_Inline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Left.
        /// </summary>
        internal static string LabelPosition_Left {
            get {
                return ResourceManager.GetString("LabelPosition_Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right.
        /// </summary>
        internal static string LabelPosition_Right {
            get {
                return ResourceManager.GetString("LabelPosition_Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal.
        /// </summary>
        internal static string LabelRotation_0 {
            get {
                return ResourceManager.GetString("LabelRotation_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotated 90° clockwise.
        /// </summary>
        internal static string LabelRotation_270 {
            get {
                return ResourceManager.GetString("LabelRotation_270", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotated 90° counter clockwise.
        /// </summary>
        internal static string LabelRotation_90 {
            get {
                return ResourceManager.GetString("LabelRotation_90", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line {0} not present.
        /// </summary>
        internal static string LineParam {
            get {
                return ResourceManager.GetString("LineParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        internal static string LineTypeLine {
            get {
                return ResourceManager.GetString("LineTypeLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string LineTypeNone {
            get {
                return ResourceManager.GetString("LineTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step at the right.
        /// </summary>
        internal static string LineTypeStepH {
            get {
                return ResourceManager.GetString("LineTypeStepH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step at the left.
        /// </summary>
        internal static string LineTypeStepL {
            get {
                return ResourceManager.GetString("LineTypeStepL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MoveDown {
            get {
                object obj = ResourceManager.GetObject("MoveDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MoveUp {
            get {
                object obj = ResourceManager.GetObject("MoveUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not assigned.
        /// </summary>
        internal static string NotAssigned {
            get {
                return ResourceManager.GetString("NotAssigned", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die nothing ähnelt.
        /// </summary>
        internal static string Nothing {
            get {
                return ResourceManager.GetString("Nothing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Numeric variables ähnelt.
        /// </summary>
        internal static string NumericVars {
            get {
                return ResourceManager.GetString("NumericVars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ParamRequest error! {0} ähnelt.
        /// </summary>
        internal static string PacketError {
            get {
                return ResourceManager.GetString("PacketError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Big circle ähnelt.
        /// </summary>
        internal static string PointTypeCircleBig {
            get {
                return ResourceManager.GetString("PointTypeCircleBig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Small circle ähnelt.
        /// </summary>
        internal static string PointTypeCircleSmall {
            get {
                return ResourceManager.GetString("PointTypeCircleSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cross ähnelt.
        /// </summary>
        internal static string PointTypeCross {
            get {
                return ResourceManager.GetString("PointTypeCross", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dot ähnelt.
        /// </summary>
        internal static string PointTypeDot {
            get {
                return ResourceManager.GetString("PointTypeDot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die None ähnelt.
        /// </summary>
        internal static string PointTypeNone {
            get {
                return ResourceManager.GetString("PointTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Square ähnelt.
        /// </summary>
        internal static string PointTypeSquare {
            get {
                return ResourceManager.GetString("PointTypeSquare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die String too long ähnelt.
        /// </summary>
        internal static string StringTooLong {
            get {
                return ResourceManager.GetString("StringTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text-ID not valid!.
        /// </summary>
        internal static string TextIDNotCorrect {
            get {
                return ResourceManager.GetString("TextIDNotCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Textlist not present! (Standard textlist erstellen).
        /// </summary>
        internal static string TextListNotPresent {
            get {
                return ResourceManager.GetString("TextListNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text ({0}) not present in the selected language.
        /// </summary>
        internal static string TextNotPresent {
            get {
                return ResourceManager.GetString("TextNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Curvetype not OK.
        /// </summary>
        internal static string TypeNoEqual {
            get {
                return ResourceManager.GetString("TypeNoEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error.
        /// </summary>
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User defined variables.
        /// </summary>
        internal static string UserdefVars {
            get {
                return ResourceManager.GetString("UserdefVars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value required.
        /// </summary>
        internal static string ValueNeed {
            get {
                return ResourceManager.GetString("ValueNeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Array error: Array element is not ok!.
        /// </summary>
        internal static string VarCurveArrayNotOk {
            get {
                return ResourceManager.GetString("VarCurveArrayNotOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Curve not OK!.
        /// </summary>
        internal static string VarCurveNotOk {
            get {
                return ResourceManager.GetString("VarCurveNotOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Array index not allowed.
        /// </summary>
        internal static string VariableIndexNotAllowed {
            get {
                return ResourceManager.GetString("VariableIndexNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constant not allowed!.
        /// </summary>
        internal static string VarKonstNotAllowed {
            get {
                return ResourceManager.GetString("VarKonstNotAllowed", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Variable without operand ähnelt.
        /// </summary>
        internal static string VarNoOperands {
            get {
                return ResourceManager.GetString("VarNoOperands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variable {0} missing!.
        /// </summary>
        internal static string VarNotPresent {
            get {
                return ResourceManager.GetString("VarNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variable type not OK.
        /// </summary>
        internal static string VarTypeNotOk {
            get {
                return ResourceManager.GetString("VarTypeNotOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unicode is not supported ähnelt.
        /// </summary>
        internal static string VarUnicode {
            get {
                return ResourceManager.GetString("VarUnicode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Variable type unknown ähnelt.
        /// </summary>
        internal static string VarUnknown {
            get {
                return ResourceManager.GetString("VarUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal axis variable missing!.
        /// </summary>
        internal static string XAxisError {
            get {
                return ResourceManager.GetString("XAxisError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht ein lokalisiertes Symbol vom Typ System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon XYChart {
            get {
                object obj = ResourceManager.GetObject("XYChart", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XY-Chart.
        /// </summary>
        internal static string XYChart_Name {
            get {
                return ResourceManager.GetString("XYChart_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Axes.
        /// </summary>
        internal static string XYChartAxes_Name {
            get {
                return ResourceManager.GetString("XYChartAxes_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background.
        /// </summary>
        internal static string XYChartBack_Name {
            get {
                return ResourceManager.GetString("XYChartBack_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Curves.
        /// </summary>
        internal static string XYChartCurves_Name {
            get {
                return ResourceManager.GetString("XYChartCurves_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Both lines.
        /// </summary>
        internal static string ZeroLine_Both {
            get {
                return ResourceManager.GetString("ZeroLine_Both", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not show.
        /// </summary>
        internal static string ZeroLine_No {
            get {
                return ResourceManager.GetString("ZeroLine_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal line.
        /// </summary>
        internal static string ZeroLine_X {
            get {
                return ResourceManager.GetString("ZeroLine_X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical line.
        /// </summary>
        internal static string ZeroLine_Y {
            get {
                return ResourceManager.GetString("ZeroLine_Y", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
