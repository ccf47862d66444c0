/*
 * Mutable model of an installer bundle. The package and prerequisite lists are created empty in
 * the constructor and filled in place. Packages and PreRequirements expose those same list
 * instances through the contract interfaces. Operation is written by the SetOperation extension.
 */
using System.Collections.Generic;
using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Model
{
    public class Bundle : IBundle
    {
        public Bundle()
        {
            PackageCollection = new List<Package>();
            PreRequirementCollection = new List<Prerequirement>();
        }

        public string Id { get; set; }

        public RelatedOperationType Operation { get; set; }

        public List<Package> PackageCollection { get; }

        public IEnumerable<IPackage> Packages => PackageCollection;

        public List<Prerequirement> PreRequirementCollection { get; }

        public IEnumerable<IPrerequirement> PreRequirements => PreRequirementCollection;

        public string SetupApplicationTitle { get; set; }

        public string SetupShortTitle { get; set; }
    }
}
