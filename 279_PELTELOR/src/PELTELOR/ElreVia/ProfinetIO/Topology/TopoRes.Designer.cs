namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings and icons of the topology view.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class TopoRes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TopoRes()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.Topology.TopoRes", typeof(TopoRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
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

        internal static string ColumnLineDelay
        {
            get
            {
                return ResourceManager.GetString("ColumnLineDelay", resourceCulture);
            }
        }

        internal static string ColumnNeighbour
        {
            get
            {
                return ResourceManager.GetString("ColumnNeighbour", resourceCulture);
            }
        }

        internal static string ColumnNeighbourPort
        {
            get
            {
                return ResourceManager.GetString("ColumnNeighbourPort", resourceCulture);
            }
        }

        internal static string ColumnPort
        {
            get
            {
                return ResourceManager.GetString("ColumnPort", resourceCulture);
            }
        }

        internal static string ColumnPortState
        {
            get
            {
                return ResourceManager.GetString("ColumnPortState", resourceCulture);
            }
        }

        internal static string CommandDesc
        {
            get
            {
                return ResourceManager.GetString("CommandDesc", resourceCulture);
            }
        }

        internal static string CommandName
        {
            get
            {
                return ResourceManager.GetString("CommandName", resourceCulture);
            }
        }

        internal static string CommandToolTip
        {
            get
            {
                return ResourceManager.GetString("CommandToolTip", resourceCulture);
            }
        }

        internal static System.Drawing.Icon cycle_green
        {
            get
            {
                object obj = ResourceManager.GetObject("cycle_green", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon cycle_grey
        {
            get
            {
                object obj = ResourceManager.GetObject("cycle_grey", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon cycle_yellow
        {
            get
            {
                object obj = ResourceManager.GetObject("cycle_yellow", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon Download
        {
            get
            {
                object obj = ResourceManager.GetObject("Download", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string NoData
        {
            get
            {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }

        internal static System.Drawing.Icon Upload
        {
            get
            {
                object obj = ResourceManager.GetObject("Upload", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
