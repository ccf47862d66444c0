/*
 * Holds the send clock and reduction ratio lists for a device access point. It fills them either
 * from GSDML application relations or from a versioned struct parameter. The constructor sets
 * defaults, and either Init overload then replaces some or all of them. The GSDML path reads the
 * interface submodule's application relations first and falls back to the access point's obsolete
 * ones. The struct path turns bit masks into value lists through GetReductionValues.
 */
using PELTELOR.ElreVia.ProfinetIO.Import;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{    
    internal class TimingProperties
    {
        internal ushort[] SendClockValues { get; set; }

        internal ushort[] ReductionValues { get; set; }

        internal ushort[] ReductionPow2Values { get; set; }

        internal ushort[] ReductionNonPow2Values { get; set; }

        internal ushort PreferredSendClock { get; set; }

        internal TimingProperties()
        {            
            // Defaults are the powers of two from 1 to 512 and a send clock of 32; they remain in
            // place if Init finds no matching data.
            ReductionValues = new ushort[] { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512 };
            SendClockValues = new ushort[] { 32 };
        }

        /// <summary>
        ///Initialize timing properties from <see cref="ApplicationRelationsTTimingProperties"/> of gsdml file
        /// </summary>
        internal bool Init(DeviceAccessPointItemT dapItem)
        {
            // The interface submodule's relations take precedence; the obsolete access-point-level
            // relations are read only when this returns null.
            ApplicationRelationsT applRel = this.GetApplicationRelations(dapItem);
            if (applRel != null)
            {
                ApplicationRelationsTTimingProperties timingProps = applRel.TimingProperties;
                if (timingProps != null)
                {
                    // Each entry of the SendClock text is converted with UInt16.Parse, so a
                    // non-numeric or out-of-range entry throws out of Init.
                    SendClockValues = Primitives.ReadValueList(timingProps.SendClock, s => { return UInt16.Parse(s); });
                }
                else
                {
                    SendClockValues = new ushort[] { 32 };
                }

                // The full power-of-two list is restored when neither ReductionRatio nor
                // ReductionRatioPow2 is given; PreferredSendClock is then left at its previous
                // value.
                if (timingProps == null || (string.IsNullOrEmpty(timingProps.ReductionRatio) && string.IsNullOrEmpty(timingProps.ReductionRatioPow2)))
                {
                   ReductionValues = new ushort[] { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512 };
                }
                else
                {
                    if (!string.IsNullOrEmpty(timingProps.ReductionRatio))
                    {
                        ReductionValues = Primitives.ReadValueList<ushort>(timingProps.ReductionRatio, rr => { return UInt16.Parse(rr); });
                    }
                    else
                    {
                        // With only ReductionRatioPow2 present, the general list is emptied so the
                        // constructor's defaults do not linger beside the power-of-two list.
                        ReductionValues = new ushort[] { }; // must not be null
                    }
                    if (!string.IsNullOrEmpty(timingProps.ReductionRatioPow2))
                    {
                        // When absent, ReductionPow2Values keeps its previous value, which is null
                        // after construction.
                        ReductionPow2Values = Primitives.ReadValueList<ushort>(timingProps.ReductionRatioPow2, rr => { return UInt16.Parse(rr); });
                    }
                    // The Specified flag separates an absent attribute from an explicit value;
                    // without it, the property stays 0 or its earlier value.
                    if (timingProps.PreferredSendClockSpecified)
                    {
                        PreferredSendClock = timingProps.PreferredSendClock;
                    }
                }
            }
            else
            {
                ApplicationRelationsObsoleteT applRel2 = GetObsoleteApplicationRelations(dapItem);
                if (applRel2 != null)
                {
                    ApplicationRelationsObsoleteTTimingProperties timingProps = applRel2.TimingProperties;
                    if (timingProps != null)
                    {
                        SendClockValues = Primitives.ReadValueList<ushort>(timingProps.SendClock, s => { return UInt16.Parse(s); });
                    }
                    else
                    {
                        SendClockValues = new ushort[] { 32 };
                    }
                    // The null-conditional covers missing timing properties; ReductionValues then
                    // keeps its current list, and no power-of-two list or preferred send clock is
                    // read on this path.
                    if (!string.IsNullOrEmpty(timingProps?.ReductionRatio))
                    {
                        ReductionValues = Primitives.ReadValueList<ushort>(timingProps.ReductionRatio, rr => { return UInt16.Parse(rr); });
                    }
                }
            }
            // Returns true even when neither kind of application relations was found.
            return true;
        }

        internal bool Init(StructParameter timingParam)
        {
            // Versions below 1 are rejected: no property changes and the method returns false.
            uint version = timingParam.ReadNumber<uint>("structVersion");
            if (version >= 1)
            {
                ushort reductionRatio = timingParam.ReadNumber<ushort>("ReductionRatio");
                ReductionValues = GetReductionValues(reductionRatio);
                ushort reductionRatioPow2 = timingParam.ReadNumber<ushort>("ReductionRatioPow2");
                ReductionPow2Values = GetReductionValues(reductionRatioPow2);
                ushort reductionRatioNonPow2 = timingParam.ReadNumber<ushort>("ReductionRatioNonPow2");
                ReductionNonPow2Values = GetReductionValues(reductionRatioNonPow2);
                PreferredSendClock = timingParam.ReadNumber<ushort>("PreferredSendClock");
                ushort sendClockCnt = timingParam.ReadNumber<ushort>("SendClockCount");
                // The SendClock array is taken as read from the struct parameter.
                SendClockValues = (ushort[])timingParam.ReadArray<ushort>("SendClock");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decodes a 16-bit mask into the powers of two whose bits are set, in ascending order; for
        /// example, 21 (bits 0, 2 and 4) gives {1, 4, 16}, and 0 gives an empty array.
        /// </summary>
        private static ushort[] GetReductionValues(ushort reduction)
        {
            List<ushort> reductionList = new List<ushort>();
            for (int i = 0; i < 16; i++)
            {
                ushort value = (ushort)(1 << i);
                if ((reduction & value) > 0)
                {
                    reductionList.Add(value);
                }
            }
            return reductionList.ToArray();
        }

        protected ApplicationRelationsObsoleteT GetObsoleteApplicationRelations(DeviceAccessPointItemT dapItem)
        {
            if (dapItem != null)
            {
                return dapItem.ApplicationRelations;
            }
            return null;
        }

        protected ApplicationRelationsT GetApplicationRelations(DeviceAccessPointItemT dapItem)
        {
            // Every link in the chain is checked, so a missing list or interface submodule yields
            // null and Init falls back to the obsolete relations.
            if (dapItem != null &&
                dapItem.SystemDefinedSubmoduleList != null &&
                dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem != null)
            {
                return dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem.ApplicationRelations;
            }
            return null;
        }
    }
}
