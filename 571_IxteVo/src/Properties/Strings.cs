namespace IxteVo.Properties
{
    /// <summary>
    /// The part's texts (it had neither a designer nor a .resx; the table, Strings.resx, is written with texts from
    /// the names).
    /// </summary>
    internal static class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("IxteVo.Properties.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string _NetworkDescription => ResourceManager.GetString("_NetworkDescription");

        internal static string _PageName => ResourceManager.GetString("_PageName");

        internal static string _Baudrate => ResourceManager.GetString("_Baudrate");

        internal static string _CountOfBuffer => ResourceManager.GetString("_CountOfBuffer");

        internal static string _CycleTimeUs => ResourceManager.GetString("_CycleTimeUs");
    }
}
