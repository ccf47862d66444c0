using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;

namespace Lanrovel.Implementations.Motor
{
    /// <summary>
    ///   Extensions for creation of the motor browser index.
    /// </summary>
    [SuppressMessage("CodeCracker", "CSE0003:Use expression-bodied members", Justification = "Not possible in some cases for the moment.")]
    internal class DefaultMotorIndexExtension : IMotorIndexExtension
    {
        #region IMotorIndexExtension Members

        /// <summary>
        ///   Gets a list of <see cref = "IndexTextItem" />.
        /// </summary>
        /// <param name = "cultures">The cultures in a sequence.</param>
        /// <param name = "lxd">XML Data for a motor. <see cref = "LXD" />.</param>
        /// <returns>A sequence of <see cref = "IndexTextItem" />.</returns>
        public IEnumerable<IndexTextItem> GetAdditionalTextItems(IEnumerable<CultureInfo> cultures, LXD lxd)
        {
            return null;
        }

        /// <summary>
        ///   Gets a list of <see cref = "IndexValueItem" />.
        /// </summary>
        /// <param name = "lxd">XML Data for a motor. <see cref = "LXD" />.</param>
        /// <returns>A sequence of <see cref = "IndexValueItem" />.</returns>
        public IEnumerable<IndexValueItem> GetAdditionalValueItems(LXD lxd)
        {
            // Each key here becomes one index value item when the motor data has a value for it.
            // Adding a key adds one more browsable field.
            string[] itemKeys = 
            {
                "MainsVoltage"
            };

            var additionalItems = new List<IndexValueItem>();

            foreach (var itemKey in itemKeys)
            {
                // This reads through lxd.Motor.MotorIdentity with no null checks, so a null lxd or
                // motor part throws here instead of giving an empty list.
                var dataItem = lxd.Motor.MotorIdentity.GetSelectionItem(itemKey);

                // A key that is missing or has no value is skipped, not added empty. A motor
                // without a mains voltage therefore returns an empty list, never null.
                if (dataItem?.Value != null)
                {
                    // The unit is passed only when present, so items without a unit use the
                    // two-argument constructor.
                    additionalItems.Add(dataItem.Unit != null ?
                                        new IndexValueItem(itemKey, dataItem.Value, dataItem.Unit) :
                                        new IndexValueItem(itemKey, dataItem.Value));
                }
            }

            return additionalItems;
        }

        /// <summary>
        ///   Gets the information about a dynamically provided motor index file.
        /// </summary>
        public FileInfo MotorIndexFile
        {
            get { return null; }
        }

        #endregion
    }
}
