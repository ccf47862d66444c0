/*
 * Carries the outcome of one download command: its command number, error flag and object,
 * completion flag and numeric result.
 */
using System;

namespace Lanrovel.Engineering.StrategyLibrary.Downloads
{
    public class ChainCommandResult
    {
        public int DownloadCmd { get; set; }
        public bool HasError { get; set; }
        public bool Done { get; set; }
        public Object ErrorObject { get; set; }
        public UInt32 Result { get; set; }
    }
}
