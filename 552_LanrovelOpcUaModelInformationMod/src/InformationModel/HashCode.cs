/*
 * Combines any number of values into one hash. For each part, the running hash is multiplied by 33
 * and XOR-ed with that part's hash, and a null part counts as 0.
 */
using System;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    internal static class HashCode
    {
#pragma warning disable RECS0154
        public static int Combine(params object[] parts)
        {
            var hash = 5381;

            foreach (var part in parts)
            {
                var itemHash = part?.GetHashCode() ?? 0;

                // Part order changes the result.
                hash = ((hash << 5) + hash) ^ itemHash;
            }

            return hash;
        }
#pragma warning restore RECS0154
    }
}
