// Stand-in for the installer host's customization contracts (ELREVIA.Installer.Customization) and the host's loading of
// a customization plug-in: the host creates every implementation of the contracts that the plug-in assembly holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace PELTELOR.ELREVIA.Installer.Customization
{
    public interface ICustomizationProvider
    {
        object GetValue(string section, string name);

        bool HasValue(string section, string name);
    }

    public interface IExecutableInformation
    {
        X509Certificate Certificate { get; }

        string Name { get; }

        string Version { get; }

        string Company { get; }
    }

    public class DefaultExecutableInformation : IExecutableInformation
    {
        public X509Certificate Certificate { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string Company { get; set; }
    }

    public interface IExecutableHandlerProvider
    {
        string Identifier { get; }

        IExecutableInformation GetExecutableInformation(string pathToExecutable);
    }

    public interface IPackageInfoProvider
    {
        string GetNotesUrl(IPackageId package, string proposal, bool teaser, string language);
    }

    public interface IInstallationProvider
    {
        string Identifier { get; }

        string ProductType { get; }

        string CustomizationKey { get; }

        Version SupportedInstallerVersion { get; }

        string DefaultAddOnChannel { get; }

        bool CanHandle(IInstallationInfo installationInfo);

        IEnumerable<IInstallationInfo> GetInstallations();

        IProductId Parse(string productIdString);

        Task<bool> Uninstall(IInstallationInfo installationInfo, bool silent);

        IProductKey GetProductKey(string product, string generation, int bit);

        IProductVersion GetProductVersion(IProductKey key, int patch, int hotfix, int build, string annotation);

        IProductId GetProductId(IProductKey productKey, IProductVersion productVersion);

        string CreateSetupArguments(string setupPath, IProductId productId, bool silent, bool isModular, string destinationFolder, string installationName, string logFilePath, bool noPackages);

        string CreateStartArguments(IInstallationInfo info, string profile, string projectPath, string proposedArguments);
    }

    /// <summary>The host's view of a loaded customization plug-in.</summary>
    public class Customization
    {
        private Customization(Assembly assembly)
        {
            var types = assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToArray();
            T Create<T>() where T : class => types.Where(typeof(T).IsAssignableFrom).Select(t => (T)Activator.CreateInstance(t)).FirstOrDefault();
            Settings = Create<ICustomizationProvider>();
            Installations = Create<IInstallationProvider>();
            Executables = Create<IExecutableHandlerProvider>();
            Packages = Create<IPackageInfoProvider>();
        }

        public ICustomizationProvider Settings { get; }

        public IInstallationProvider Installations { get; }

        public IExecutableHandlerProvider Executables { get; }

        public IPackageInfoProvider Packages { get; }

        public static Customization Load(string assemblyPath) => new Customization(Assembly.LoadFrom(assemblyPath));
    }
}
