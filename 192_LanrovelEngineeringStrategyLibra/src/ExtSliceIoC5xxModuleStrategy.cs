/*
 * Classifies I/O slice modules by their numeric encoded type and builds device menu entries for a
 * row of such modules. The four Is* predicates are fixed lookup tables, and one type may satisfy
 * more than one of them. CreateCounterMenu and CreateModuleConfigurationMenu both walk the module
 * array in slot order. Each uses the slot position as an offset from a base object index
 * (0x6000/0x7000 or 0x3100) and adds a menu entry for each sub-index the device description
 * reports. The configuration menu uses the predicates to choose its label and the two range
 * helpers to decide which sub-indices to probe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Model.Device;
using static Lanrovel.Engineering.DeviceStrategies.Strategies.IdExtSliceIO;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// This Strategy is checking the existing modules for io module.
    /// </summary>
    [StrategyComponent()]
    public class ExtSliceIoC5xxModuleStrategy : IdExtSliceIOEtherCAT
    {
        /// <inheritdoc/>
        protected override bool IsAnalog(int type)
        {
            // Membership test on a fixed set of encoded types, and any value not listed counts as
            // not analog. Each of these types also appears in exactly one of IsInput or IsOutput,
            // so the predicates overlap on purpose.
            switch (type)
            {
                case 67179971:
                case 67245507:
                case 67310915:
                case 67376580:
                case 67442116:
                case 67507524:
                case 67835203:
                case 67900739:
                case 83961304:
                case 84026840:
                case 84092384:
                case 84157920:
                case 335746371:
                case 335942980:
                case 336270659:
                case 336336195:
                case 352396760:
                case 352462296:
                case 352527840:
                case 352593376:
                    return true;
                default:
                    return false;
            }
        }

        /// <inheritdoc/>
        protected override bool IsCounter(int type)
        {
            // Same lookup style for counter modules. The set matches exactly the types that
            // CreateCounterMenu gives a channel layout for.
            switch (type)
            {
                case 146880512:
                case 146946049:
                case 147011594:
                case 147077259:
                case 163674112:
                case 415315968:
                case 415381505:
                case 415447050:
                case 415512715:
                case 432109568:
                    return true;
                default:
                    return false;
            }
        }

        /// <inheritdoc/>
        protected override bool IsInput(int type)
        {
            // Two groups return true. The first holds types that are only inputs. The second
            // repeats those analog types from IsAnalog that are treated as inputs.
            switch (type)
            {
                case 106370:
                case 171906:
                case 237444:
                case 302980:
                case 368577:
                case 499649:
                case 565124:
                    return true;
                case 67179971:
                case 67245507:
                case 67310915:
                case 67376580:
                case 67442116:
                case 67507524:
                case 67835203:
                case 67900739:
                case 335746371:
                case 335942980:
                case 336270659:
                case 336336195:
                    return true;
                default:
                    return false;
            }
        }

        /// <inheritdoc/>
        protected override bool IsOutput(int type)
        {
            // The second group here holds the analog types that IsInput does not list. As a
            // result, every type IsAnalog accepts is either an input or an output, never both.
            switch (type)
            {
                case 16887696:
                case 16953232:
                case 17018768:
                case 17084320:
                case 17149856:
                case 17215432:
                case 17280968:
                case 17346464:
                case 17411984:
                case 83961304:
                case 84026840:
                case 84092384:
                case 84157920:
                case 352396760:
                case 352462296:
                case 352527840:
                case 352593376:
                    return true;
                default:
                    return false;
            }
        }

        /// <inheritdoc/>
        public override void CreateCounterMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            CounterModuleDetail moduleInfo = null;
            int idx;
            int subIdx;
            int subIdxOffset;
            // tileId is never reset between modules, so channel tiles are numbered 1, 2, 3 and
            // onward across the whole module row, one tile per counter channel.
            int tileId = 1;
            var tempList = new List<IndexParameterValue>();

            // instance is the 1-based slot number. It advances for every array element, null ones
            // included, so a module's object indices follow its array position.
            int instance = 0;
            foreach (var device in deviceModuleDescriptions)
            {
                moduleInfo = null;
                subIdxOffset = 1;
                tempList.Clear();
                ++instance;

                // Entries without an identity or encoded type are skipped, but they still use up a
                // slot number.
                if (device != null && null != device.Identity && null != device.Identity.EncodedType)
                {
                    // Int32.Parse throws on text that is not a decimal Int32, and that aborts the
                    // whole menu build.
                    var encodedType = Int32.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture);

                    // Each counter type gets its channel count and the number of per-channel
                    // entries to look for in the 0x6000 and 0x7000 objects. A zero count skips
                    // that object entirely.
                    switch (encodedType)
                    {
                        case 146880512:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x01, NumberofDistinctEntries6000 = 0x04, NumberofDistinctEntries7000 = 0x03 };
                            break;
                        case 147011594:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x02, NumberofDistinctEntries6000 = 0x02, NumberofDistinctEntries7000 = 0x02 };
                            break;
                        case 146946049:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x01, NumberofDistinctEntries6000 = 0x03, NumberofDistinctEntries7000 = 0x03 };
                            break;
                        case 147077259:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x02, NumberofDistinctEntries6000 = 0x02, NumberofDistinctEntries7000 = 0x01 };
                            break;
                        case 163674112:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x01, NumberofDistinctEntries6000 = 0x02, NumberofDistinctEntries7000 = 0x00 };
                            break;
                        case 415315968:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x01, NumberofDistinctEntries6000 = 0x01, NumberofDistinctEntries7000 = 0x00 };
                            break;
                        case 415447050:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x02, NumberofDistinctEntries6000 = 0x02, NumberofDistinctEntries7000 = 0x00 };
                            break;
                        case 415381505:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x01, NumberofDistinctEntries6000 = 0x01, NumberofDistinctEntries7000 = 0x00 };
                            break;
                        case 415512715:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x02, NumberofDistinctEntries6000 = 0x02, NumberofDistinctEntries7000 = 0x00 };
                            break;
                        case 432109568:
                            moduleInfo = new CounterModuleDetail
                            { NumberOfChannel = 0x01, NumberofDistinctEntries6000 = 0x01, NumberofDistinctEntries7000 = 0x00 };
                            break;
                        default:
                            break;
                    }

                    // Types without a layout here add nothing and leave tileId unchanged.
                    if (null != moduleInfo)
                    {
                        // Slot n uses objects 0x6000+n-1 and 0x7000+n-1, so the third slot reads
                        // 0x6002 and 0x7002. subIdxOffset holds that second object index.
                        idx = 0x6000 + instance - 1;
                        subIdxOffset = 0x7000 + instance - 1;

                        for (int channelId = 1; channelId <= moduleInfo.NumberOfChannel; ++channelId)
                        {
                            for (int i = 0; i < moduleInfo.NumberofDistinctEntries6000; ++i)
                            {
                                // Sub-indices are interleaved by channel: entry i of channel c
                                // sits at i*NumberOfChannel+c. With two channels and two entries,
                                // channel 1 gets sub-indices 1 and 3, and channel 2 gets 2 and 4.
                                // With one channel they are simply 1 to n.
                                subIdx = i * moduleInfo.NumberOfChannel + channelId;

                                // Only sub-indices the device description defines are collected,
                                // so gaps in the object dictionary are skipped without notice.
                                if (deviceDescription.HasIndexParameter(idx, subIdx))
                                {
                                    tempList.Add( new IndexParameterValue(idx, subIdx) );
                                }
                            }

                            // The 0x7000 object uses the same interleaving. Its entries are
                            // appended after the 0x6000 ones, so each tile lists them in that
                            // order.
                            for (int i = 0; i < moduleInfo.NumberofDistinctEntries7000; ++i)
                            {
                                subIdx = i * moduleInfo.NumberOfChannel + channelId;

                                if (deviceDescription.HasIndexParameter(subIdxOffset, subIdx))
                                {
                                    tempList.Add( new IndexParameterValue(subIdxOffset, subIdx) );
                                }
                            }


                            // Each collected parameter becomes one entry in the counter function
                            // group, and all entries of a channel share its tile id and label.
                            foreach (var obj in tempList)
                            {
                                deviceDescription.CreateMenuEntry(Resources.FunctionCounter,
                                       5,
                                       string.Format(CultureSettings.RegionalSettings, Resources.CounterChannel, tileId),
                                       tileId, obj.Index, obj.SubIndex);
                            }

                            // The list is cleared after each channel so entries do not carry over.
                            // tileId advances even when a channel found no parameters, which
                            // leaves that tile number unused.
                            tempList.Clear();
                            tileId++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sub-index where probing of a slot's 0x3100-range object starts. Types not
        /// listed start at 1.
        /// </summary>
        int GetFirstSubIndexFor0x3100(int type)
        {
            switch (type)
            {
                case 520177601:
                    return 3;
                case 335942980:
                    return 2;
                case 335746371:
                    return 2;
                case 336270659:
                case 336336195:
                    return 5;
                case 352396760:
                case 352462296:
                case 352527840:
                case 352593376:
                    return 2;
                case 415315968:
                case 415381505:
                case 415447050:
                case 415512715:
                case 432109568:
                    return 2;
                case 503383808:
                case 507582208:
                    return 4;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Returns the sub-index up to which the probe loop keeps going past missing entries. The
        /// default of -1 means there is no such bound, so the loop stops at the first missing
        /// sub-index.
        /// </summary>
        int GetLastSubIndexFor0x3100(int type)
        {
            switch (type)
            {
                case 520177601:
                    return 6;
                case 335942980:
                    return 20;
                case 335746371:
                    return 12;
                case 336336195:
                    return 9;
                case 336270659:
                    return 9;
                case 415315968:
                    return 15;
                case 415447050:
                    return 22;
                case 415381505:
                    return 12;
                case 432109568:
                    return 11;
                default:
                    return -1;
            }
        }


        /// <summary>
        /// Builds one configuration entry for each existing sub-index of every recognized module's
        /// 0x3100-range object. Each entry is labelled with the slot number and the module's
        /// display name.
        /// </summary>
        public override void CreateModuleConfigurationMenu(
            IMergeableDeviceDescription deviceDescription,
            IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            var menuText = Resources.ModuleConfiguration;
            string displayName = string.Empty;
            string moduleName = string.Empty;
            var tempList = new List<IndexParameterValue>();
            int firstSubIndex;

            // ix numbers the entries one after another across all modules. tileId in the counter
            // menu, by contrast, counts channels.
            int ix = 0;
            int instance = 0;
            foreach (var device in deviceModuleDescriptions)
            {
                // displayName is reset for each module, so an unrecognized type yields no entries
                // instead of reusing the previous module's label.
                displayName = string.Empty;
                firstSubIndex = 1;
                ++instance;
                tempList.Clear();

                if (device != null && null != device.Identity && null != device.Identity.EncodedType)
                {
                    var encodedType = Int32.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture);
                    moduleName = device.DisplayName;
                    firstSubIndex = GetFirstSubIndexFor0x3100(encodedType);
                    var maxIndex = GetLastSubIndexFor0x3100(encodedType);

                    // The first matching branch picks the label. Types that are not analog, not
                    // counter and not one of the listed special types get no configuration
                    // entries.
                    if (this.IsAnalog(encodedType))
                    {
                        displayName = string.Format(CultureSettings.RegionalSettings, Resources.SlotAnalogModule, instance, moduleName);
                    }
                    else if (this.IsCounter(encodedType))
                    {
                        displayName = string.Format(CultureSettings.RegionalSettings, Resources.SlotCounterModule, instance, moduleName);
                    }
                    else if (encodedType == 151079040 ||
                          encodedType == 419514496)
                    {
                        displayName = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO2PWM, instance, moduleName);
                    }
                    else if (encodedType == 234948352 ||
                                encodedType == 167844879 ||
                                encodedType == 503383808)
                    {
                        displayName = string.Format(CultureSettings.RegionalSettings, Resources.SlotRS232, instance, moduleName);
                    }
                    else if (encodedType == 172039199 ||
                                encodedType == 239146752 ||
                                encodedType == 507582208)
                    {
                        displayName = string.Format(CultureSettings.RegionalSettings, Resources.SlotRS485, instance, moduleName);
                    }
                    else if (encodedType == 251742145 ||
                                encodedType == 520177601)
                    {
                        displayName = string.Format(CultureSettings.RegionalSettings, Resources.SlotDI2TimeStamp, instance, moduleName);
                    }
                    else if (encodedType == 255940577 ||
                                encodedType == 524376033)
                    {
                        displayName = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO2TimeStamp, instance, moduleName);
                    }

                    // Both operands are strings, so != compares by value, and only a formatted
                    // label passes.
                    if (null != displayName && string.Empty != displayName)
                    {
                        // Probes sub-indices upward from firstSubIndex and collects each one that
                        // is present. A missing sub-index ends the scan only when there is no
                        // bound or the bound has already been passed. Example with first 2 and
                        // last 12: a missing 5 is skipped, a missing 12 is still passed over, and
                        // the scan ends at the first missing sub-index above 12.
                        while (true)
                        {
                            // 0x3100+instance-1 selects the slot's object, for example 0x3101 for
                            // the second slot.
                            if (deviceDescription.HasIndexParameter(0x3100 + instance - 1, firstSubIndex))
                            {
                                var idxPair = new IndexParameterValue(0x3100 + instance - 1, firstSubIndex);
                                tempList.Add(idxPair);
                            }
                            else if (maxIndex == -1 || firstSubIndex > maxIndex)
                            {
                                break;
                            }

                            firstSubIndex++;
                        }

                        foreach (var obj in tempList)
                        {
                            // ix++ gives each entry in group 7 its own running position across the
                            // whole module row.
                            deviceDescription.CreateMenuEntry(menuText,
                                7,
                                displayName,
                                ix++,
                                obj.Index, obj.SubIndex);
                        }
                    }
                }
            }
        }
    }
}
