/*
 * Holds a parsed conformance class value together with the names of its optional features. The TPF
 * reader appends those names one at a time in document order, and callers read them back through a
 * new ReadOnlyCollection built on each access.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{

    internal class TpfConformanceClass : ITpfConformanceClass
    {
        public TpfConformanceClass(ConformanceClass conformanceClass)
        {
            this.ConformanceClass = conformanceClass;
        }

        public ConformanceClass ConformanceClass { get; private set; }

        public ReadOnlyCollection<string> OptionalFeatures
        {
            get
            {
                return new ReadOnlyCollection<string>(this.optionalFeatures);
            }
        }

        internal void AddOptionalFeature(string name)
        {
            this.optionalFeatures.Add(name);
        }

        private readonly List<string> optionalFeatures = new List<string>();
    }

}
