/*
 * Holds the input side of an IO-Link master's capabilities: a subindex-zero mapping address, a
 * list of mapping addresses, binary and analog input signal blocks, and a Float32Support flag. One
 * internal constructor keeps the lists it is given and rejects null lists. The other copies any
 * IInputCapabilities into new lists, so the copy can be changed without touching the source.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    /// <summary>Input capabilities of IO-Link master.</summary>
    public class InputCapabilities : IInputCapabilities
    {
        /// <summary>
        /// Stores the passed lists as they are, without copying, so later changes made by the
        /// caller show through. mappingSubIndexZero is not checked and may be null. Float32Support
        /// is not set here and starts false.
        /// </summary>
        internal InputCapabilities(IndexId mappingSubIndexZero,
          IList<IndexId> mappingAddressList,
          IList<InputSignalBlock> binarySignalBlockList,
          IList<InputSignalBlock> analogSignalBlockList)
        {
            MappingSubIndexZero = mappingSubIndexZero;
            MappingAddressList = mappingAddressList ?? throw new ArgumentNullException(nameof(mappingAddressList));
            BinarySignalBlockList = binarySignalBlockList ?? throw new ArgumentNullException(nameof(binarySignalBlockList));
            AnalogSignalBlockList = analogSignalBlockList ?? throw new ArgumentNullException(nameof(analogSignalBlockList));
        }

        /// <summary>
        /// Builds an independent copy. The list containers are new and the mapping addresses are
        /// the same IndexId instances. Each signal block is handed to a new InputSignalBlock
        /// instead of being shared.
        /// </summary>
        internal InputCapabilities(IInputCapabilities original)
        {
            if (original == null)
            {
                throw new ArgumentNullException(nameof(original));
            }

            MappingSubIndexZero = original.MappingSubIndexZero;

            // A null source list stays null in the copy, so unlike the other constructor this one
            // can produce null lists.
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
                BinarySignalBlockList = new List<InputSignalBlock>();
                foreach (var itemInputSignalBlock in original.BinarySignalBlockList)
                {
                    BinarySignalBlockList.Add(new InputSignalBlock(itemInputSignalBlock));
                }
            }

            if (original.AnalogSignalBlockList != null)
            {
                AnalogSignalBlockList = new List<InputSignalBlock>();
                foreach (var itemInputSignalBlock in original.AnalogSignalBlockList)
                {
                    AnalogSignalBlockList.Add(new InputSignalBlock(itemInputSignalBlock));
                }
            }

            // Float32Support is the only member that code in this assembly can still change after
            // construction, through its internal setter.
            Float32Support = original.Float32Support;
        }

        public IndexId MappingSubIndexZero { get; }

        public IList<IndexId> MappingAddressList { get; }
        
        public IList<InputSignalBlock> BinarySignalBlockList { get; }
        
        public IList<InputSignalBlock> AnalogSignalBlockList { get; }

        public bool Float32Support { get; internal set; }
    }
}
