/*
 * Extension methods that write WiX-reported state onto the model objects, converting the WiX enums
 * through EnumConverter first. Each acts only when the interface instance is the concrete model
 * class, and any other implementation is silently left unchanged.
 */
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Engine.Model;
using WixToolset.BootstrapperApplicationApi;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX
{
    public static class Extensions
    {
        public static void SetCurrentState(this IFeature package, FeatureState wixState)
        {
            if (package is Feature inner)
            {
                inner.CurrentState = EnumConverter.Convert(wixState);
            }
        }

        public static void SetRelatedOperation(this IPackage package, RelatedOperation operation, string version)
        {
            if (package is Package inner)
            {
                inner.RelatedOperation = EnumConverter.Convert(operation);
                // The operation and the version are always written together, so the two fields
                // stay in step.
                inner.RelatedVersion = version;
            }
        }
    }
}
