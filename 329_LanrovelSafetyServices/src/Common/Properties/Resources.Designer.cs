namespace Lanrovel.Safety.Common.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up the texts shared by the safety parts.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Safety.Common.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up the caption of the safety editor's message boxes.
        /// </summary>
        public static string Title => ResourceManager.GetString("Title");
    }
}
