/*
 * Registers a transparent proxy as the ICustomization service. The only member it answers is
 * CustomizedFolder, which returns this object, so both the common and the per-application
 * directory are the same folder under the temp path. Every other member called through the proxy
 * returns null.
 */
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace OSLoader.Tests
{
    /// <summary>
    /// The tests begin behind Program's customization check: they register a customization that
    /// gives only its folders, in the temp folder.
    /// </summary>
    internal class TryCustomization : RealProxy, ICustomizedFolder
    {
        private readonly DirectoryInfo folder;

        /// <summary>
        /// Passing ICustomization to RealProxy is what lets the transparent proxy be cast to that
        /// interface.
        /// </summary>
        private TryCustomization(DirectoryInfo folder) : base(typeof(ICustomization))
        {
            this.folder = folder;
        }

        public DirectoryInfo CommonApplicationDirectory => this.folder;

        public DirectoryInfo ApplicationDirectory => this.folder;

        internal static void Register()
        {
            var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "OSLoaderTry"));
            // Create does nothing if the folder already exists, so repeated registrations reuse
            // it.
            folder.Create();
            SystemManager.RegisterInstance((ICustomization)new TryCustomization(folder).GetTransparentProxy());
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // A property getter reaches Invoke as a method named get_ plus the property name.
            object value = call.MethodName == "get_CustomizedFolder" ? this : null;
            return new ReturnMessage(value, null, 0, null, call);
        }
    }
}
