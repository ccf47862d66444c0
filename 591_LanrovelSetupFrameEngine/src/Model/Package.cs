/*
 * A settable model of one package, holding its identity, sizes, type, states, related-bundle
 * information and per-package settings. Its features live in a concrete list that Features exposes
 * again through the contract interface. RelatedOperation and RelatedVersion are filled together by
 * Extensions.SetRelatedOperation.
 */
namespace Lanrovel.Setup.Frame.Engine.Model
{
    using System.Collections.Generic;
    using Contracts;

    public class Package : IPackage
    {
        public Package()
        {
            // The list is created once here and can't be replaced because the property has no
            // setter, so Features always reflects this same list.
            this.FeatureCollection = new List<Feature>();
        }

        public PackageStateType CurrentState { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        public long DownloadSize { get; set; }

        public List<Feature> FeatureCollection { get; }

        public IEnumerable<IFeature> Features => this.FeatureCollection;

        public PackageFlags Flags { get; set; }

        public bool HasInstallCondition { get; set; }

        public string Id { get; set; }

        public long InstalledSize { get; set; }

        public bool IsDone { get; set; }

        public long PackageSize { get; set; }

        public string PackageType { get; set; }

        public RelatedOperationType RelatedOperation { get; set; }

        public string RelatedVersion { get; set; }

        public RequestStateType RequestedState { get; set; }

        public IPackageSettings Settings { get; set; }

        public string Version { get; set; }
    }
}
