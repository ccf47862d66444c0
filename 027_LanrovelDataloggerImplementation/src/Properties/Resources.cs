namespace Lanrovel.Datalogger.Implementations.Adapters.Properties
{
    using System.Resources;

    /// <summary>
    /// The adapters' images (the project image of the device tree).
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                return resourceManager ?? (resourceManager = new ResourceManager("Lanrovel.Datalogger.Implementations.Adapters.Properties.Resources", typeof(Resources).Assembly));
            }
        }
    }
}
