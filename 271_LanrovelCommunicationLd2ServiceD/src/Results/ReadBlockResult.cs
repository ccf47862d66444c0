/*
 * Holds the per-parameter outcomes of a block read, built empty, from a sequence, or by merging
 * other block results.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class ReadBlockResult
    {
        public ReadBlockResult()
        {
            ReadResults = new ReadSingleResult[0];
        }

        public ReadBlockResult(IEnumerable<ReadSingleResult> results)
        {
            ReadResults = results.ToArray();
        }

        public ReadBlockResult(params ReadBlockResult[] others)
        {
            var dictOfResults = new ConcurrentDictionary<DrvParameter, ReadSingleResult>();
            foreach (var readValue in others.SelectMany(r => r.ReadResults))
            {
                // The first result for each parameter wins, and a later one with the same Id and
                // DataType is dropped; the dictionary does not keep insertion order, so the merged
                // array may come out in another order.
                _ = dictOfResults.TryAdd(readValue.Parameter, readValue);
            }

            ReadResults = dictOfResults.Values.ToArray();
        }

        public ReadSingleResult[] ReadResults { get; }
    }
}
