namespace PELTELOR.ElreVia.SafetyChecker
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyChecker.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string CheckActiveAppWithDetailsCommand_CheckFailed
        {
            get
            {
                return ResourceManager.GetString("CheckActiveAppWithDetailsCommand_CheckFailed", resourceCulture);
            }
        }

        internal static string CheckActiveAppWithDetailsCommand_Description
        {
            get
            {
                return ResourceManager.GetString("CheckActiveAppWithDetailsCommand_Description", resourceCulture);
            }
        }

        internal static string CheckActiveAppWithDetailsCommand_DialogTitle
        {
            get
            {
                return ResourceManager.GetString("CheckActiveAppWithDetailsCommand_DialogTitle", resourceCulture);
            }
        }

        internal static string CheckActiveAppWithDetailsCommand_Name
        {
            get
            {
                return ResourceManager.GetString("CheckActiveAppWithDetailsCommand_Name", resourceCulture);
            }
        }

        internal static string CheckActiveAppWithDetailsCommand_NotValidSafetyApp
        {
            get
            {
                return ResourceManager.GetString("CheckActiveAppWithDetailsCommand_NotValidSafetyApp", resourceCulture);
            }
        }
    }
}
