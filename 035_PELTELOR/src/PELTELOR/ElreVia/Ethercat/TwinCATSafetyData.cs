/*
 * A plain holder pairing a 16-bit index and a byte subindex with a raw data byte array.
 */
using System;

namespace PELTELOR.ElreVia.Ethercat
{
    class TwinCATSafetyData
    {
        public UInt16 usIndex;
        public byte bySubIndex;
        public byte[] byData;
    }
}
