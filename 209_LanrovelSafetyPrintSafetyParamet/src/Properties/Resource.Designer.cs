namespace Lanrovel.Safety.PrintSafetyParameterset.Properties
{
    /// <summary>
    ///   A strongly-typed resource class for the texts of the printed parameter set.
    /// </summary>
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Safety.PrintSafetyParameterset.Properties.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string CRC => ResourceManager.GetString("CRC");

        internal static string CRCMemoryModule => ResourceManager.GetString("CRCMemoryModule");

        internal static string CRCSafetyModule => ResourceManager.GetString("CRCSafetyModule");

        internal static string CurrentDate => ResourceManager.GetString("CurrentDate");

        internal static string FotterPageNo => ResourceManager.GetString("FotterPageNo");

        internal static string Index => ResourceManager.GetString("Index");

        internal static string Parameter => ResourceManager.GetString("Parameter");

        internal static string ParentDevice => ResourceManager.GetString("ParentDevice");

        internal static string PrintDialogTitle => ResourceManager.GetString("PrintDialogTitle");

        internal static string SafetyOptionType => ResourceManager.GetString("SafetyOptionType");

        internal static string SubIndex => ResourceManager.GetString("SubIndex");

        internal static string Unit => ResourceManager.GetString("Unit");

        internal static string Value => ResourceManager.GetString("Value");
    }
}
