/*
 * Holds static, lazily filled references to the device and library resolvers, each fetched from
 * the component manager's system instances on first read and cached in a static field.
 */
namespace PELTELOR.ElreVia.RepositoryElementsResolver
{
	[PELTELOR.ElreVia.Core.Components.ReleasedClass]
    public abstract class ResolverInstances
    {
        private static ILibraryResolver s_libresolver;
        private static IDeviceResolver s_devresolver;

        ///<summary>
        /// Gives the information about the device
        /// </summary>
        public static IDeviceResolver DeviceResolver
        {
            get
            {
                // While the field is null, every read repeats the lookup; once set, the cached
                // instance is returned.
                if (s_devresolver == null)
                {
                    s_devresolver = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<IDeviceResolver>();
                }
                return s_devresolver;
            }
        }

        public static ILibraryResolver LibraryResolver
        {
            get
            {
                // Same lazy caching as DeviceResolver.
                if (s_libresolver == null)
                {
                    s_libresolver = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<ILibraryResolver>();
                }
                return s_libresolver;
            }
        }

    }
}
