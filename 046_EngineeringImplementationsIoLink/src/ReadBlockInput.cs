/*
 * Turns a list of IO-Link parameters into a read plan grouped by index. The constructor keeps only
 * the readable parameters and records each index with its sub-indices in the inherited address
 * table and in its own table. The base class then classifies every index and totals the
 * sub-indices. Callers fetch one index's parameters through GetParametersToRead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Iodd.Abstractions;

using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;

namespace Engineering.Implementations.IoLink
{
    internal class ReadBlockInput : BlockAccessData
    {
        /// <summary>
        /// Index to (sub-index to parameter); holds exactly the same index and sub-index pairs as
        /// addressesToAccess.
        /// </summary>
        private readonly SortedDictionary<ushort, SortedDictionary<byte, IoLinkParameter>> parametersToRead;

        /// <summary>
        /// Constructor collecting all data necessary to read the address blocks defined by the input parameter list.
        /// </summary>
        /// <param name="ioLinkParameterManager">IoLink parameter manager which holds all IoLinkParameters of the device.</param>
        /// <param name="ioLinkDeviceDescription">The IO-Link Device Description defines the device.</param>
        /// <param name="ioLinkParameterList">List of IO-Link parameters whose value shall be read.</param>
        /// <exception cref="ArgumentNullException">Thrown when parameter is not defined.</exception>
        internal ReadBlockInput(IIoLinkParameterManager ioLinkParameterManager, IoLinkDeviceDescription ioLinkDeviceDescription, IList<IoLinkParameter> ioLinkParameterList)
            : base(ioLinkParameterManager, ioLinkDeviceDescription)
        {
            parametersToRead = new SortedDictionary<ushort, SortedDictionary<byte, IoLinkParameter>>();

            foreach (IoLinkParameter ioLinkParameter in ioLinkParameterList)
            {
                // A null entry or one without an address makes the constructor throw.
                if ((ioLinkParameter?.Address == null))
                {
                    throw new ArgumentNullException(nameof(ioLinkParameter));
                }

                // Only ReadOnly and ReadWrite parameters are read; entries with any other access
                // right are skipped without error.
                if ((ioLinkParameter.AccessRights == VariableDescription.AccessRights.ReadOnly) || (ioLinkParameter.AccessRights == VariableDescription.AccessRights.ReadWrite))
                {
                    ushort index = ioLinkParameter.Address.Index;

                    if (!addressesToAccess.ContainsKey(index))
                    {
                        addressesToAccess.Add(index, new List<byte>());
                        parametersToRead.Add(index, new SortedDictionary<byte, IoLinkParameter>());
                    }

                    byte subIndex = ioLinkParameter.Address.SubIndex;

                    // A second parameter at the same address is dropped, so the first wins; e.g.
                    // inputs at (5,1), (5,2), (5,1) leave sub-indices [1, 2] for index 5 and add 2
                    // to OverallCount.
                    if (!addressesToAccess[index].Contains(subIndex))
                    {
                        addressesToAccess[index].Add(subIndex);
                        parametersToRead[index].Add(subIndex, ioLinkParameter);
                    }
                }
            }

            // Runs only after both tables are filled; reading needs no subset callback.
            ClassifyAccess(null);
        }

        /// <summary>
        /// Returns null for an index that had no readable parameter.
        /// </summary>
        internal SortedDictionary<byte, IoLinkParameter> GetParametersToRead(ushort index)
        {
            if(parametersToRead is null)
            {
                return null;
            }

            if(!parametersToRead.TryGetValue(index, out var ioLinkParameterDictionary))
            {
                return null;
            }

            return ioLinkParameterDictionary;
        }
    }
}
