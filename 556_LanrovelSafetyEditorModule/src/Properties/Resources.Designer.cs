namespace Lanrovel.Safety.EditorModule.Properties
{
    /// <summary>
    /// The editor module's texts (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Safety.EditorModule.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DefaultValue => ResourceManager.GetString("DefaultValue", Culture);

        internal static string Maximum => ResourceManager.GetString("Maximum", Culture);

        internal static string Minimum => ResourceManager.GetString("Minimum", Culture);

        internal static string Or => ResourceManager.GetString("Or", Culture);

        internal static string ParameterToolTipText => ResourceManager.GetString("ParameterToolTipText", Culture);

        internal static string StepSize => ResourceManager.GetString("StepSize", Culture);
    }
}
