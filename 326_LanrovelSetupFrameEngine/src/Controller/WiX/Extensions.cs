/*
 * Extension methods that write WiX values onto contract objects. Each method checks whether the
 * object is the engine's own model class and, if it is, converts the WiX enum through
 * EnumConverter and stores the result. For any other implementation of the interface, the call
 * does nothing and reports nothing.
 */
using Lanrovel.Setup.Frame.Contracts;
using WixBootstrapper = Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public static class Extensions
    {
        /// <summary>
        /// The pattern match gives typed access to the settable CurrentState; a null package simply
        /// fails the match.
        /// </summary>
        public static void SetCurrentState(this IPackage package, WixBootstrapper.PackageState wixState)
        {
            if (package is Model.Package intPackage)
            {
                intPackage.CurrentState = EnumConverter.Convert(wixState);
            }
        }

        public static void SetCurrentState(this IFeature package, WixBootstrapper.FeatureState wixState)
        {
            if (package is Model.Feature intPackage)
            {
                intPackage.CurrentState = EnumConverter.Convert(wixState);
            }
        }

        public static void SetOperation(this IBundle bundle, WixBootstrapper.RelatedOperation op)
        {
            if (bundle is Model.Bundle intBundle)
            {
                intBundle.Operation = EnumConverter.Convert(op);
            }
        }

        public static void SetRelatedOperation(this IPackage package, WixBootstrapper.RelatedOperation operation,
            string version)
        {
            if (package is Model.Package intPackage)
            {
                intPackage.RelatedOperation = EnumConverter.Convert(operation);
                // The version is stored only inside the same type check, so it is set together
                // with the operation or not at all.
                intPackage.RelatedVersion = version;
            }
        }
    }
}
