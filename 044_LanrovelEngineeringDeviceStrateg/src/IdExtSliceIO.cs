/*
 * Builds a device description for a modular device from an identification result. It copies the
 * selected base description, merges the matching description of each identified module at its slot
 * position, and then adds menu entries in seven groups: digital input, digital output, analog
 * input, analog output, counter, technology module and module configuration. Menu creation runs
 * through seven overridable methods. Some probe the merged description for index parameters slot
 * by slot; others walk a per-slot array of module descriptions and choose entries by each module's
 * encoded type. GetDeviceDescription runs the merge, then all seven menu builders, then
 * MergeFinished, while CreateDescriptionExtensions runs only the menu builders on a description
 * and module array supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using System.Globalization;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    /// <summary>
    /// Class which implements the extensions which are necessary to enable the device.
    /// </summary>
    public class IdExtSliceIO : IIdentificationExtension
    {
        #region internal classes
        /// <summary>
        /// Immutable index and subindex pair collected by CreateModuleConfigurationMenu before it
        /// knows whether a module is free for the slot, so entries are created only once a module
        /// and its display name have been found.
        /// </summary>
        protected class IndexParameterValue
        {
            public IndexParameterValue(int index, int subIndex)
            {
                Index = index;
                SubIndex = subIndex;
            }

            public int Index { get; private set; }
            public int SubIndex { get; private set; }
        }
        #endregion

        #region private fields
        /// <summary>
        /// Position of each menu group, passed as the second argument to CreateMenuEntry together
        /// with the group's root label; every entry made by one builder uses the same value.
        /// </summary>
        protected const int DigitalInputMenuIndex = 1;
        protected const int DigitalOutputMenuIndex = 2;
        protected const int AnalogInputMenuIndex = 3;
        protected const int AnalogOutputMenuIndex = 4;
        protected const int CounterMenuIndex = 5;
        protected const int TechnologyModulesMenuIndex = 6;
        protected const int ModuleConfigurationMenuIndex = 7;

        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the identification result.
        /// </summary>
        protected IIdentificationResult IdentificationResult { get; set; }
        #endregion

        #region public method
        /// <summary>
        /// Merges the identified device modules and creates the menu entries for the device.
        /// </summary>
        /// <param name="identificationResult">The IDeviceIdentification for the device.</param>
        /// <returns>The created description with all extension.</returns>
        public IDeviceDescription GetDeviceDescription(IIdentificationResult identificationResult)
        {
            // Returns null without merging anything when the result, its selected description, the
            // cast to IMergeableDeviceDescription or the new instance is missing. Otherwise all
            // merging and menu entries go into the new instance from LoadNewInstance, so the
            // selected description itself is never passed to Merge or CreateMenuEntry.
            if (null == identificationResult)
                return null;

            // Store the used identification value
            this.IdentificationResult = identificationResult;

            // At least the selected description shall be there
            if (null == identificationResult.SelectedDescription)
                return null;

            // Check the cast of the device description to an mergeable description
            IMergeableDeviceDescription mergeableDeviceDescription = identificationResult.SelectedDescription as IMergeableDeviceDescription;
            if (null == mergeableDeviceDescription)
                return null;

            // Create a (new) instance of the merged description from the base description
            IMergeableDeviceDescription resultDescription = mergeableDeviceDescription.LoadNewInstance() as IMergeableDeviceDescription;
            if (null == resultDescription)
                return null;

            // Merge here the identified device module list
            int slot = 0;

            // The slot number counts every identified module, unusable results included, so a
            // merged module keeps the slot position of its module.
            foreach (IDeviceModuleIdentificationResult deviceModuleResult in identificationResult.IdentifiedDeviceModules)
            {
                // Check whether the identificatin result is usable
                if (null != deviceModuleResult.SelectedDescription
                    && null != deviceModuleResult.SelectedDescription.Identity
                    && null != deviceModuleResult.SelectedDescription.Identity.Version)
                {
                    // The module's own identity: a matching description is merged only if its
                    // encoded type equals this string and its Version equals this version.
                    String encodedType = deviceModuleResult.SelectedDescription.Identity.EncodedType;
                    Version version = deviceModuleResult.SelectedDescription.Identity.Version;

                    // Only the first matching description with the same encoded type and version is
                    // merged into the current slot, so duplicates are merged once. The identity
                    // and version of each matching description are read without a null check.
                    foreach (IDeviceModuleDescription matchingDescription in deviceModuleResult.MatchingDescriptions)
                    {
                        // Matching decriptions are not known to have the correct version and type
                        if (matchingDescription.Identity.EncodedType == encodedType
                            && matchingDescription.Identity.Version.Equals(version))
                        {
                            // Next merge the device module to the resultDescription
                            resultDescription.Merge(matchingDescription, slot);
                            break;
                        }
                    }
                }

                slot++;
            }

            // Prepare the creation of menu entries for the device
            CreateDigitalInputMenu(resultDescription, GetIdentifiedDeviceModuleDescriptions(identificationResult));
            // Each builder call gets its own array, rebuilt from the same results by
            // GetIdentifiedDeviceModuleDescriptions, so an override that changes its array does
            // not affect the next builder. The builders run after every Merge so that
            // HasIndexParameter sees the parameters of the merged modules.
            CreateDigitalOutputMenu(resultDescription, GetIdentifiedDeviceModuleDescriptions(identificationResult));
            CreateAnalogInputMenu(resultDescription, GetIdentifiedDeviceModuleDescriptions(identificationResult));
            CreateAnalogOutputMenu(resultDescription, GetIdentifiedDeviceModuleDescriptions(identificationResult));
            CreateCounterMenu(resultDescription, GetIdentifiedDeviceModuleDescriptions(identificationResult));
            CreateTechnologyModulesMenu(resultDescription, GetIdentifiedDeviceModuleDescriptions(identificationResult));
            CreateModuleConfigurationMenu(resultDescription, GetIdentifiedDeviceModuleDescriptions(identificationResult));

            // End merge operation
            resultDescription.MergeFinished();

            // Finished
            return resultDescription;
        }

        /// <summary>
        /// Adds the seven menu groups to an existing description using the caller's module array
        /// instead of an identification result; nothing is merged and MergeFinished is not called.
        /// A description that is not an IMergeableDeviceDescription gets no entries, and in both
        /// cases the object passed in is the one returned.
        /// </summary>
        public IDeviceDescription CreateDescriptionExtensions(
            IDeviceDescription deviceDescription,
            IDeviceModuleDescription[] deviceModuleDescriptions)
        {      
            IMergeableDeviceDescription resultDescription = deviceDescription as IMergeableDeviceDescription;
            if (null != resultDescription)
            { 
                // Prepare the creation of menu entries for the device
                CreateDigitalInputMenu(resultDescription, deviceModuleDescriptions);
                CreateDigitalOutputMenu(resultDescription, deviceModuleDescriptions);
                CreateAnalogInputMenu(resultDescription, deviceModuleDescriptions);
                CreateAnalogOutputMenu(resultDescription, deviceModuleDescriptions);
                CreateCounterMenu(resultDescription, deviceModuleDescriptions);
                CreateTechnologyModulesMenu(resultDescription, deviceModuleDescriptions);
                CreateModuleConfigurationMenu(resultDescription, deviceModuleDescriptions);                
            }

            return deviceDescription;
        }

        /// <summary>
        /// Probes subindex 1, 2, 3 and onward of the two input indexes on the merged description
        /// and stops at the first number where neither exists, so a gap ends the menu even if
        /// higher subindexes exist. Each found parameter gets its own entry, labelled by the module
        /// number, which is also the subindex. Example: with 0x6000 at subindexes 1 and 2 and
        /// 0x6002 only at 1, three entries are made and probing stops at 3. The module array is not
        /// read.
        /// </summary>
        internal virtual void CreateDigitalInputMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            int moduleNumber = 1;

            while(true)
            {
                bool isBinaryInput = deviceDescription.HasIndexParameter(0x6000, moduleNumber);
                bool isMasterBinaryInput = deviceDescription.HasIndexParameter(0x6002, moduleNumber);

                if (!isBinaryInput && !isMasterBinaryInput)
                {
                    break;
                }
                else
                {
                    if (isBinaryInput)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.DigitalInput,
                            DigitalInputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.DigitalInputByte, moduleNumber),
                            moduleNumber,
                            0x6000,
                            moduleNumber);
                    }

                    // Both indexes can exist for one number; each then gets its own entry under
                    // the same label and position.
                    if (isMasterBinaryInput)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.DigitalInput,
                            DigitalInputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.DigitalInputByte, moduleNumber),
                            moduleNumber,
                            0x6002,
                            moduleNumber);
                    }

                    ++moduleNumber;
                }
            }
        }

        /// <summary>
        /// Same probing scheme as CreateDigitalInputMenu over four output indexes: the loop
        /// continues while any of them exists at the current subindex, so a number where only one
        /// of the four exists still keeps it going. Each present index yields one entry labelled
        /// with that number.
        /// </summary>
        internal virtual void CreateDigitalOutputMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            int moduleNumber = 1;

            while (true)          
            {
                bool isBinaryOutput = deviceDescription.HasIndexParameter(0x6200, moduleNumber);
                bool isMasterBinaryOutput = deviceDescription.HasIndexParameter(0x6202, moduleNumber);
                bool isMasterPWMManFSRL = deviceDescription.HasIndexParameter(0x6206, moduleNumber);
                bool isMasterPWMManFSRH = deviceDescription.HasIndexParameter(0x6207, moduleNumber);

                if (!isBinaryOutput && !isMasterBinaryOutput && !isMasterPWMManFSRL && !isMasterPWMManFSRH)
                {
                    break;
                }
                else
                {
                    if (isBinaryOutput)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.DigitalOutput,
                            DigitalOutputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.DigitalOutputByte, moduleNumber),
                            moduleNumber,
                            0x6200,
                            moduleNumber);
                    }
                    if (isMasterBinaryOutput)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.DigitalOutput,
                            DigitalOutputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.DigitalOutputByte, moduleNumber),
                            moduleNumber,
                            0x6202,
                            moduleNumber);
                    }
                    if (isMasterPWMManFSRL)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.DigitalOutput,
                            DigitalOutputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.DigitalOutputByte, moduleNumber),
                            moduleNumber,
                            0x6206,
                            moduleNumber);
                    }
                    if (isMasterPWMManFSRH)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.DigitalOutput,
                            DigitalOutputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.DigitalOutputByte, moduleNumber),
                            moduleNumber,
                            0x6207,
                            moduleNumber);
                    }

                    ++moduleNumber;
                }
            }
        }

        /// <summary>
        /// Same scheme over five analog input indexes. The counter is both the channel number in
        /// the label and the subindex, and the loop ends at the first channel where none of the
        /// five exists.
        /// </summary>
        internal virtual void CreateAnalogInputMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            int slot = 1;

            while (true)          
            {
                bool isAnalogInput = deviceDescription.HasIndexParameter(0x6401, slot);
                bool isAnalogInputMin = deviceDescription.HasIndexParameter(0x6421, slot);
                bool isMasterAnalogInput = deviceDescription.HasIndexParameter(0x6424, slot);
                bool isMasterAnalogInputMin = deviceDescription.HasIndexParameter(0x6425, slot);
                bool isMasterAnalogInputMax = deviceDescription.HasIndexParameter(0x6426, slot);

                if (!isAnalogInput && !isAnalogInputMin && !isMasterAnalogInput && !isMasterAnalogInputMin && !isMasterAnalogInputMax)
                {
                    break;
                }
                else
                {
                    if (isAnalogInput)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.AnalogInput,
                            AnalogInputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.AnalogInputChannel, slot),
                            slot,
                            0x6401,
                            slot);
                    }

                    if (isAnalogInputMin)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.AnalogInput,
                            AnalogInputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.AnalogInputChannel, slot),
                            slot,
                            0x6421,
                            slot);
                    }

                    if (isMasterAnalogInput)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.AnalogInput,
                            AnalogInputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.AnalogInputChannel, slot),
                            slot,
                            0x6424,
                            slot);
                    }

                    if (isMasterAnalogInputMin)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.AnalogInput,
                            AnalogInputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.AnalogInputChannel, slot),
                            slot,
                            0x6425,
                            slot);
                    }

                    if (isMasterAnalogInputMax)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.AnalogInput,
                            AnalogInputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.AnalogInputChannel, slot),
                            slot,
                            0x6426,
                            slot);
                    }

                    ++slot;
                }
            }
        }

        /// <summary>
        /// Same scheme over three analog output indexes; the first channel number at which all
        /// three are absent ends the menu.
        /// </summary>
        internal virtual void CreateAnalogOutputMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            int slot = 1;

            while (true)
            {
                bool isAnalogOutput = deviceDescription.HasIndexParameter(0x6411, slot);
                bool isMasterAnalogOutputL = deviceDescription.HasIndexParameter(0x6443, slot);
                bool isMasterAnalogOutputH = deviceDescription.HasIndexParameter(0x6444, slot);

                if (!isAnalogOutput && !isMasterAnalogOutputL && !isMasterAnalogOutputH)
                {
                    break;
                }
                else
                {
                    if (isAnalogOutput)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.AnalogOutput,
                            AnalogOutputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.AnalogOutputChannel, slot),
                            slot,
                            0x6411,
                            slot);
                    }

                    if (isMasterAnalogOutputL)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.AnalogOutput,
                            AnalogOutputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.AnalogOutputChannel, slot),
                            slot,
                            0x6443,
                            slot);
                    }

                    if (isMasterAnalogOutputH)
                    {
                        deviceDescription.CreateMenuEntry(
                            Properties.Resources.AnalogOutput,
                            AnalogOutputMenuIndex,
                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.AnalogOutputChannel, slot),
                            slot,
                            0x6444,
                            slot);
                    }

                    ++slot;
                }
            }
        }

        /// <summary>
        /// Creates menu entries of the counters.
        /// </summary>
        public virtual void CreateCounterMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Walks the module array in order and, for each module whose numeric encoded type is
            // one of six counter types, adds entries from a per-type flag table over nine index
            // columns. footprint counts counter channels across all modules and labels the
            // entries. subindexes[j] counts how many channels have scanned column j, so each
            // channel gets the next subindex for every index. The merged description is not
            // probed, so entries are created whether or not the parameters exist.
            int selectionSize = 9;
            int start = 0;

            #region local variable definitions submodules
            // Each table has one flag per column of indexes, and a true flag creates an entry for
            // that column. Only positions from start up to selectionSize - 1 are read, so for
            // types that use start 0 and size 7 the last two flags are ignored.
            bool[] FM411 = { true, true, true, true, true, true, true, false, false };
            bool[] CounterPos = { true, false, true, false, true, false, true, false, false };
            bool[] PosNeg = { true, false, true, true, true, true, true, false, false };
            bool[] CounterPosReduced = { true, false, true, false, false, false, true, false, false };
            bool[] A020 = { false, false, false, false, false, false, false, true, true };
            bool[] A081 = { true, true, true, true, true, true, true, false, false };

            int[] indexes = { 0x5400, 0x5401, 0x5402, 0x5403, 0x5600, 0x5601, 0x5602, 0x5410, 0x5411 };

            bool[] CounterPosNeg = null;
            // Shared by all modules: a column's subindex rises once per channel that scans the
            // column, whether or not its flag created an entry.
            int[] subindexes = new int[9]{1, 1, 1, 1, 1, 1, 1, 1, 1};
            #endregion  

            // collect menu entries
            int footprint = 1;
            int channels = 0;
            foreach (IDeviceModuleDescription deviceModule in deviceModuleDescriptions)
            {
                if(deviceModule != null)
                {
                    if(deviceModule.Identity != null && deviceModule.Identity.EncodedType != null)
                    {
                        // Int32.Parse with the invariant culture throws a FormatException for an
                        // encoded type that is not a decimal integer, which aborts the whole menu
                        // build. A type that is not listed leaves CounterPosNeg null, so it adds
                        // no entries and does not advance footprint.
                        switch (Int32.Parse(deviceModule.Identity.EncodedType, CultureInfo.InvariantCulture))
                        {
                            case 2241:
                                {
                                    CounterPosNeg = FM411;
                                    channels = 1;
                                    start = 0;
                                    selectionSize = 7;
                                    break;
                                }
                            case 2242:
                                {
                                    CounterPosNeg = PosNeg;
                                    channels = 1;
                                    start = 0;
                                    selectionSize = 7;
                                    break;
                                }
                             case 2243: // Two counters module
                                {
                                    CounterPosNeg = CounterPos;
                                    channels = 2;
                                    start = 0;                               
                                    selectionSize = 7;
                                    break;
                                }
                            case 2244: // Two counters module
                                {
                                    CounterPosNeg = CounterPosReduced;
                                    channels = 2;
                                    start = 0;
                                    selectionSize = 7;
                                    break;
                                }
                            case 2497:
                                {
                                    // Only columns 7 and 8, indexes 0x5410 and 0x5411, are scanned
                                    // for this type, so their subindexes are counted apart from
                                    // the columns used by the other types.
                                    CounterPosNeg = A020;
                                    channels = 1;
                                    start = 7;
                                    selectionSize = 9;
                                    break;
                                }
                            case 2177:
                                {
                                    CounterPosNeg = A081;
                                    channels = 1;
                                    start = 0;
                                    selectionSize = 7;
                                    break;
                                }
                        }

                        if (CounterPosNeg != null)
                        {
                            // Worked example for type 2243 as the first counter module. Channel 0
                            // gets footprint 1 and entries for 0x5400, 0x5402, 0x5600 and 0x5602
                            // at subindex 1. Channel 1 gets footprint 2 and the same four indexes
                            // at subindex 2. Afterwards columns 0 to 6 all hold 3.
                            for (int i = 0; i < channels; i++)
                            {
                                for (int j = start; j < selectionSize; j++)
                                {
                                    if (CounterPosNeg[j])
                                    {
                                        // Label number and position both come from footprint,
                                        // while the subindex comes from the column counter, not
                                        // from the channel loop variable.
                                        deviceDescription.CreateMenuEntry(
                                            Properties.Resources.FunctionCounter,
                                            CounterMenuIndex,
                                            String.Format(CultureSettings.RegionalSettings, Properties.Resources.CounterChannel, footprint),
                                            footprint,
                                            indexes[j],
                                            subindexes[j]);
                                    }
                                    subindexes[j]++;
                                }
                                footprint++;
                            }

                            // Reset so that a following module of an unlisted type does not reuse
                            // this module's table.
                            CounterPosNeg = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Like CreateCounterMenu, reads the module array instead of probing the description, but
        /// one matched module can take several consecutive subindexes per index. footprint counts
        /// matched modules and labels them. subindexes[j] is the next free subindex of column j,
        /// and subindexMax[j] is how many subindexes one module takes there. start and stop are
        /// inclusive bounds of the columns read.
        /// </summary>
        internal virtual void CreateTechnologyModulesMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            int start = 0;
            int stop = 6;
            // The trailing notes give each table's column range; the range actually read is set
            // per type in the switch below.
            bool[] AP23C1 = { true, true, true, false, false, false };                  // start = 0, stop = 3
            bool[] Timestamp = { false, false, false, true, true, false };              // start = 3, stop = 4
            bool[] DigitalInput = { false, false, false, false, false, true };          // start = 5, stop = 5
            bool[] DigitalInputTime = { false, false, false, false, false, true };      // start = 5, stop = 5
            bool[] selection = null;

            int[] indexes = { 0x5420, 0x5620, 0x5621, 0x5440, 0x5640, 0x5430 };

            int[] subindexes = { 1, 1, 1, 1, 1, 1 };
            // Set per type inside the switch and never reset, so a value stays for later modules;
            // a column is read only where the selected table is true.
            int[] subindexMax = new int[6];
            String display = String.Empty;

            // collect menu entries
            int footprint = 0;
            
            foreach (IDeviceModuleDescription deviceModule in deviceModuleDescriptions)
            {
                if (deviceModule != null)
                {
                    if (deviceModule.Identity != null && deviceModule.Identity.EncodedType != null)
                {
                // Same parse as in CreateCounterMenu: a non-numeric encoded type throws, and an
                // unlisted type leaves selection null and footprint unchanged.
                int encodedType = Int32.Parse(deviceModule.Identity.EncodedType, CultureInfo.InvariantCulture);
                switch (encodedType)
                {
                    case 0x0901:
                        {
                            selection = AP23C1;
                            start = 0;
                            stop = 3;
                            // display keeps this module's label and is combined with footprint
                            // into the text of every entry the module creates.
                            display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.Module, Properties.Resources.DO2PWM);
                                // Incremented before use, so the first matched module is labelled
                                // 1.
                                ++footprint;
                                subindexMax[0] = subindexMax[1] = subindexMax[2] = 2;
                            break;                            
                        }
                    case 0x0F41:
                        {
                            selection = Timestamp;
                            start = 3;
                            stop = 4;
                            display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.Module, Properties.Resources.Timestamp2);
                                ++footprint;
                                subindexMax[3] = 1;
                                subindexMax[4] = 15;
                            break;
                        }
                    case 0x0F43:
                        {
                            selection = Timestamp;
                            start = 3;
                            stop = 4;
                            display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.Module, Properties.Resources.DO4Timestamp);
                                ++footprint;
                                subindexMax[3] = 1;
                                subindexMax[4] = 15;
                            break;
                        } 
                    case 0x0F01:
                        {
                            selection = DigitalInput;
                            start = 5;
                            stop = 5;
                            display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.Module, Properties.Resources.ModuleString);
                                ++footprint;
                                subindexMax[5] = 15;
                            break;
                        }
                    case 0x0F03:
                        {
                            selection = DigitalInputTime;
                            start = 5;
                            stop = 5;
                            display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.Module, Properties.Resources.DI4TimeStamp);
                                ++footprint;
                                subindexMax[5] = 15;
                            break;
                        }
                }

                if (selection != null)
                {
                    for (int j = start; j <= stop; j++)
                    {                       
                        if (selection[j])
                        {
                            // Covers subindexMax[j] values starting at the column's next free
                            // subindex. Example: the first 0x0901 module creates subindexes 1 and
                            // 2 for 0x5420, 0x5620 and 0x5621, six entries in all, and moves those
                            // columns to 3, so a second such module gets 3 and 4. A 0x0F41 or
                            // 0x0F43 module adds subindex 1 of 0x5440 and subindexes 1 to 15 of
                            // 0x5640, sixteen entries.
                            for (int k = subindexes[j]; k <= subindexes[j] + subindexMax[j] - 1; k++)
                            deviceDescription.CreateMenuEntry(
                                Properties.Resources.TechnologyModule,
                                TechnologyModulesMenuIndex,
                                    String.Format(CultureSettings.RegionalSettings,
                                    "{0} {1}",
                                    display,
                                    footprint),
                                    footprint,
                                    indexes[j],
                                    k);
                            // Advancing after the module's entries stops the next module that uses
                            // the same column from reusing these subindexes.
                            subindexes[j] += subindexMax[j];
                        }
                    }
                    // Reset so that a following unlisted type adds nothing.
                    selection = null;
                }
            }
        }
        }
        }

        /// <summary>
        /// Creates the menu entry for the module configuration
        /// </summary>
        public virtual void CreateModuleConfigurationMenu(IMergeableDeviceDescription deviceDescription, IDeviceModuleDescription[] deviceModuleDescriptions)
        {
            // Walks slots from 1 and pairs each slot with the next qualifying module in the module
            // array. For each slot it collects indexes 0x3100, 0x3101 and onward at a subindex
            // equal to the slot, stopping at the first missing one or after 240, and a slot with
            // none ends the menu. iCounter persists across slots, so each module is used at most
            // once. Null entries, entries without an encoded type, and types in 0x0001–0x0099 or
            // 0x0101–0x0199 are skipped.
            int slot = 1;
            int type = 0;
            string name = "";

            string root = Properties.Resources.ModuleConfiguration;
            int iCounter = -1;

            while (true)
            {
                string display = String.Empty;
                List<IndexParameterValue> indexParameterValues = new List<IndexParameterValue>();

                // Example: if slot 1 has 0x3100, 0x3101 and 0x3102 but not 0x3103, three pairs are
                // collected and the scan of slot 1 stops there.
                for (int i = 0; i < 240; i++)
                {
                    if (deviceDescription.HasIndexParameter(0x3100 + i, slot))
                    {
                        IndexParameterValue indexParameterValue = new IndexParameterValue(0x3100 + i, slot);
                        indexParameterValues.Add(indexParameterValue);
                    }
                    else
                    {
                        break;
                    }
                }

                if (indexParameterValues.Count == 0)
                {
                    break;
                }
                else
               {
                    bool found = false;

                    while (true)
                    {
                        // Pre-incrementing from -1 makes the first look land on index 0. The
                        // counter is never rewound, so each search resumes after the module taken
                        // by the previous slot.
                        if (++iCounter >= deviceModuleDescriptions.Length) break;

                        if(deviceModuleDescriptions[iCounter] != null)
                        {
                            if (deviceModuleDescriptions[iCounter].Identity != null && deviceModuleDescriptions[iCounter].Identity.EncodedType != null)
                            {
                                type = Int32.Parse(deviceModuleDescriptions[iCounter].Identity.EncodedType, CultureInfo.InvariantCulture);
                                // type and name hold the last checked module's values; they are
                                // used only when found is true, so at that point they belong to
                                // the accepted module.
                                name = deviceModuleDescriptions[iCounter].DisplayName;

                                // Modules with types in these two ranges never get a configuration
                                // slot; they are passed over and the next module is tried.
                                if (!(type >= 0x0001 && type <= 0x0099) && !(type >= 0x0101 && type <= 0x0199))
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }

                    // A slot that has parameters but no module left to pair with ends the method,
                    // so later slots are not examined.
                    if (!found)
                    {
                        break;
                    }

                    // These values are the decimal types 2241 to 2244, 2497 and 2177 that
                    // CreateCounterMenu handles. Each label is formatted with the slot and the
                    // module's display name, and any type not listed here falls through to the
                    // analog module label.
                    if ((type >= 0x08C1 && type <= 0x08C4) || type == 0x09C1 || type == 0x0881)
                    {
                        display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.FunctionCounterModule, slot, name);
                    }
                    else if (type == 0x0901)
                    {
                        display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.Timestamp1, slot, name);
                    }
                    else if (type == 0x0F01)
                    {
                        display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.TimesDigitalInput, slot, name);
                    }
                    else if (type == 0x0F41)
                    {
                        display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.Timestamp1, slot, name);
                    }
                    else
                    {
                        display = String.Format(CultureSettings.RegionalSettings, Properties.Resources.FunctionAnalogModule, slot, name);
                    }

                    // All collected parameters of the slot share one label and use the slot as
                    // their position.
                    foreach (IndexParameterValue indexParameterValue in indexParameterValues)
                    {
                        deviceDescription.CreateMenuEntry(
                            root,
                            ModuleConfigurationMenuIndex,
                            display,
                            slot,
                            indexParameterValue.Index,
                            indexParameterValue.SubIndex);
                    }

                    ++slot;
                }
            }
        }

        /// <summary>
        /// Returns the result's own module list rather than a new collection; a null argument
        /// throws a NullReferenceException.
        /// </summary>
        public ReadOnlyCollection<IDeviceModuleIdentificationResult> GetDeviceModuleDescriptions(IIdentificationResult identificationResult)
        {
            return identificationResult.IdentifiedDeviceModules;
        }
        #endregion
        #region private methods

        /// <summary>
        /// Creates an array which contains at which index the respective device description can be found.
        /// </summary>
        /// <returns>Array with the found device descrioptions; a empty field indicates that no device description was found.</returns>
        private static IDeviceModuleDescription[] GetIdentifiedDeviceModuleDescriptions(IIdentificationResult identificationResult)
        {
            // Builds an array indexed by slot offset minus one. Its length is the largest
            // SlotDescription.Offset, or 0 when there are no modules, and each result's selected
            // description is stored at Offset - 1. Offsets are therefore 1-based: offsets with no
            // result stay null, which the menu builders skip, and a later result with the same
            // offset replaces an earlier one. Example: offsets 1, 2 and 4 give a four-element
            // array whose index 2 is null. An offset below 1 gives a negative index and throws
            // IndexOutOfRangeException.
            IDeviceModuleDescription[] foundDescriptions = new IDeviceModuleDescription[
                identificationResult.IdentifiedDeviceModules.Aggregate(
                    0,
                    (current, deviceModuleResult) =>
                        Math.Max(deviceModuleResult.SlotDescription.Offset, current))];

            foreach (IDeviceModuleIdentificationResult deviceModuleResult in identificationResult.IdentifiedDeviceModules)
            {
                foundDescriptions[deviceModuleResult.SlotDescription.Offset - 1] = deviceModuleResult.SelectedDescription;
            }

            return foundDescriptions;
        }

        #endregion
    }
}
