/*
 * Model of the setup bundle, holding its id, titles, packages and prerequisites. The concrete
 * lists are exposed for filling. The interface views return those same list objects typed as
 * contract interfaces, so items added to the lists appear in Packages and PreRequirements.
 */
namespace Lanrovel.Setup.Frame.Engine.Model
{
    using System.Collections.Generic;
    using Contracts;

    public class Bundle : IBundle
    {
        public Bundle()
        {
            this.PackageCollection = new List<Package>();
            this.PreRequirementCollection = new List<Prerequirement>();
        }
        public string Id { get; set; }

        public List<Package> PackageCollection { get; }

        public IEnumerable<IPackage> Packages => this.PackageCollection;

        public List<Prerequirement> PreRequirementCollection { get; }

        public IEnumerable<IPrerequirement> PreRequirements => this.PreRequirementCollection;

        public string SetupApplicationTitle { get; set; }

        public string SetupShortTitle { get; set; }
    }
}
