/*
 * Mutable pair of display text and the integer cast of its ApplicationDataIndex, filled by
 * BinProgramData.
 */
using Lanrovel.Engineering.ApplicationData.Contracts.Model;

namespace Lanrovel.Implementations.ApplicationData {
    internal class ApplicationFileDisplayData : IApplicationFileDisplayData {
        public string DataText { get; set; }

        public int DataIndex { get; set; }
    }
}
