/*
 * Data holder for one feature of a package: its ids, texts, owning package and current and
 * requested states. CurrentState is written by the SetCurrentState extension.
 */
using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Model
{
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
