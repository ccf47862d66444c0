namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    using global::System.Collections.Generic;

    /// <summary>
    /// Holds available information of a Gdc file (Lanrovel Drive Configuration).
    /// </summary>
    internal class ParameterFileInfoGdc : ParameterFileInfoBase
    {
        /// <summary>
        /// Sets are kept in file order. A number that appears twice gives two entries.
        /// </summary>
        private readonly List<ParameterSetGdc> parameterSets = new List<ParameterSetGdc>();

        /// <summary>
        /// Gets all parameter sets.
        /// </summary>
        public IEnumerable<ParameterSetGdc> ParameterSets
        {
            get { return this.parameterSets; }
        }

        /// <summary>
        /// Gets the count of available parameter values (in total).
        /// </summary>
        public override int ParameterValueCount
        {
            // Sums the entry counts of all sets, for example sets of 3 and 5 values give 8.
            get
            {
                var count = 0;
                foreach (var parameterSet in this.ParameterSets)
                {
                    count = count + parameterSet.ParameterValueCount;
                }

                return count;
            }
        }

        /// <summary>
        /// Adds the parameter set.
        /// </summary>
        /// <param name="parameterSetGdc">Parameters set/value to import.</param>
        public void Add(ParameterSetGdc parameterSetGdc)
        {
            this.parameterSets.Add(parameterSetGdc);
        }
    }
}
