using System;
using System.Collections.Generic;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    /// <summary>Output capabilities of IO-Link master.</summary>
    public class OutputCapabilities : IOutputCapabilities
    {
        /// <summary>
        /// All three lists are required and stored without copying, as in InputCapabilities.
        /// </summary>
        internal OutputCapabilities(IndexId mappingSubIndexZero,
          IList<IndexId> mappingAddressList,
          IList<OutputSignalBlock> binarySignalBlockList,
          IList<OutputSignalBlock> analogSignalBlockList)
        {
            MappingSubIndexZero = mappingSubIndexZero;
            MappingAddressList = mappingAddressList ?? throw new ArgumentNullException(nameof(mappingAddressList));
            BinarySignalBlockList = binarySignalBlockList ?? throw new ArgumentNullException(nameof(binarySignalBlockList));
            AnalogSignalBlockList = analogSignalBlockList ?? throw new ArgumentNullException(nameof(analogSignalBlockList));
        }

        /// <summary>
        /// Deep copy of output capabilities. The lists are new and each OutputSignalBlock is
        /// rebuilt.
        /// </summary>
        internal OutputCapabilities(IOutputCapabilities original)
        {
            if (original == null)
            {
                throw new ArgumentNullException(nameof(original));
            }

            MappingSubIndexZero = original.MappingSubIndexZero;

            // A null source list stays null, so consumers of copied instances must check these
            // lists for null.
            if (original.MappingAddressList != null)
            {
                MappingAddressList = new List<IndexId>();
                foreach (var itemIndexId in original.MappingAddressList)
                {
                    MappingAddressList.Add(itemIndexId);
                }
            }

            if (original.BinarySignalBlockList != null)
            {
                BinarySignalBlockList = new List<OutputSignalBlock>();
                foreach (var itemOutputSignalBlock in original.BinarySignalBlockList)
                {
                    BinarySignalBlockList.Add(new OutputSignalBlock(itemOutputSignalBlock));
                }
            }

            if (original.AnalogSignalBlockList != null)
            {
                AnalogSignalBlockList = new List<OutputSignalBlock>();
                foreach (var itemOutputSignalBlock in original.AnalogSignalBlockList)
                {
                    AnalogSignalBlockList.Add(new OutputSignalBlock(itemOutputSignalBlock));
                }
            }
        }

        public IndexId MappingSubIndexZero { get; }

        public IList<IndexId> MappingAddressList { get; }
        
        public IList<OutputSignalBlock> BinarySignalBlockList { get; }
        
        public IList<OutputSignalBlock> AnalogSignalBlockList { get; }
    }
}
