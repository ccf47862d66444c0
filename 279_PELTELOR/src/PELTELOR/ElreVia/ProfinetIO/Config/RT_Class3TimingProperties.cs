/*
 * Reads the RT class 3 timing values of a device access point into the inherited send clock and
 * reduction lists. CommunicationModel.Init creates and initializes it only when the device lists
 * RT_CLASS_3 among its RT classes. For class 3, CommunicationModel then offers these send clocks
 * and builds its reduction choices from ReductionValues plus ReductionPow2Values.
 */
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.GSDML;


namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Represents the timing properties for Real time class 3.
    /// </summary>
    internal class RT_Class3TimingProperties : TimingProperties
    {
        /// <summary>
        /// Initializes the communication model using the specified DeviceAccessPointItemT
        /// </summary>
        /// <param name="dapItem">The DeviceAccessPointItemT.</param>
        /// <returns>true if the data were successfully initialized</returns>
        internal bool Init(DeviceAccessPointItemT dapItem)
        {
            ApplicationRelationsT appRels = this.GetApplicationRelations(dapItem);
            // Without application relations, or without class 3 timings in them, no property is
            // set and the method returns false.
            if (appRels != null)
            {
                ApplicationRelationsTRT_Class3TimingProperties timings = appRels.RT_Class3TimingProperties;
                if (timings != null)
                {
                    // The parser passed in is ushort.Parse, which throws on text that is not a
                    // whole number from 0 to 65535.
                    this.SendClockValues = Primitives.ReadValueList<ushort>(timings.SendClock, s => ushort.Parse(s));
                    // With neither ratio list given, the reductions default to 1, 2, 4, 8 and 16,
                    // and the preferred send clock is not read.
                    if (string.IsNullOrEmpty(timings.ReductionRatio) && string.IsNullOrEmpty(timings.ReductionRatioPow2))
                    {
                        this.ReductionValues = new ushort[] {
                            1,
                            2,
                            4,
                            8,
                            16 };
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(timings.ReductionRatio))
                        {
                            this.ReductionValues = Primitives.ReadValueList<ushort>(timings.ReductionRatio, rr => ushort.Parse(rr));
                        }
                        else
                        {
                            // An empty array rather than null, so
                            // CommunicationModel.UpdateReductionValues can still copy it and then
                            // take reductions only from ReductionPow2Values, which it adds only
                            // for power-of-two send clocks.
                            this.ReductionValues = new ushort[] {};
                        }
                        if (!string.IsNullOrEmpty(timings.ReductionRatioPow2))
                        {
                            this.ReductionPow2Values = Primitives.ReadValueList<ushort>(timings.ReductionRatioPow2, rr => ushort.Parse(rr));
                        }
                        // The preferred send clock is copied only when the source marks it as
                        // specified.
                        if (timings.PreferredSendClockSpecified)
                        {
                            this.PreferredSendClock = timings.PreferredSendClock;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
