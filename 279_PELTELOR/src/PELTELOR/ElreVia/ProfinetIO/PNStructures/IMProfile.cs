/*
 * Plain holder for a profile name with an ID and an end ID.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class IMProfile
    {
        internal uint ID;
        internal uint EndID;
        internal string ProfileName;
    }
}
