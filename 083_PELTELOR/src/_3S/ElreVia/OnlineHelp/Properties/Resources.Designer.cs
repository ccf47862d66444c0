namespace PELTELOR.ElreVia.OnlineHelp.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("_3S.ElreVia.OnlineHelp.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string AdditionalHelpCommand_Description
        {
            get
            {
                return ResourceManager.GetString("AdditionalHelpCommand_Description", resourceCulture);
            }
        }

        internal static string AdditionalHelpCommand_Name 
        { 
            get 
            { 
                return ResourceManager.GetString("AdditionalHelpCommand_Name", resourceCulture); 
            } 
        } 
  
        internal static string AdditionalHelpCommand_Name_Disabled 
        { 
            get 
            { 
                return ResourceManager.GetString("AdditionalHelpCommand_Name_Disabled", resourceCulture); 
            } 
        } 
  
        internal static System.Drawing.Icon BackSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("BackSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        }

		internal static string CannotNavigateOnlineHelp
		{
			get
			{
				return ResourceManager.GetString("CannotNavigateOnlineHelp", resourceCulture);
			}
		}

		internal static string CannotStartOnlineHelp
		{
			get
			{
				return ResourceManager.GetString("CannotStartOnlineHelp", resourceCulture);
			}
		}

		internal static System.Drawing.Icon ContentsSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("ContentsSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        } 
  
        internal static System.Drawing.Icon ForwardSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("ForwardSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        } 
  
        internal static System.Drawing.Icon HelpBookSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("HelpBookSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        }

        internal static string HelpCommand_Description
        {
            get
            {
                return ResourceManager.GetString("HelpCommand_Description", resourceCulture);
            }
        }

        internal static string HelpCommand_Name 
        { 
            get 
            { 
                return ResourceManager.GetString("HelpCommand_Name", resourceCulture); 
            } 
        } 
  
        internal static System.Drawing.Icon HelpSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("HelpSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        } 
  
        internal static System.Drawing.Icon HomeSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("HomeSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        } 
  
        internal static System.Drawing.Icon IndexResultsSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("IndexResultsSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        }

		internal static string OnlineHelpOptionLogFile_Description
		{
			get
			{
				return ResourceManager.GetString("OnlineHelpOptionLogFile_Description", resourceCulture);
			}
		}

		internal static string OptionEditor_Description
		{
			get
			{
				return ResourceManager.GetString("OptionEditor_Description", resourceCulture);
			}
		}

		internal static string OptionEditor_Name
		{
			get
			{
				return ResourceManager.GetString("OptionEditor_Name", resourceCulture);
			}
		}

		internal static System.Drawing.Icon SearchResultsSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("SearchResultsSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        } 
  
        internal static System.Drawing.Icon SyncContentsSmall 
        { 
            get 
            { 
                object obj = ResourceManager.GetObject("SyncContentsSmall", resourceCulture); 
                return ((System.Drawing.Icon)(obj));
            } 
        }
        
        internal static string HelpContentsCommand_Description
        {
            get
            {
                return ResourceManager.GetString("HelpContentsCommand_Description", resourceCulture);
            }
        }
        
        internal static string HelpContentsCommand_Name
        {
            get
            {
                return ResourceManager.GetString("HelpContentsCommand_Name", resourceCulture);
            }
        }
        
        internal static string HelpIndexCommand_Description
        {
            get
            {
                return ResourceManager.GetString("HelpIndexCommand_Description", resourceCulture);
            }
        }
        
        internal static string HelpIndexCommand_Name
        {
            get
            {
                return ResourceManager.GetString("HelpIndexCommand_Name", resourceCulture);
            }
        }
        
        internal static string HelpSearchCommand_Description
        {
            get
            {
                return ResourceManager.GetString("HelpSearchCommand_Description", resourceCulture);
            }
        }
        
        internal static string HelpSearchCommand_Name
        {
            get
            {
                return ResourceManager.GetString("HelpSearchCommand_Name", resourceCulture);
            }
        }
    }
}
