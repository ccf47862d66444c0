/*
 * A settable model of one feature inside a package, holding its current and requested states,
 * which Extensions.SetCurrentState updates from WiX values.
 */
namespace Lanrovel.Setup.Frame.Engine.Model
{
    using Contracts;

    public class Feature : IFeature
    {
        public FeatureStateType CurrentState { get; set; }

        public string Description { get; set; }

        public string FeatureId { get; set; }

        public IPackage Package { get; set; }

        public string PackageId { get; set; }

        public FeatureStateType RequestedState { get; set; }

        public string Title { get; set; }
    }
}
