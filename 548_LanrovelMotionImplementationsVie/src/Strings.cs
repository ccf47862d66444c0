namespace Lanrovel.Motion.Implementations.View
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0"), DebuggerNonUserCode]
    internal class Strings
    {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager { get {
            if (object.ReferenceEquals(resourceMan, null)) {
                ResourceManager temp = new ResourceManager("Lanrovel.Motion.Implementations.View.Strings", typeof(Strings).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        } }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture { get {
            return resourceCulture;
        } set {
            resourceCulture = value;
        } }

        internal static string Acceleration { get {
            return ResourceManager.GetString("Acceleration", resourceCulture);
        } }

        internal static string CamTrackFile { get {
            return ResourceManager.GetString("CamTrackFile", resourceCulture);
        } }

        internal static string Curves { get {
            return ResourceManager.GetString("Curves", resourceCulture);
        } }

        internal static string Jerk { get {
            return ResourceManager.GetString("Jerk", resourceCulture);
        } }

        internal static string LanrovelCamProfile { get {
            return ResourceManager.GetString("LanrovelCamProfile", resourceCulture);
        } }

        internal static string LoadProject { get {
            return ResourceManager.GetString("LoadProject", resourceCulture);
        } }

        internal static string MeasuringSystems { get {
            return ResourceManager.GetString("MeasuringSystems", resourceCulture);
        } }

        internal static string Page { get {
            return ResourceManager.GetString("Page", resourceCulture);
        } }

        internal static string ParentGraph { get {
            return ResourceManager.GetString("ParentGraph", resourceCulture);
        } }

        internal static string ProjectFiles { get {
            return ResourceManager.GetString("ProjectFiles", resourceCulture);
        } }

        internal static string RangeMax { get {
            return ResourceManager.GetString("RangeMax", resourceCulture);
        } }

        internal static string RangeMin { get {
            return ResourceManager.GetString("RangeMin", resourceCulture);
        } }

        internal static string ReferenceVelocity { get {
            return ResourceManager.GetString("ReferenceVelocity", resourceCulture);
        } }

        internal static string SaveProject { get {
            return ResourceManager.GetString("SaveProject", resourceCulture);
        } }

        internal static string TappetOff { get {
            return ResourceManager.GetString("TappetOff", resourceCulture);
        } }

        internal static string TappetOn { get {
            return ResourceManager.GetString("TappetOn", resourceCulture);
        } }

        internal static string Tappets { get {
            return ResourceManager.GetString("Tappets", resourceCulture);
        } }

        internal static string TappetTrackFile { get {
            return ResourceManager.GetString("TappetTrackFile", resourceCulture);
        } }

        internal static string TrackFile { get {
            return ResourceManager.GetString("TrackFile", resourceCulture);
        } }

        internal static string TraversingRange { get {
            return ResourceManager.GetString("TraversingRange", resourceCulture);
        } }

        internal static string Unit { get {
            return ResourceManager.GetString("Unit", resourceCulture);
        } }

        internal static string Velocity { get {
            return ResourceManager.GetString("Velocity", resourceCulture);
        } }

        internal static string XMeasuringSystem { get {
            return ResourceManager.GetString("XMeasuringSystem", resourceCulture);
        } }

        internal static string YMeasuringSystem { get {
            return ResourceManager.GetString("YMeasuringSystem", resourceCulture);
        } }
    }
}
