/*
 * Builds the menu entries of an EtherCAT I/O slice device description from its array of module
 * descriptions. Each menu method walks the whole array on its own and parses each module's numeric
 * encoded type. It uses the module's position to pick an object index (0x6000, 0x7000 or 0x3100
 * plus slot minus one), probes subindexes with HasIndexParameter, and registers each one found
 * through CreateMenuEntry under a group id from 1 to 7. The type tables at the end (IsDigital,
 * IsAnalog, IsInput, IsOutput, IsCounter) and the switches inside the methods decide which modules
 * reach which group. The methods share no fields, so each keeps its own running counters.
 */
using Lanrovel.Engineering.DeviceStrategies.Strategies.Properties;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    /// <summary>
    /// Strategy for the MDC_CiA401_ID Extension slice device strategy
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "No need for cleaning methods")]
    public class IdExtSliceIOEtherCAT : IdExtSliceIO
    {
        /// <summary>
        /// Creates the digital input menu.
        /// </summary>
        /// <param name="deviceDescription">The device description.</param>
        /// <param name="deviceModuleDescriptions">The device module descriptions.</param>
        internal override void CreateDigitalInputMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Channel number used in the digital input labels and as the menu index. It advances
            // once per digital input module, so every subindex of one module carries the same
            // number.
            int di = 1;
            // Position of the module among entries that have a usable identity. Slot 1 maps to
            // index 0x6000, slot 2 to 0x6001, and so on.
            int menuSlot = 0;
            List<IdExtSliceIO.IndexParameterValue> indexParameterValues = new List<IdExtSliceIO.IndexParameterValue>();
            foreach (var device in deviceModuleDescriptions)
            {
                int subindex = 1;
                indexParameterValues.Clear();
                // Entries with no identity or encoded type are skipped before menuSlot is
                // advanced, so in this method they take no slot number.
                if ((device != null) && (device.Identity != null) && (device.Identity.EncodedType != null))
                {
                    // Parsing uses the invariant culture. Text that is not a plain integer, or is
                    // out of range, throws FormatException or OverflowException and ends the whole
                    // menu build.
                    int type = int.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture);

                    // The slot advances before the type test, so analog, counter and other parsed
                    // modules also use up a slot. With modules [analog, DI, DI], the two DI
                    // modules are probed at 0x6001 and 0x6002.
                    menuSlot++;

                    if (this.IsDigital(type))
                    {
                        if (this.IsInput(type))
                        {
                            // Probes subindexes from 1 upward until the first one the description
                            // lacks. A gap therefore ends the scan, and later subindexes of that
                            // module are not listed.
                            while (deviceDescription.HasIndexParameter(0x6000 + menuSlot - 1, subindex))
                            {
                                // Group id 1 is used for digital inputs. The label and the menu
                                // index both use di, while index and subindex point the entry at
                                // the object found by the probe.
                                deviceDescription.CreateMenuEntry(Resources.DigitalInput, 1, string.Format(CultureSettings.RegionalSettings, Resources.DigitalInputChannel, di), di, 0x6000 + (menuSlot - 1), subindex);

                                subindex++;
                            }

                            // This runs for every digital input module, even one whose first
                            // subindex was missing, so such a module still uses up a channel
                            // number.
                            di++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the digital output menu.
        /// </summary>
        /// <param name="deviceDescription">The device description.</param>
        /// <param name="deviceModuleDescriptions">The device module descriptions.</param>
        internal override void CreateDigitalOutputMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Channel number for digital output labels. Like di, it advances once per digital
            // output module rather than per subindex.
            int DO = 1;
            // Slot counter matching the one in the digital input menu. Outputs are looked up from
            // 0x7000 instead of 0x6000.
            int menuSlot = 0;
            List<IdExtSliceIO.IndexParameterValue> indexParameterValues = new List<IdExtSliceIO.IndexParameterValue>();
            foreach (var device in deviceModuleDescriptions)
            {
                int subindex = 1;
                indexParameterValues.Clear();

                if ((device != null) && (device.Identity != null) && (device.Identity.EncodedType != null))
                {
                    int type = int.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture);

                    // Counted for every parsed module, so an output module in the third parsed
                    // position is probed at 0x7002.
                    menuSlot++;

                    if (this.IsDigital(type))
                    {
                        if (this.IsOutput(type))
                        {
                            // Scans the output object of this slot from subindex 1 until the first
                            // missing subindex.
                            while (deviceDescription.HasIndexParameter(0x7000 + menuSlot - 1, subindex))
                            {
                                // Group id 2 is used for digital outputs. Every subindex of the
                                // module shares the channel number DO.
                                deviceDescription.CreateMenuEntry(Resources.DigitalOutput, 2, string.Format(CultureSettings.RegionalSettings, Resources.DigitalOutputChannel, DO), DO, 0x7000 + menuSlot - 1, subindex);
                                subindex++;
                            }

                            // Advanced once per digital output module, after all of its subindexes
                            // have been listed.
                            DO++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the analog input menu.
        /// </summary>
        /// <param name="deviceDescription">The device description.</param>
        /// <param name="deviceModuleDescriptions">The device module descriptions.</param>
        internal override void CreateAnalogInputMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Unlike the digital counters, AI advances per listed subindex, so each analog entry
            // gets its own channel number.
            int AI = 1;
            int subindex = 1;
            // Counts parsed modules only; null entries or entries without a type take no slot.
            int menuSlot = 0;
            List<IdExtSliceIO.IndexParameterValue> indexParameterValues = new List<IdExtSliceIO.IndexParameterValue>();
            foreach (var device in deviceModuleDescriptions)
            {
                subindex = 1;
                indexParameterValues.Clear();

                if ((device != null) && (device.Identity != null) && (device.Identity.EncodedType != null))
                {
                    int type = int.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture);

                    menuSlot++;

                    // Both tests must hold. Every code in IsAnalog also appears in exactly one of
                    // IsInput or IsOutput, and that decides the direction.
                    if (this.IsAnalog(type) && this.IsInput(type))
                    {
                        // Probes the input object of this slot from subindex 1 until the first
                        // missing subindex.
                        while (deviceDescription.HasIndexParameter(0x6000 + menuSlot - 1, subindex))
                        {
                            // Group id 3 is used for analog inputs.
                            deviceDescription.CreateMenuEntry(Resources.AnalogInput, 3, string.Format(CultureSettings.RegionalSettings, Resources.AnalogInputChannel, AI), AI, 0x6000 + menuSlot - 1, subindex);
                            // With two analog input modules holding 4 and 2 subindexes, the
                            // channels come out as 1 to 4 for the first module and 5 to 6 for the
                            // second.
                            AI++;
                            subindex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the analog output menu.
        /// </summary>
        /// <param name="deviceDescription">The device description.</param>
        /// <param name="deviceModuleDescriptions">The device module descriptions.</param>
        internal override void CreateAnalogOutputMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Per-entry channel number for analog outputs, counted across all analog output
            // modules and starting at 1.
            int AO = 1;
            int subindex = 1;
            int menuSlot = 0;
            List<IdExtSliceIO.IndexParameterValue> indexParameterValues = new List<IdExtSliceIO.IndexParameterValue>();
            foreach (var device in deviceModuleDescriptions)
            {
                subindex = 1;
                indexParameterValues.Clear();

                if ((device != null) && (device.Identity != null) && (device.Identity.EncodedType != null))
                {
                    int type = int.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture);

                    menuSlot++;

                    // Selects modules whose code is in both IsAnalog and IsOutput.
                    if (this.IsAnalog(type) && this.IsOutput(type))
                    {
                        // Reads the output object at 0x7000 plus slot minus one, from subindex 1
                        // until the first gap.
                        while (deviceDescription.HasIndexParameter(0x7000 + menuSlot - 1, subindex))
                        {
                            // Group id 4 is used for analog outputs, and AO is both the label
                            // number and the menu index.
                            deviceDescription.CreateMenuEntry(Resources.AnalogOutput, 4, string.Format(CultureSettings.RegionalSettings, Resources.AnalogOutputChannel, AO), AO, 0x7000 + menuSlot - 1, subindex);
                            AO++;
                            subindex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the counter menu.
        /// </summary>
        /// <param name="deviceDescription">The device description.</param>
        /// <param name="deviceModuleDescriptions">The device module descriptions.</param>
        public override void CreateCounterMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Reset to null for each module; it stays null when the type has no case below, and
            // the module then gets no counter entries.
            CounterModuleDetail counterModuleDetail = null;
            int index;
            int idxOut;
            int subIndex;
            // Counter channel number shared by the labels and menu indexes. It runs across all
            // counter modules starting at 1, and advances once per channel.
            int menuIndex = 1;
            // Holds the entries collected for the current channel and is emptied after they are
            // registered.
            List<IdExtSliceIO.IndexParameterValue> indexParameterValues = new List<IdExtSliceIO.IndexParameterValue>();
            int menuSlot = 0;
            foreach (var device in deviceModuleDescriptions)
            {
                counterModuleDetail = null;
                subIndex = 1;
                indexParameterValues.Clear();
                // Here the slot advances before the identity check, so a null or untyped entry
                // still uses up a slot position. The digital and analog menus do not count such
                // entries.
                menuSlot++;
                if ((device != null) && (device.Identity != null) && (device.Identity.EncodedType != null))
                {
                    int type = int.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture);

                       // Maps five counter type codes to a channel count and to how many entries
                       // per channel sit under the input object and the output object.
                       switch (type)
                    {
                        case 146880512:
                            counterModuleDetail = new CounterModuleDetail() { NumberOfChannel = 1, NumberofDistinctEntries6000 = 4, NumberofDistinctEntries7000 = 3 };
                            break;
                        case 147011594:
                            counterModuleDetail = new CounterModuleDetail() { NumberOfChannel = 2, NumberofDistinctEntries6000 = 2, NumberofDistinctEntries7000 = 2 };
                            break;
                        case 146946049:
                            counterModuleDetail = new CounterModuleDetail() { NumberOfChannel = 1, NumberofDistinctEntries6000 = 3, NumberofDistinctEntries7000 = 3 };
                            break;
                        case 147077259:
                            counterModuleDetail = new CounterModuleDetail() { NumberOfChannel = 2, NumberofDistinctEntries6000 = 2, NumberofDistinctEntries7000 = 1 };
                            break;
                        case 163674112:
                            counterModuleDetail = new CounterModuleDetail() { NumberOfChannel = 1, NumberofDistinctEntries6000 = 2, NumberofDistinctEntries7000 = 0 };
                            break;
                    }

                    if (counterModuleDetail != null)
                    {
                        // Input object of this slot, for example 0x6004 for the fifth array
                        // position.
                        index = 0x6000 + menuSlot - 1;
                        // Output object of the same slot, at the matching offset from 0x7000.
                        idxOut = 0x7000 + menuSlot - 1;

                        // The outer loop runs per channel, so each channel gets its own menu
                        // number.
                        for (int channel = 1; channel <= counterModuleDetail.NumberOfChannel; channel++)
                        {
                            for (int j = 0; j < counterModuleDetail.NumberofDistinctEntries6000; j++)
                            {
                                // Subindexes are interleaved by channel. With 2 channels and 2
                                // entries, channel 1 gets subindexes 1 and 3, and channel 2 gets 2
                                // and 4.
                                subIndex = (j * counterModuleDetail.NumberOfChannel) + channel;
                                // A computed subindex that the description lacks is skipped
                                // without ending the loop, unlike the scans that stop at the first
                                // gap.
                                if (deviceDescription.HasIndexParameter(index, subIndex))
                                {
                                    indexParameterValues.Add(new IdExtSliceIO.IndexParameterValue(index, subIndex));
                                }
                            }

                            // Uses the same interleaving on the output object. When
                            // NumberofDistinctEntries7000 is 0, no output entries are probed.
                            for (int j = 0; j < counterModuleDetail.NumberofDistinctEntries7000; j++)
                            {
                                subIndex = (j * counterModuleDetail.NumberOfChannel) + channel;
                                if (deviceDescription.HasIndexParameter(idxOut, subIndex))
                                {
                                    indexParameterValues.Add(new IdExtSliceIO.IndexParameterValue(idxOut, subIndex));
                                }
                            }

                            // Every entry collected for this channel is listed under the same
                            // label and menu index, with input entries before output entries.
                            foreach (IdExtSliceIO.IndexParameterValue iv in indexParameterValues)
                            {
                                deviceDescription.CreateMenuEntry(Resources.FunctionCounter, 5, string.Format(CultureSettings.RegionalSettings, Resources.CounterChannel, menuIndex), menuIndex, iv.Index, iv.SubIndex);
                            }
                            // Emptied so that the next channel does not list this channel's
                            // entries again.
                            indexParameterValues.Clear();

                            // Advances even when no entry was found for the channel, so numbering
                            // follows the channel count.
                            menuIndex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the technology modules menu.
        /// </summary>
        /// <param name="deviceDescription">The device description.</param>
        /// <param name="deviceModuleDescriptions">The device module descriptions.</param>
        internal override void CreateTechnologyModulesMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Group caption shared by every technology module entry.
            string technologyModuleNodeName = Resources.TechnologyModule;
            string technologyModuleName = string.Empty;
            // Counts the recognised technology modules and is appended to each module's name. The
            // first module found becomes number 1.
            int menuIndex = 0;
            List<IdExtSliceIO.IndexParameterValue> indexParameterValues = new List<IdExtSliceIO.IndexParameterValue>();
            int subIndex;
            int menuSlot = 0;
            // Menu index that runs across every entry of every technology module, starting at 0
            // and advancing once per entry.
            int technologyMenuIndex = 0;
            foreach (var device in deviceModuleDescriptions)
            {
                // An empty name means the type is not a technology module, and the module is
                // skipped below.
                technologyModuleName = string.Empty;
                subIndex = 1;
                // The slot advances for every array entry, including null or untyped ones.
                menuSlot++;
                indexParameterValues.Clear();
                if ((device != null) && (device.Identity != null) && (device.Identity.EncodedType != null))
                {
                    // Each case formats the module text with a type-specific name and appends the
                    // running module number. Two codes each lead to the RS232 name and to the
                    // RS485 name.
                    switch (int.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture))
                    {
                        case 151079040:
                            technologyModuleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.DO2PWM);
                            menuIndex++;
                            // For the second recognised technology module, the name becomes the
                            // formatted module text followed by a space and "2".
                            technologyModuleName = technologyModuleName + " " + menuIndex.ToString(CultureSettings.RegionalSettings);
                            break;

                        case 167844879:
                        case 234948352:
                            technologyModuleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.RS232);
                            menuIndex++;
                            technologyModuleName = technologyModuleName + " " + menuIndex.ToString(CultureSettings.RegionalSettings);
                            break;

                        case 172039199:
                        case 239146752:
                            technologyModuleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.RS485);
                            menuIndex++;
                            technologyModuleName = technologyModuleName + " " + menuIndex.ToString(CultureSettings.RegionalSettings);
                            break;

                        case 251742145:
                            technologyModuleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.ModuleString);
                            menuIndex++;
                            technologyModuleName = technologyModuleName + " " + menuIndex.ToString(CultureSettings.RegionalSettings);
                            break;

                        case 251873218:
                            technologyModuleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.DI4TimeStamp);
                            menuIndex++;
                            technologyModuleName = technologyModuleName + " " + menuIndex.ToString(CultureSettings.RegionalSettings);
                            break;

                        case 255940577:
                            technologyModuleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.Timestamp2);
                            menuIndex++;
                            technologyModuleName = technologyModuleName + " " + menuIndex.ToString(CultureSettings.RegionalSettings);
                            break;

                        case 256071650:
                            technologyModuleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.DO4Timestamp);
                            menuIndex++;
                            technologyModuleName = technologyModuleName + " " + menuIndex.ToString(CultureSettings.RegionalSettings);
                            break;
                    }

                    if (!string.IsNullOrEmpty(technologyModuleName))
                    {
                        // Collects the input object of this slot from subindex 1 up to the first
                        // missing subindex.
                        while (deviceDescription.HasIndexParameter(0x6000 + menuSlot - 1, subIndex))
                        {
                            IdExtSliceIO.IndexParameterValue iv = new IdExtSliceIO.IndexParameterValue(0x6000 + menuSlot - 1, subIndex);
                            indexParameterValues.Add(iv);
                            subIndex++;
                        }

                        // Reset so the output scan also starts at subindex 1.
                        subIndex = 1;
                        // Collects the output object at the matching 0x7000 offset. Its entries
                        // are listed after the input ones.
                        while (deviceDescription.HasIndexParameter(0x7000 + menuSlot - 1, subIndex))
                        {
                            IdExtSliceIO.IndexParameterValue iv = new IdExtSliceIO.IndexParameterValue(0x7000 + menuSlot - 1, subIndex);
                            indexParameterValues.Add(iv);
                            subIndex++;
                        }

                        foreach (IdExtSliceIO.IndexParameterValue iv in indexParameterValues)
                        {
                            // Group id 6 is used here. All entries of one module share its name
                            // but each gets its own technologyMenuIndex.
                            deviceDescription.CreateMenuEntry(technologyModuleNodeName, 6, technologyModuleName, technologyMenuIndex, iv.Index, iv.SubIndex);
                            technologyMenuIndex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the module configuration menu.
        /// </summary>
        /// <param name="deviceDescription">The device description.</param>
        /// <param name="deviceModuleDescriptions">The device module descriptions.</param>
        public override void CreateModuleConfigurationMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Group caption shared by every module configuration entry.
            string moduleConfigurationName = Resources.ModuleConfiguration;
            string slotDeviceDescription = string.Empty;
            string moduleName = string.Empty;
            List<IdExtSliceIO.IndexParameterValue> indexParameterValues = new List<IdExtSliceIO.IndexParameterValue>();
            int subIndex;
            int menuSlot = 0;
            // Menu index shared across all configuration entries of all modules, starting at 0.
            int menuIndex = 0;
            foreach (var device in deviceModuleDescriptions)
            {
                // An empty description marks a module that gets no configuration entries.
                slotDeviceDescription = string.Empty;
                subIndex = 1;
                // The slot advances for every array entry, so the slot number in the label is the
                // array position starting at 1.
                menuSlot++;
                indexParameterValues.Clear();
                if ((device != null) && (device.Identity != null) && (device.Identity.EncodedType != null))
                {
                    int type = int.Parse(device.Identity.EncodedType, CultureInfo.InvariantCulture);
                    // The module's display name is formatted into the slot label together with the
                    // slot number.
                    moduleName = device.DisplayName;

                    // The checks run in order and the first match wins, so a code found in
                    // IsAnalog is never checked against the later cases.
                    if (this.IsAnalog(type))
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotAnalogModule, menuSlot, moduleName);
                    }
                    else if (this.IsCounter(type))
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotCounterModule, menuSlot, moduleName);
                    }
                    else if (type == 151079040)
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO2PWM, menuSlot, moduleName);
                    }
                    else if (type == 234948352 || type == 167844879)
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotRS232, menuSlot, moduleName);
                    }
                    else if (type == 172039199 || type == 239146752)
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotRS485, menuSlot, moduleName);
                    }
                    else if (type == 251742145)
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotDI2TimeStamp, menuSlot, moduleName);
                    }
                    else if (type == 251873218)
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotDI2TimeStamp, menuSlot, moduleName);
                    }
                    else if (type == 1187649)
                    {
                        // This format call gets a fourth argument of 8 in addition to slot and
                        // name. The same code is also in IsDigital and IsInput, so the module gets
                        // digital input entries as well.
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotDI24VDiagnose, menuSlot, moduleName, 8);
                    }
                    else if (type == 255940577)
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO2TimeStamp, menuSlot, moduleName);
                    }
                    else if (type == 256071650)
                    {
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO4TimeStamp, menuSlot, moduleName);
                    }
                    else if (type == 18034504)
                    {
                        // This format call also gets the extra argument 8. The code is in
                        // IsDigital and IsOutput, so the module appears in the digital output menu
                        // too.
                        slotDeviceDescription = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO24VDiagnose, menuSlot, moduleName, 8);
                    }

                    if (!string.IsNullOrEmpty(slotDeviceDescription))
                    {
                        // Configuration objects sit at 0x3100 plus slot minus one, so the third
                        // slot reads 0x3102. Subindexes are probed from 1 up to the first gap.
                        while (deviceDescription.HasIndexParameter(0x3100 + menuSlot - 1, subIndex))
                        {
                            IdExtSliceIO.IndexParameterValue iv = new IdExtSliceIO.IndexParameterValue(0x3100 + menuSlot - 1, subIndex);
                            indexParameterValues.Add(iv);
                            subIndex++;
                        }

                        foreach (IdExtSliceIO.IndexParameterValue iv in indexParameterValues)
                        {
                            // Group id 7 is used here. The postfix increment gives the first entry
                            // index 0 and carries the count on across modules.
                            deviceDescription.CreateMenuEntry(moduleConfigurationName, 7, slotDeviceDescription, menuIndex++, iv.Index, iv.SubIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether is analog device or not.
        /// </summary>
        /// <param name="type"> Type to check.</param>
        /// <returns>
        /// yes - if this device is analog I/O module
        /// no - if this device is digital I/O module
        /// </returns>
        protected virtual bool IsAnalog(int type)
        {
            // Returns true only for the listed codes. Each of them also appears in IsInput or
            // IsOutput, but none in both, which sets the direction of an analog module.
            switch (type)
            {
                case 67179971:
                case 67245507:
                case 67310915:
                case 67376580:
                case 67442116:
                case 67507524:
                case 67573187:
                case 67835203:
                case 67900739:
                case 67966276:
                case 68031812:
                case 68097347:
                case 68228419:
                case 68293956:
                case 83961304:
                case 84026840:
                case 84092384:
                case 84157920:
                case 84551136:
                case 84616664:
                case 138483721:
                case 142878848:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether is counter device or not.
        /// </summary>
        /// <param name="type"> Type to check.</param>
        /// <returns>
        /// yes - if this device is counter I/O module
        /// no - if this device is not counter I/O module
        /// </returns>
        protected virtual bool IsCounter(int type)
        {
            // Six codes count as counters for the module configuration labels. Five of them have
            // cases in the counter menu switch, so 142682240 gets a configuration label but no
            // counter menu entries.
            switch (type)
            {
                case 142682240:
                case 146880512:
                case 146946049:
                case 147011594:
                case 147077259:
                case 163674112:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether is input device or not.
        /// </summary>
        /// <param name="type"> Type to check.</param>
        /// <returns>
        /// yes - if the device is input module
        /// no - if the device is not input module
        /// </returns>
        protected virtual bool IsInput(int type)
        {
            // Lists the digital input codes, which are the first nine and are shared with
            // IsDigital, together with the analog input codes shared with IsAnalog. No code here
            // appears in IsOutput.
            switch (type)
            {
                case 106370:
                case 171906:
                case 237444:
                case 302980:
                case 368577:
                case 499649:
                case 565124:
                case 1187649:
                case 1286081:
                case 67179971:
                case 67245507:
                case 67310915:
                case 67376580:
                case 67442116:
                case 67507524:
                case 67573187:
                case 67835203:
                case 67900739:
                case 67966276:
                case 68031812:
                case 68097347:
                case 68228419:
                case 68293956:
                case 138483721:
                case 142878848:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether is digital I/O or not.
        /// </summary>
        /// <param name="type">Type to check.</param>
        /// <returns>
        /// true - if this is digital I/O
        /// false - if this is not digital
        /// </returns>
        protected virtual bool IsDigital(int type)
        {
            // Nine input codes and ten output codes. None of them is in IsAnalog, so a module
            // never reaches both a digital menu and an analog menu.
            switch (type)
            {
                case 106370:
                case 171906:
                case 237444:
                case 302980:
                case 368577:
                case 499649:
                case 565124:
                case 1187649:
                case 1286081:
                case 16887696:
                case 16953232:
                case 17018768:
                case 17084320:
                case 17149856:
                case 17215432:
                case 17280968:
                case 17346464:
                case 17411984:
                case 18034504:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether is output device or not.
        /// </summary>
        /// <param name="type">Type to check.</param>
        /// <returns>
        /// yes - if this device is output I/O module
        /// no - if this device is not output I/O module
        /// </returns>
        protected virtual bool IsOutput(int type)
        {
            // The first ten codes are the digital outputs from IsDigital, and the remaining six
            // are the analog outputs from IsAnalog.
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
                case 18034504:
                case 83961304:
                case 84026840:
                case 84092384:
                case 84157920:
                case 84551136:
                case 84616664:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Counter Module Details
    /// </summary>
    public class CounterModuleDetail
    {
        /// <summary>
        /// Number of counter channels. It drives the channel loop and is the stride between one
        /// channel's subindexes, so 2 channels give the steps 1, 3, 5.
        /// </summary>
        public int NumberOfChannel { get; set; }

        /// <summary>
        /// Entries per channel probed under the 0x6000-based input object.
        /// </summary>
        public int NumberofDistinctEntries6000 { get; set; }

        /// <summary>
        /// Entries per channel probed under the 0x7000-based output object. Zero means the module
        /// lists input entries only.
        /// </summary>
        public int NumberofDistinctEntries7000 { get; set; }
    }
}
