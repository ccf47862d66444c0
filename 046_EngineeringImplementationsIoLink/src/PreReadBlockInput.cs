using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Iodd.Abstractions;

using Lanrovel.Engineering.IoLink.Contracts.Services;

namespace Engineering.Implementations.IoLink
{
    /// <summary>
    /// Reads whole indices through sub-index 0, so every index is classified as full access.
    /// </summary>
    internal class PreReadBlockInput : BlockAccessData
    {
        /// <summary>
        /// Constructor collecting all data to read all addresses of the input parameter list.
        /// </summary>
        /// <param name="ioLinkParameterManager">IoLink parameter manager which holds all IoLinkParameters of the device.</param>
        /// <param name="ioLinkDeviceDescription">The IO-Link Device Description defines the device.</param>
        /// <param name="indexList">List of IO-Link indices which shall be read.</param>
        internal PreReadBlockInput(IIoLinkParameterManager ioLinkParameterManager, IoLinkDeviceDescription ioLinkDeviceDescription, IList<ushort> indexList)
            : base(ioLinkParameterManager, ioLinkDeviceDescription)
        {
            #region Define the indices to access

            foreach (ushort index in indexList)
            {
                // Duplicate indices in indexList are read only once.
                if (!addressesToAccess.ContainsKey(index))
                {
                    // The single sub-index 0 makes ClassifyAccess take its shortcut and skip the
                    // parameter manager lookup.
                    addressesToAccess.Add(index, new List<byte>() { 0 }); // addressing via sub-index zero here
                }
            }

            #endregion

            ClassifyAccess(null);
        }
    }
}
