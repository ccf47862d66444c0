namespace PELTELOR.ElreVia.TrendRecordingEditors
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((Strings.resourceMan == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.TrendRecordingEditors.Strings", typeof(Strings).Assembly);
					Strings.resourceMan = temp;
				}
				return Strings.resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return Strings.resourceCulture;
			}
			set
			{
				Strings.resourceCulture = value;
			}
		}
        internal static string ChangeOfMaxNumberOfVariables_Message
        {
            get {
                return Strings.ResourceManager.GetString("ChangeOfMaxNumberOfVariables_Message", resourceCulture);
            }
        }
        internal static string CompareMaxNumberOfVariables_Text
        {
            get {
                return Strings.ResourceManager.GetString("CompareMaxNumberOfVariables_Text", resourceCulture);
            }
        }
        internal static string CompareStoreEveryNMilliseconds_Text
        {
            get {
                return Strings.ResourceManager.GetString("CompareStoreEveryNMilliseconds_Text", resourceCulture);
            }
        }
        internal static string CompareTrendStorage_Text
        {
            get {
                return Strings.ResourceManager.GetString("CompareTrendStorage_Text", resourceCulture);
            }
        }
        internal static string TrendRecordingObject_Name {
            get {
                return Strings.ResourceManager.GetString("TrendRecordingObject_Name", resourceCulture);
            }
        }
        internal static string TrendRecordingObjectEditor_Description {
            get {
                return Strings.ResourceManager.GetString("TrendRecordingObjectEditor_Description", resourceCulture);
            }
        }
    }
}
