/*
 * Holds the seven optional fields a setup search can filter on and converts them to and from a
 * string dictionary keyed by each property's lowercase name. Strings count as set when they are
 * non-empty and integers when they are non-zero, which matches the evaluators' IsRelevant checks.
 * Entries reports how many fields are set.
 */
using Deployment.Repository.Setup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Deployment.Repository;

namespace Deployment.Search.Setup.SearchCriteria
{
    public class SetupSearchCriteria : SearchCriteriaBase, ISearchCriteria<SetupKey, SetupVersion>, IQueryableSearchCriteria
    {
        public void MaterializeFromDictionary(IDictionary<string, string> parameters, IArtifactHandler<SetupKey, SetupVersion> artifactHandler)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            if (artifactHandler == null) throw new ArgumentNullException(nameof(artifactHandler));

            // Each field is read from parameters under keys such as "generation" and "bit"; the
            // numeric fields hand int.Parse to the base helper as their converter.
            Generation = MaterializeFromDictionary(parameters, nameof(Generation).ToLowerInvariant());
            Bit = MaterializeFromDictionary(parameters, nameof(Bit).ToLowerInvariant(), int.Parse);
            Product = MaterializeFromDictionary(parameters, nameof(Product).ToLowerInvariant());
            Patch = MaterializeFromDictionary(parameters, nameof(Patch).ToLowerInvariant(), int.Parse);
            Hotfix = MaterializeFromDictionary(parameters, nameof(Hotfix).ToLowerInvariant(), int.Parse);
            Build = MaterializeFromDictionary(parameters, nameof(Build).ToLowerInvariant(), int.Parse);
            Annotation = MaterializeFromDictionary(parameters, nameof(Annotation).ToLowerInvariant());
        }

        /// <summary>
        /// Writes each field under the same lowercase keys that MaterializeFromDictionary reads, so
        /// a criteria object can be written out and read back.
        /// </summary>
        public void SerializeToDictionary(IDictionary<string, string> parameters, IArtifactHandler<SetupKey, SetupVersion> artifactHandler)
        {
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            if (artifactHandler == null) throw new ArgumentNullException(nameof(artifactHandler));

            SerializeToDictionary(parameters, nameof(Generation).ToLowerInvariant(), Generation);
            // An unset number is passed as null rather than "0", which mirrors the rule that zero
            // means no criterion; Bit 64 is written as "64".
            SerializeToDictionary(parameters, nameof(Bit).ToLowerInvariant(), Bit != 0 ? Bit.ToString() : null);
            SerializeToDictionary(parameters, nameof(Product).ToLowerInvariant(), Product);
            SerializeToDictionary(parameters, nameof(Patch).ToLowerInvariant(), Patch != 0 ? Patch.ToString() : null);
            SerializeToDictionary(parameters, nameof(Hotfix).ToLowerInvariant(), Hotfix != 0 ? Hotfix.ToString() : null);
            SerializeToDictionary(parameters, nameof(Build).ToLowerInvariant(), Build != 0 ? Build.ToString() : null);
            SerializeToDictionary(parameters, nameof(Annotation).ToLowerInvariant(), Annotation);
        }

        public string Generation { get; set; }
        public int Bit { get; set; }
        public string Product { get; set; }
        public int Patch { get; set; }
        public int Hotfix { get; set; }
        public int Build { get; set; }
        public string Annotation { get; set; }

        /// <summary>
        /// Both the Newtonsoft and the System.Text.Json attributes keep this derived count out of
        /// serialized JSON, whichever serializer is used.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public int Entries
        {
            get
            {
                var m1 = !string.IsNullOrEmpty(Generation);
                var m2 = Bit != default(int);
                var m3 = !string.IsNullOrEmpty(Product);
                var m4 = Patch != default(int);
                var m5 = Hotfix != default(int);
                var m6 = Build != default(int);
                var m7 = !string.IsNullOrEmpty(Annotation);
                // Counts the true flags, giving a value from 0 to 7; for example, Product "abc"
                // and Bit 64 with everything else unset yields 2.
                return new [] { m1, m2, m3, m4, m5, m6, m7 }.Count(x => x);
            }
        }
    }
}
