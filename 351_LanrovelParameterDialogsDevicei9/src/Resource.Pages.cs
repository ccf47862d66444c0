namespace Lanrovel.ParameterDialogs.Devicei900 {
    // Written for the build: texts the pages read that no designer part of Resource holds; their values in
    // Resource.resx are their own names.
    public partial class Resource {
        
        internal static string DetailDiagnose {
            get {
                return ResourceManager.GetString("DetailDiagnose", resourceCulture);
            }
        }
        
        internal static string DetailDiagnoseReadRow {
            get {
                return ResourceManager.GetString("DetailDiagnoseReadRow", resourceCulture);
            }
        }
    }
}
