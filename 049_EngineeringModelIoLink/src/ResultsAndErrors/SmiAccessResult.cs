/*
 * Records the outcome of one access to an index and subindex: a result frame, an error, or both.
 */
using System;

namespace Engineering.Model.IoLink.ResultsAndErrors
{
    public class SmiAccessResult
    {
        public SmiAccessResult(ushort index, byte subIndex, IoLinkParameterCommunicationFrame resultFrame, SmiAccessError error)
        {
            Index = index;
            SubIndex = subIndex;

            // At least one of resultFrame and error must be given; both null throws
            // ArgumentNullException, while both set is accepted.
            if (resultFrame == null && error == null)
                throw new ArgumentNullException("resultFrame, error");

            ResultFrame = resultFrame;
            Error = error;
        }


        public ushort Index { get; }
        public byte SubIndex { get; }
        public IoLinkParameterCommunicationFrame ResultFrame { get; }
        public SmiAccessError Error { get; }
    }
}
