using System;
using System.Collections.Generic;
using System.Linq;

using Iodd.Abstractions;

using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;

namespace Engineering.Implementations.IoLink
{
    /// <summary>
    /// Base for block reads and writes: subclasses fill addressesToAccess in their constructors,
    /// then call ClassifyAccess once to record how each index is reached and to total the
    /// sub-indices.
    /// </summary>
    internal class BlockAccessData
    {
        /// <summary>
        /// Denotes from where an operation requests data.
        /// </summary>
        internal enum IndexAccessClassification
        {
            /// <summary>
            /// Request for all values of an index is done via a read command of sub-index 0.
            /// </summary>
            AccessToOverallIndexViaSubIndexZero,

            /// <summary>
            /// Request for all available values of an index is done by reading all available sub-indices.
            /// </summary>
            AccessToAllSubIndices,

            /// <summary>
            /// Request for only an available sub-set of values of an index is done by reading this sub-set.
            /// </summary>
            AccessOnlyToSubSetOfAvailableSubIndices
        }

        /// <summary>
        /// Invoked by ClassifyAccess for every index that is classified as a partial sub-set
        /// access.
        /// </summary>
        internal delegate void SaveSubSetAccessInformation(ushort index);

        protected IIoLinkParameterManager parameterManager;
        protected IoLinkDeviceDescription deviceDescription;

        /// <summary>
        /// Key is the index to access, value are the sub-indices to access in ascending order
        /// </summary>
        protected readonly SortedDictionary<ushort, List<byte>> addressesToAccess;

        private readonly Dictionary<ushort, IndexAccessClassification> accessClassifications;

        internal BlockAccessData(IIoLinkParameterManager ioLinkParameterManager, IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            parameterManager = ioLinkParameterManager;
            deviceDescription = ioLinkDeviceDescription;
            addressesToAccess = new SortedDictionary<ushort, List<byte>>();
            accessClassifications = new Dictionary<ushort, IndexAccessClassification>();
            OverallCount = 0;
        }

        /// <summary>
        /// Must run only once per instance, after addressesToAccess is complete; a second call
        /// would throw on the duplicate keys and double OverallCount.
        /// </summary>
        protected void ClassifyAccess(SaveSubSetAccessInformation saveSubSetAccessInformation)
        {
            foreach (ushort index in addressesToAccess.Keys)
            {
                List<byte> filteredSubIndices = addressesToAccess[index];

                // Note: if only sub-index 0 is accessed then it does not matter wether it is a record array or a simple index

                if (filteredSubIndices.Count == 1 && filteredSubIndices.Contains(0))
                {
                    // An index requested only through sub-index 0 counts as overall access via
                    // sub-index zero without querying the parameter manager.
                    accessClassifications.Add(index, IndexAccessClassification.AccessToOverallIndexViaSubIndexZero);
                }
                else
                {
                    SortedDictionary<byte, IoLinkParameter> allParametersWithSameIndex = parameterManager.GetAllParametersWithSameIndex(deviceDescription, index);

                    // Full access means every sub-index the device defines for this index is
                    // requested; extra requested sub-indices do not change the result.
                    bool allIsSelected = AllSubIndicesWillBeAccessed(filteredSubIndices, allParametersWithSameIndex);

                    if (allIsSelected)
                    {
                        accessClassifications.Add(index, IndexAccessClassification.AccessToAllSubIndices);
                    }
                    else
                    {
                        accessClassifications.Add(index, IndexAccessClassification.AccessOnlyToSubSetOfAvailableSubIndices);

                        if (saveSubSetAccessInformation != null)
                        {
                            // Lets a subclass collect partially accessed indices, for example to
                            // read them before writing.
                            saveSubSetAccessInformation(index);
                        }
                    }
                }

                // Counts requested sub-indices, not indices: index 5 with sub-indices 1 and 2 plus
                // index 7 with sub-index 0 gives 3.
                OverallCount += filteredSubIndices.Count;
            }
        }

        /// <summary>
        /// Returns true when allParametersWithSameIndex is empty, because no defined sub-index is
        /// left unrequested.
        /// </summary>
        private static bool AllSubIndicesWillBeAccessed(IList<byte> subIndicesToAccess, SortedDictionary<byte, IoLinkParameter> allParametersWithSameIndex)
        {
            bool allIsSelected = true;

            foreach (byte subIndex in allParametersWithSameIndex.Keys)
            {
                bool subIndexContained = false;

                foreach (byte subIndexCandidate in subIndicesToAccess)
                {
                    if (subIndexCandidate == subIndex)
                    {
                        subIndexContained = true;
                        break;
                    }
                }

                if (!subIndexContained)
                {
                    allIsSelected = false;
                    break;
                }
            }

            return allIsSelected;
        }

        /// <summary>
        /// For an index that was never classified, the result is null.
        /// </summary>
        internal IndexAccessClassification? GetIndexAccessClassification(ushort index)
        {
            IndexAccessClassification indexAccessClassification;

            if (!accessClassifications.TryGetValue(index, out indexAccessClassification))
            {
                return null;
            }

            return indexAccessClassification;
        }

        internal IList<ushort> IndicesToAccess
        {
            get
            {
                // Keys come out in ascending index order because the dictionary is sorted.
                return addressesToAccess.Keys.ToList();
            }
        }

        internal int OverallCount
        {
            get;
            set;
        }
    }
}
