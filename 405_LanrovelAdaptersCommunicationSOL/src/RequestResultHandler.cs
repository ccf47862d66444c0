/*
 * Builds a SOLTANO write request from item definitions and merges per-segment write results into
 * one aggregate result. The result handler is sized for the total item count, then Append is
 * called once per segment so results fill WriteResults in order while Success and Error are
 * updated.
 */
namespace Lanrovel.Adapters.Communication.SOLTANO {
    using System.Collections.Generic;

    using Engineering.Communication.Contracts.Model;

    using ServiceReference;

    internal class WriteParametersRequestHandler : WriteParametersRequest {
        internal WriteParametersRequestHandler(uint handleClient, IDictionary<IItemDefinition, object> itemValues) {
            this.HandleClient = handleClient;
            this.ParameterValues = new Dictionary<Parameter, object>();
            foreach (var itemValue in itemValues) {
                // The cast throws InvalidCastException for keys of other types, and Add throws if
                // two definitions yield Parameters that compare equal.
                var serviceParameter = ((ItemDefinitionSoltano)itemValue.Key).ServiceParameter;
                this.ParameterValues.Add(serviceParameter, itemValue.Value);
            }
        }
    }

    internal class WriteParametersResultHandler : WriteParametersResult {
        private const uint ErrClassSoltano = 0x00001000;
        /// <summary>
        /// Next free slot in WriteResults; the results of all appended segments together must not
        /// exceed its length.
        /// </summary>
        private int indexToWrite;

        internal WriteParametersResultHandler(int itemCnt) {
            this.WriteResults = new WriteParameterResult[itemCnt];
            this.indexToWrite = 0;
            this.Success = true;
        }

        internal WriteParametersResultHandler(WriteParametersResult results) {
            this.WriteResults = results.WriteResults;
            this.Error = results.Error;
            this.Success = results.Success;
            this.indexToWrite = 0;
        }

        internal int Append(WriteParametersResult segmentResult) {
            // Counts only this segment's successful writes.
            var szTemp = 0;
            // wrnErr holds the aggregate error; it is stored in this result once a write has failed.
            var wrnErr = this.Error ?? new Error();

            foreach (var writeResult in segmentResult.WriteResults) {
                this.WriteResults[this.indexToWrite] = writeResult;
                this.indexToWrite++;

                if (writeResult.Success) {
                    szTemp++;
                } else if (this.Success) {
                    wrnErr = writeResult.Error;
                    this.Success = false;
                } else if (!wrnErr.Equals(writeResult.Error)) {
                    // Two failed writes with unequal errors replace the aggregate error with this
                    // fixed code.
                    wrnErr = new Error { ErrorCode = 0xDDE10FFF, ErrorClass = ErrClassSoltano };
                }
            }

            // E.g. a segment of success, failure E1, failure E2 first gets the unequal-errors
            // code, which this then replaces because one write in the segment succeeded.
            if ((this.Success == false) && (szTemp > 0)) {
                wrnErr = new Error { ErrorCode = 0xDDE0000F, ErrorClass = ErrClassSoltano };
            }

            if (this.Success == false) {
                this.Error = wrnErr;
            }

            return this.indexToWrite;
        }

        internal WriteParametersResult GetResults() => this;
    }
}
