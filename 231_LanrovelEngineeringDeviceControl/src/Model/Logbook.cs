using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// A logbook containing the generated events.
    /// </summary>
    /// <remarks>
    /// Logbook structure:
    /// ------------------
    /// 1. LogbookItem
    ///   |-- Parameter 1
    ///   |-- Parameter 2
    /// 2. LogbookItem
    ///   |-- Parameter 1
    ///   |-- Parameter 2
    /// ...</remarks>
    public class Logbook
    {
        /// <summary>
        /// This list keeps items in the order they were added and allows duplicates. Items exposes
        /// the list itself, so callers can only add through AddItem unless they cast it back to
        /// List.
        /// </summary>
        private readonly List<LogbookItem> items = new List<LogbookItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Logbook" /> class.
        /// </summary>
        /// <param name="logbookFileVersion">The logbook file version.</param>
        public Logbook(uint logbookFileVersion)
        {
            // The version is only stored here and cannot change later. Checksum is never checked
            // against the items in this class.
            LogbookFileVersion = logbookFileVersion;
        }

        /// <summary>
        /// Gets or sets the checksum.
        /// </summary>
        /// <remarks>
        /// Byte-wise sum in the range from length field to last parameter field.
        /// </remarks>
        public uint Checksum { get; set; }

        /// <summary>
        /// Gets the logbook items.
        /// </summary>
        public IEnumerable<LogbookItem> Items => items;

        /// <summary>
        /// Gets the version of the logbook file.
        /// </summary>
        public uint LogbookFileVersion { get; }

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddItem(LogbookItem item)
        {
            items.Add(item);
        }
    }
}
