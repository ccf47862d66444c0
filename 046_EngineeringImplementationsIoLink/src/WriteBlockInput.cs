/*
 * Turns parameter values into a write plan grouped by index and derives the reads that must come
 * first. Values whose parameter is ReadWrite or ReadWriteControlFlow are recorded per index and
 * sub-index. The base classification then reports each index that is written only in part through
 * SaveSubSetInformation. Those indices become a PreReadBlockInput that reads each of them via
 * sub-index 0. The constructor's step order matters, since the callback fills the list the
 * pre-read is built from.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Iodd.Abstractions;

using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;

namespace Engineering.Implementations.IoLink
{
    internal class WriteBlockInput : BlockAccessData
    {
        /// <summary>
        /// Index to (sub-index to value); holds exactly the same pairs as addressesToAccess.
        /// </summary>
        private readonly SortedDictionary<ushort, SortedDictionary<byte, IoLinkParameterValue>> parameterValuesToWrite;

        /// <summary>
        /// Contains general information for accessing related to preceding read actions which have to be
        /// executed before write actions are applied to the device.
        /// </summary>
        internal PreReadBlockInput PrecedingReadBlockInput;

        internal WriteBlockInput(IIoLinkParameterManager ioLinkParameterManager, IoLinkDeviceDescription ioLinkDeviceDescription, IList<IoLinkParameterValue> ioLinkParameterValueList)
            : base(ioLinkParameterManager, ioLinkDeviceDescription)
        {
            // Collect data required for accessing the device

            #region Define the indices to access

            parameterValuesToWrite = new SortedDictionary<ushort, SortedDictionary<byte, IoLinkParameterValue>>();

            foreach (IoLinkParameterValue ioLinkParameterValue in ioLinkParameterValueList)
            {
                // A null value, parameter or address throws before any classification happens.
                if ((ioLinkParameterValue?.Parameter?.Address == null))
                {
                    throw new ArgumentNullException(nameof(ioLinkParameterValue));
                }

                // Values of parameters with other access rights are skipped silently.
                if ((ioLinkParameterValue.Parameter.AccessRights == VariableDescription.AccessRights.ReadWrite) || (ioLinkParameterValue.Parameter.AccessRights == VariableDescription.AccessRights.ReadWriteControlFlow))
                {
                    ushort index = ioLinkParameterValue.Parameter.Address.Index;

                    if (!addressesToAccess.ContainsKey(index))
                    {
                        addressesToAccess.Add(index, new List<byte>());
                        parameterValuesToWrite.Add(index, new SortedDictionary<byte, IoLinkParameterValue>());
                    }

                    byte subIndex = ioLinkParameterValue.Parameter.Address.SubIndex;

                    // A second value for the same address is dropped, so the first value wins.
                    if (!addressesToAccess[index].Contains(subIndex))
                    {
                        addressesToAccess[index].Add(subIndex);
                        parameterValuesToWrite[index].Add(subIndex, ioLinkParameterValue);
                    }
                }
            }

            #endregion

            // Must exist before ClassifyAccess, because the callback appends to it during
            // classification; otherwise the first subset index would throw a
            // NullReferenceException.
            indicesForPreRead = new List<ushort>();

            // Example: the manager knows sub-indices 1, 2 and 3 of index 10 and only 2 is written,
            // so index 10 is classed as a subset and added to indicesForPreRead; indices written
            // fully or only at sub-index 0 are not added.
            ClassifyAccess(SaveSubSetInformation);

            // Built last so it sees every subset index; with none, it has no indices and an
            // OverallCount of 0.
            PrecedingReadBlockInput = new PreReadBlockInput(parameterManager, deviceDescription, indicesForPreRead);
        }

        /// <summary>
        /// Returns null for an index that received no writable value.
        /// </summary>
        internal SortedDictionary<byte, IoLinkParameterValue> GetParameterValuesToWrite(ushort index)
        {
            if (!parameterValuesToWrite.TryGetValue(index, out var ioLinkParameterValueDictionary))
            {
                return null;
            }

            return ioLinkParameterValueDictionary;
        }

        private readonly IList<ushort> indicesForPreRead;

        /// <summary>
        /// Serves as ClassifyAccess's subset callback; it is called at most once per index because
        /// the dictionary keys are unique.
        /// </summary>
        private void SaveSubSetInformation(ushort index)
        {
            indicesForPreRead.Add(index);
        }
    }
}
