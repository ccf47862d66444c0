/*
 * Builds configuration menu entries for the modules in an idExt I/O slice of an EtherCAT device.
 * Each Create*Menu method walks the module array in slot order, parses each module's EncodedType
 * as an integer type code, and picks which modules to handle, either through the IsDigital,
 * IsAnalog, IsInput, IsOutput and IsCounter lookup tables or through explicit type codes. The
 * object index it reads is derived from the module's slot position as a base plus position minus
 * one, and subindexes are probed with HasIndexParameter. Each parameter found becomes one
 * CreateMenuEntry call tagged with a fixed group number from 1 to 7. Every method keeps its
 * counters in locals that start fresh on each call, so nothing is carried over between menus
 * except what deviceDescription itself stores.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Provides methods to determine the parameters that belong to idExt I/O slice modules for EtherCAT devices
    /// </summary>
    [StrategyComponent]
    public class IdExtSliceIOEtherCAT : IdExtSliceIO
    {
        /// <summary>
        /// Creates the digital input menu
        /// </summary>
        /// <param name="deviceDescription">The device description object.</param>
        /// <param name="deviceModuleDescriptions">The array of device module description located in the idExt slice.</param>
        internal override void CreateDigitalInputMenu(IMergeableDeviceDescription deviceDescription,
                                          IDeviceModuleDescription[] deviceModuleDescriptions)
        {            
            // Channel number shown in the menu text; it advances once per digital input module
            // that is processed, so every subindex of one module is listed under the same channel
            // number.
            int instance = 1;
            // Slot position used to derive the object index. It advances only for modules that
            // pass the validity check below, so a null entry in the array does not shift the
            // indexes of later modules here, unlike the counter, technology and configuration
            // menus, which count every array element.
            int intanceIndex = 0;
            // Subindex being probed; reset to 1 for each module so that probing always starts at
            // subindex 1.
            int menucounter = 0;
            List<IndexParameterValue> foundParameters = new List<IndexParameterValue>();
            foreach (IDeviceModuleDescription moduleDescription in deviceModuleDescriptions)
            {
                menucounter = 1;
                // The list is cleared per module but nothing is added to it in this method.
                foundParameters.Clear();

                // check if module is valid
                if (moduleDescription != null &&
                    moduleDescription.Identity != null &&
                    moduleDescription.Identity.EncodedType != null)
                {
                    // int.Parse with the invariant culture throws FormatException for non-numeric
                    // text and OverflowException for values outside the int range; nothing here
                    // catches them, so such a module aborts the whole menu build.
                    int moduletype = int.Parse(moduleDescription.Identity.EncodedType, CultureInfo.InvariantCulture);
                    // The position advances before the type is classified, so analog, counter and
                    // technology modules still take up a slot and a later digital module at
                    // position 3 reads index 0x6002 regardless of what sits before it.
                    intanceIndex++;

                    if (IsDigital(moduletype))
                    {
                        // check if module has input signals
                        if (!IsInput(moduletype))
                        {
                            // Skipping here also skips instance++, so digital modules that are not
                            // inputs never use up a digital input channel number.
                            continue;
                        }

                        // Probes subindexes 1, 2, 3 and so on, and stops at the first one that is
                        // missing. For example, a module at position 2 with subindexes 1 to 8
                        // under 0x6001 yields 8 entries in group 1, all sharing one channel
                        // number; a module with no subindex 1 yields none but still advances
                        // instance.
                        while (deviceDescription.HasIndexParameter(0x6000 + intanceIndex - 1, menucounter))
                        {
                            // create menu entry for each parameter index + subindex pair
                            deviceDescription.CreateMenuEntry(Resources.DigitalInput,
                                1,
                                string.Format(CultureSettings.RegionalSettings, Resources.DigitalInputChannel, instance),
                                instance,
                                0x6000 + intanceIndex - 1,
                                menucounter);

                            menucounter++;
                        }

                        // One channel number per digital input module, counted only for modules
                        // that reached the probe loop.
                        instance++;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the digital output menu
        /// </summary>
        /// <param name="deviceDescription">The device description object.</param>
        /// <param name="deviceModuleDescriptions">The array of device module description located in the idExt slice.</param>
        internal override void CreateDigitalOutputMenu(IMergeableDeviceDescription deviceDescription,
                                          IDeviceModuleDescription[] deviceModuleDescriptions)
        {            
            // Output channel numbering starts at 1 independently of the digital input menu.
            int instance = 1;
            int intanceIndex = 0;
            int menucounter = 0;
            List<IndexParameterValue> foundParameters = new List<IndexParameterValue>();
            foreach (IDeviceModuleDescription moduleDescription in deviceModuleDescriptions)
            {
                menucounter = 1;
                foundParameters.Clear();

                // check if module is valid
                if (moduleDescription != null &&
                    moduleDescription.Identity != null &&
                    moduleDescription.Identity.EncodedType != null)
                {
                    int moduletype = int.Parse(moduleDescription.Identity.EncodedType, CultureInfo.InvariantCulture);
                    // Position counting matches CreateDigitalInputMenu, so the same module maps to
                    // 0x6000 + position - 1 there and 0x7000 + position - 1 here.
                    intanceIndex++;

                    if (IsDigital(moduletype))
                    {
                        // check if module has output signals
                        if (!IsOutput(moduletype))
                        {
                            // Non-output digital modules are skipped without consuming an output
                            // channel number.
                            continue;
                        }

                        // Same probe-until-gap scan as the input menu, but over the 0x7000-based
                        // index, with entries placed in group 2.
                        while (deviceDescription.HasIndexParameter(0x7000 + intanceIndex - 1, menucounter))
                        {
                            // create menu entry for each parameter index + subindex pair
                            deviceDescription.CreateMenuEntry(Resources.DigitalOutput,
                                2,
                                string.Format(CultureSettings.RegionalSettings, Resources.DigitalOutputChannel, instance),
                                instance,
                                0x7000 + intanceIndex - 1,
                                menucounter);

                            menucounter++;
                        }

                        // The channel number advances per module, not per subindex.
                        instance++;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the analog input menu
        /// </summary>
        /// <param name="deviceDescription">The device description object.</param>
        /// <param name="deviceModuleDescriptions">The array of device module description located in the idExt slice.</param>
        internal override void CreateAnalogInputMenu(IMergeableDeviceDescription deviceDescription,
                                            IDeviceModuleDescription[] deviceModuleDescriptions)
        {            
            // Here the channel number advances per subindex found rather than per module, so
            // numbering runs on across modules: a first analog input module with 4 subindexes
            // gives channels 1 to 4, and the next one starts at 5.
            int instance = 1;
            int subinstanceindex = 1;
            int intanceIndex = 0;
            List<IndexParameterValue> foundParameters = new List<IndexParameterValue>();
            foreach (IDeviceModuleDescription moduleDescription in deviceModuleDescriptions)
            {
                // Subindex probing restarts at 1 for each module, while instance keeps counting.
                subinstanceindex = 1;
                foundParameters.Clear();

                // check if module is valid
                if (moduleDescription != null &&
                    moduleDescription.Identity != null &&
                    moduleDescription.Identity.EncodedType != null)
                {
                    int moduletype = int.Parse(moduleDescription.Identity.EncodedType, CultureInfo.InvariantCulture);
                    // Counted only for valid modules, the same way as in the digital menus.
                    intanceIndex++;

                    if (IsAnalog(moduletype))
                    {
                        // check if module has input signals
                        if (!IsInput(moduletype))
                        {
                            // Analog modules that are not inputs are skipped; because instance
                            // only moves inside the loop, no channel number is lost.
                            continue;
                        }

                        // Stops at the first missing subindex; each subindex found becomes its own
                        // channel in group 3.
                        while (deviceDescription.HasIndexParameter(0x6000 + intanceIndex - 1, subinstanceindex))
                        {
                            // create menu entry for each parameter index + subindex pair
                            deviceDescription.CreateMenuEntry(Resources.AnalogInput,
                                3,
                                string.Format(CultureSettings.RegionalSettings, Resources.AnalogInputChannel, instance),
                                instance,
                                0x6000 + intanceIndex - 1,
                                subinstanceindex);

                            // Both counters advance together, so within one module the channel
                            // number and the subindex rise in step.
                            instance++;
                            subinstanceindex++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the analog output menu
        /// </summary>
        /// <param name="deviceDescription">The device description object.</param>
        /// <param name="deviceModuleDescriptions">The array of device module description located in the idExt slice.</param>
        internal override void CreateAnalogOutputMenu(IMergeableDeviceDescription deviceDescription,
                                            IDeviceModuleDescription[] deviceModuleDescriptions)
        {            
            // Channel numbering per subindex across all analog output modules, independent of the
            // analog input menu.
            int instance = 1;
            int subinstanceindex = 1;
            int intanceIndex = 0;
            List<IndexParameterValue> foundParameters = new List<IndexParameterValue>();
            foreach (IDeviceModuleDescription moduleDescription in deviceModuleDescriptions)
            {
                subinstanceindex = 1;
                foundParameters.Clear();

                // check if module is valid
                if (moduleDescription != null &&
                    moduleDescription.Identity != null &&
                    moduleDescription.Identity.EncodedType != null)
                {
                    int moduletype = int.Parse(moduleDescription.Identity.EncodedType, CultureInfo.InvariantCulture);
                    // Slot position of valid modules only, as in the other I/O menus.
                    intanceIndex++;

                    if (IsAnalog(moduletype))
                    {
                        // check if module has output signals
                        if (!IsOutput(moduletype))
                        {
                            continue;
                        }

                        // Scans the 0x7000-based index of the slot until the first gap; each
                        // subindex found is a separate channel in group 4.
                        while (deviceDescription.HasIndexParameter(0x7000 + intanceIndex - 1, subinstanceindex))
                        {
                            // create menu entry for each parameter index + subindex pair
                            deviceDescription.CreateMenuEntry(Resources.AnalogOutput,
                                4,
                                string.Format(CultureSettings.RegionalSettings, Resources.AnalogOutputChannel, instance),
                                instance,
                                0x7000 + intanceIndex - 1,
                                subinstanceindex);

                            // Numbering continues into the next analog output module, for example
                            // 1 to 2 for a two-channel module and then 3 onward.
                            instance++;
                            subinstanceindex++;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Creates the counter menu
        /// </summary>
        /// <param name="deviceDescription">The device description object.</param>
        /// <param name="deviceModuleDescriptions">The array of device module description located in the idExt slice.</param>
        internal override void CreateCounterMenu(IMergeableDeviceDescription deviceDescription,
                                        IDeviceModuleDescription[] deviceModuleDescriptions)
        {           
            // Holds the channel and entry counts for the current module; it stays null for type
            // codes the switch does not list, and such modules produce no entries.
            CounterModuleDetail counterModuleDetail = null;
            // Counter channel number across the whole slice; it starts at 1 and advances once per
            // channel of every recognised counter module.
            int menucounter = 1;
            int intanceIndex = 0;
            List<IndexParameterValue> foundParameters = new List<IndexParameterValue>();
            int defaultModuleIndex;
            int defaultSubIndex;
            int subIndex;
            foreach (IDeviceModuleDescription moduleDescription in deviceModuleDescriptions)
            {
                counterModuleDetail = null;
                subIndex = 1;

                foundParameters.Clear();
                // Advanced before the validity check, so every array element, null ones included,
                // takes up a slot position.
                intanceIndex++;

                // check if module is valid
                if (moduleDescription != null &&
                    moduleDescription.Identity != null &&
                    moduleDescription.Identity.EncodedType != null)
                {
                    int boardModuleType = int.Parse(moduleDescription.Identity.EncodedType, CultureInfo.InvariantCulture);
                    // Maps a counter type code to its channel count and to the number of subindex
                    // groups under the 0x6000 and 0x7000 based indexes.
                    switch (boardModuleType)
                    {
                        case 146880512:
                            counterModuleDetail = new CounterModuleDetail
                            {
                                NumberOfChannel = 1,
                                NumberofDistinctEntries6000 = 4,
                                NumberofDistinctEntries7000 = 3
                            };
                            break;

                        case 147011594:
                            counterModuleDetail = new CounterModuleDetail
                            {
                                NumberOfChannel = 2,
                                NumberofDistinctEntries6000 = 2,
                                NumberofDistinctEntries7000 = 2
                            };
                            break;                      
                        

                        case 146946049:
                            counterModuleDetail = new CounterModuleDetail
                            {
                                NumberOfChannel = 1,
                                NumberofDistinctEntries6000 = 3,
                                NumberofDistinctEntries7000 = 3
                            };
                            break;
                        case 147077259:
                            counterModuleDetail = new CounterModuleDetail
                            {
                                NumberOfChannel = 2,
                                NumberofDistinctEntries6000 = 2,
                                NumberofDistinctEntries7000 = 1
                            };
                            break;
                        // With NumberofDistinctEntries7000 at 0, only the 0x6000-based index is
                        // read for this type.
                        case  163674112:
                            counterModuleDetail = new CounterModuleDetail
                            {
                                NumberOfChannel = 1,
                                NumberofDistinctEntries6000 = 2,
                                NumberofDistinctEntries7000 = 0
                            };
                            break;
                    }

                    if (counterModuleDetail != null)
                    {
                        // For a module at position 3 these are 0x6002 and 0x7002; defaultSubIndex
                        // holds the 0x7000-based object index, not a subindex.
                        defaultModuleIndex = 0x6000 + intanceIndex - 1;
                        defaultSubIndex = 0x7000 + intanceIndex - 1;
                        // Each channel gets its own menu entries and its own counter number.
                        for (int channel = 1; channel <= counterModuleDetail.NumberOfChannel; channel++)
                        {
                            for (int i = 0; i < counterModuleDetail.NumberofDistinctEntries6000 ; i++)
                            {
                                // Subindexes of the channels are interleaved. With 2 channels and
                                // 2 entries, channel 1 reads subindexes 0*2+1=1 and 1*2+1=3, and
                                // channel 2 reads 2 and 4.
                                subIndex = i * counterModuleDetail.NumberOfChannel + channel;
                                // A missing subindex is skipped and the scan goes on, unlike the
                                // probe-until-gap loops in the other menus.
                                if (deviceDescription.HasIndexParameter(defaultModuleIndex, subIndex))
                                {
                                    foundParameters.Add(new IndexParameterValue(defaultModuleIndex, subIndex));
                                }
                            }

                            for (int i = 0; i < counterModuleDetail.NumberofDistinctEntries7000; i++)
                            {
                                // Same interleaving for the 0x7000-based index, using that index's
                                // own entry count.
                                subIndex = i * counterModuleDetail.NumberOfChannel + channel;
                                if (deviceDescription.HasIndexParameter(defaultSubIndex, subIndex))
                                {
                                    foundParameters.Add(new IndexParameterValue(defaultSubIndex, subIndex));
                                }
                            }                           

                            // Every parameter of the channel shares the same label and number in
                            // group 5, with entries from the 0x6000-based index listed before
                            // those from the 0x7000-based index.
                            foreach (IndexParameterValue item in foundParameters)
                            {
                                deviceDescription.CreateMenuEntry(Resources.FunctionCounter,
                                    5,
                                    string.Format(CultureSettings.RegionalSettings, Resources.CounterChannel, menucounter),
                                    menucounter,
                                    item.Index,
                                    item.SubIndex);
                            }

                            // Clearing per channel keeps one channel's parameters out of the next
                            // channel's entries.
                            foundParameters.Clear();
                            menucounter++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the technology Modules menu
        /// </summary>
        /// <param name="deviceDescription">The device description object.</param>
        /// <param name="deviceModuleDescriptions">The array of device module description located in the idExt slice.</param>
        internal override void CreateTechnologyModulesMenu(IMergeableDeviceDescription deviceDescription,
                                                IDeviceModuleDescription[] deviceModuleDescriptions)
        {            
            // set default menu entry text for all technologyModules
            string menuEntryText = Resources.TechnologyModule;
            // Stays empty for unrecognised type codes, and the emptiness check below uses that to
            // skip them.
            string moduleName = string.Empty;
            // Counts recognised technology modules across all kinds together, so a PWM module
            // followed by an RS485 module gets the suffixes 1 and 2.
            int technologyModuleIndex = 0;
            List<IndexParameterValue> foundParameters = new List<IndexParameterValue>();
            int subinstanceindex;
            int intanceIndex = 0;
            // Numbers individual menu entries, not modules, starting at 0 and continuing across
            // modules.
            int menucounter = 0;
            foreach (IDeviceModuleDescription moduleDescription in deviceModuleDescriptions)
            {
                moduleName = string.Empty;
                subinstanceindex = 1;
                // Every array element, null ones included, takes up a slot position.
                intanceIndex++;

                foundParameters.Clear();

                // check if module is valid
                if (moduleDescription != null &&
                    moduleDescription.Identity != null &&
                    moduleDescription.Identity.EncodedType != null)
                {
                    int boardModuleType = int.Parse(moduleDescription.Identity.EncodedType, CultureInfo.InvariantCulture);
                    // Some labels are shared by two type codes; each case builds the formatted
                    // module label and then appends the running technology module number.
                    switch (boardModuleType)
                    {
                        case 151079040:                           
                           moduleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.DO2PWM);
                            technologyModuleIndex++;
                            // The number is appended after a space, giving a label such as the
                            // formatted RS232 text followed by " 1".
                            moduleName += " " + technologyModuleIndex.ToString(CultureSettings.RegionalSettings);
                            break;
                        case 167844879:
                       case 234948352:
                            moduleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.RS232);
                            technologyModuleIndex++;
                            moduleName += " " + technologyModuleIndex.ToString(CultureSettings.RegionalSettings);
                            break;
                       case 172039199:
                       case 239146752:
                            moduleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.RS485);
                            technologyModuleIndex++;
                            moduleName += " " + technologyModuleIndex.ToString(CultureSettings.RegionalSettings);                            
                            break;
                        case 251742145:
                            moduleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.ModuleString);                            
                            technologyModuleIndex++;
                            moduleName += " " + technologyModuleIndex.ToString(CultureSettings.RegionalSettings);
                            break;
                        case 251873218:
                            moduleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.DI4TimeStamp);                           
                            technologyModuleIndex++;
                            moduleName += " " + technologyModuleIndex.ToString(CultureSettings.RegionalSettings);
                            break;
                        case 255940577:
                            moduleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.Timestamp2);                            
                            technologyModuleIndex++;
                            moduleName += " " + technologyModuleIndex.ToString(CultureSettings.RegionalSettings);
                            break;
                        case 256071650:
                            moduleName = string.Format(CultureSettings.RegionalSettings, Resources.Module, Resources.DO4Timestamp);
                            technologyModuleIndex++;
                            moduleName += " " + technologyModuleIndex.ToString(CultureSettings.RegionalSettings);
                            break;
                    }

                    // Only modules matched by the switch have their parameters collected.
                    if(!string.IsNullOrEmpty(moduleName))
                    {
                        // Gathers the slot's 0x6000-based subindexes from 1 up to the first gap.
                        while (deviceDescription.HasIndexParameter(0x6000 + intanceIndex - 1, subinstanceindex))
                        {
                            IndexParameterValue itemDigitalIn = new IndexParameterValue(0x6000 + intanceIndex - 1, subinstanceindex);
                            foundParameters.Add(itemDigitalIn);                            
                            subinstanceindex++;
                        }
                        // Reset so the 0x7000-based index is also probed from subindex 1.
                        subinstanceindex = 1;
                        // The 0x7000-based parameters are appended after the 0x6000-based ones, so
                        // they appear later in the menu.
                        while (deviceDescription.HasIndexParameter(0x7000 + intanceIndex - 1, subinstanceindex))
                        {
                            IndexParameterValue itemDigitalOut = new IndexParameterValue(0x7000 + intanceIndex - 1, subinstanceindex);
                            foundParameters.Add(itemDigitalOut);
                            subinstanceindex++;
                        }

                        if(foundParameters.Count >0 )
                        {
                            foreach (IndexParameterValue item in foundParameters)
                            {
                                // All entries of one module share moduleName and group 6 but get
                                // their own number: 3 entries in the first module get 0, 1 and 2,
                                // and the next module continues at 3.
                                deviceDescription.CreateMenuEntry(menuEntryText,
                                           6,
                                           moduleName,
                                           menucounter,
                                           item.Index,
                                           item.SubIndex);

                                menucounter++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the module configuration menu
        /// </summary>
        /// <param name="deviceDescription">The device description object.</param>
        /// <param name="deviceModuleDescriptions">The array of device module description located in the idExt slice.</param>
        internal override void CreateModuleConfigurationMenu(IMergeableDeviceDescription deviceDescription,
                                                IDeviceModuleDescription[] deviceModuleDescriptions)
        {            
            // set default menu entry text for all multi page configs
            string menuEntryText = Resources.ModuleConfiguration;
            // Formatted slot label; empty means the module gets no configuration entries.
            string postfix = string.Empty;
            string boardName = string.Empty;
            List<IndexParameterValue> foundParameters = new List<IndexParameterValue>();
            int subinstanceindex;
            int intanceIndex = 0;
            // Entry number starting at 0; it is post-incremented per entry across all modules.
            int menucounter = 0;
            foreach (IDeviceModuleDescription moduleDescription in deviceModuleDescriptions)
            {
                postfix = string.Empty;
                subinstanceindex = 1;
                // Counted for every array element, so the slot number in the label and in the
                // index matches the array position.
                intanceIndex++;

                foundParameters.Clear();
                
                // check if module is valid
                if (moduleDescription != null &&
                    moduleDescription.Identity != null &&
                    moduleDescription.Identity.EncodedType != null)
                {
                    int boardModuleType = int.Parse(moduleDescription.Identity.EncodedType, CultureInfo.InvariantCulture);
                    // The module's display name is passed to the slot label formats as the second
                    // argument, after the slot number.
                    boardName = moduleDescription.DisplayName;
                    // First match wins in this chain: a code present in both the analog table and
                    // a later branch would take the analog label.
                    if (IsAnalog(boardModuleType))
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotAnalogModule, intanceIndex, boardName);
                    }
                    else if (IsCounter(boardModuleType))
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotCounterModule, intanceIndex, boardName);
                    }
                    else if (boardModuleType == 151079040)
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO2PWM, intanceIndex, boardName);
                    }
                    else if (boardModuleType == 234948352 || boardModuleType == 167844879)
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotRS232, intanceIndex, boardName);
                    }
                    else if (boardModuleType == 172039199 || boardModuleType == 239146752)
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotRS485, intanceIndex, boardName);
                    }
                    else if(boardModuleType == 251742145 )
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotDI2TimeStamp, intanceIndex, boardName);
                    }
                    else if (boardModuleType == 251873218 )
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotDI2TimeStamp, intanceIndex, boardName);
                    }
                    else if (boardModuleType == 1187649 )
                    {
                        // This format receives an extra third argument of 8 after the slot number
                        // and board name.
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotDI24VDiagnose, intanceIndex, boardName, 8);
                    }
                    else if (boardModuleType ==  255940577)
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO2TimeStamp, intanceIndex, boardName);
                    }
                    else if (boardModuleType == 256071650)
                    {
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO4TimeStamp, intanceIndex, boardName);
                    }
                    else if (boardModuleType == 18034504)
                    {
                        // The same extra argument of 8 is passed for this digital output type.
                        postfix = string.Format(CultureSettings.RegionalSettings, Resources.SlotDO24VDiagnose, intanceIndex, boardName, 8);
                    }
                    

                    // Digital modules other than the two diagnostic types, and unknown codes,
                    // leave postfix empty and are skipped.
                    if (!string.IsNullOrEmpty(postfix))
                    {
                        // Reads the 0x3100-based index of the slot up to the first missing
                        // subindex; a module at position 4 reads 0x3103.
                        while (deviceDescription.HasIndexParameter(0x3100 + intanceIndex - 1, subinstanceindex))
                        {
                            IndexParameterValue itemDigitalIn = new IndexParameterValue(0x3100 + intanceIndex - 1, subinstanceindex);
                            foundParameters.Add(itemDigitalIn);
                            subinstanceindex++;
                        }                       
                        
                        foreach (IndexParameterValue item in foundParameters)
                        {
                            // The post-increment hands the current number to the entry, so the
                            // first configuration entry in the slice gets 0, and all entries fall
                            // in group 7.
                            deviceDescription.CreateMenuEntry(menuEntryText,
                                               7,
                                               postfix,
                                               menucounter++,
                                               item.Index,
                                               item.SubIndex);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Checks if module type is an analog module.
        /// </summary>
        /// <param name="type">Type of the module</param>
        /// <returns>Module is an analog module</returns>
        [SuppressMessage("Microsoft.Design", "CA1502:AvoidExcessiveComplexity", Justification = "This is simple concatenation, acceptable")]
        protected virtual bool IsAnalog(int type)
        {
            // Lookup table of analog type codes; every code here also appears in exactly one of
            // IsInput or IsOutput, which splits the analog menus into input-only and output-only
            // modules. Being virtual, a subclass can change the set.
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
        /// Checks if module type is a digital module.
        /// </summary>
        /// <param name="type">Type of the module</param>
        /// <returns>Module is a digital module</returns>
        [SuppressMessage("Microsoft.Design", "CA1502:AvoidExcessiveComplexity", Justification = "This is simple concatenation, acceptable")]
        protected virtual bool IsDigital(int type)
        {
            // Lookup table of digital type codes; each one also appears in exactly one of IsInput
            // or IsOutput, so no digital module shows up in both digital menus.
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
        /// Returns true for type codes treated as outputs; the table covers both digital and analog
        /// output codes and none of the counter or technology codes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1502:AvoidExcessiveComplexity", Justification = "This is simple concatenation, acceptable")]
        protected virtual bool IsOutput(int type)
        {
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

        [SuppressMessage("Microsoft.Design", "CA1502:AvoidExcessiveComplexity", Justification = "This is simple concatenation, acceptable")]
        protected virtual bool IsInput(int type)
        {
            // Lookup table of input type codes, covering both digital and analog inputs; it is
            // combined with IsDigital or IsAnalog to choose the menu.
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
        /// Checks if module type is a counter
        /// </summary>
        /// <param name="type">Type of the module</param>
        /// <returns>Module is a counter</returns>
        protected virtual bool IsCounter(int type)
        {
            // Used only by CreateModuleConfigurationMenu to pick the counter slot label;
            // CreateCounterMenu uses its own switch, which lists five of these six codes.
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
    }
}
