/*
 * Stores the content string given to it, a construction-time stamp and document-level parts
 * (DocumentInfo, ConformanceClass, General, SelectedItem) assigned through internal setters.
 * Subsystems are appended one at a time through AddSubsystem, and each read of Subsystems builds a
 * new read-only collection from that list.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{
    internal class TpfInvocationInterface : ITpfInvocationInterface
    {
        private readonly List<ITpfSubsystemItem> subsystems;
        private readonly string tpfContent;
        private readonly DateTime timestamp;

        internal TpfInvocationInterface(string content)
        {
            subsystems = new List<ITpfSubsystemItem>();
            tpfContent = content;
            // DateTime.Now is local time, read once here, so Timestamp keeps returning the same
            // value however late it is read.
            timestamp = System.DateTime.Now;
        }

        public ITpfDocumentInfo DocumentInfo { get; internal set; }

        public ITpfConformanceClass ConformanceClass { get; internal set; }

        public ITpfGeneral General { get; internal set; }

        public Lanrovel.Engineering.ReadOnlyCollection<ITpfSubsystemItem> Subsystems
        {
            get { return new Lanrovel.Engineering.ReadOnlyCollection<ITpfSubsystemItem>(subsystems); }
        }

        public ITpfSelectableItem SelectedItem { get; internal set; }

        public override string ToString()
        {
            // Gives back the content passed to the constructor unchanged, so it is null if null
            // was passed.
            return tpfContent;
        }

        public DateTime Timestamp
        {
            get { return timestamp; }
        }

        internal void AddSubsystem(ITpfSubsystemItem subsystemItem)
        {
            subsystems.Add(subsystemItem);
        }
    }
}
