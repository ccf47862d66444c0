using System;
using System.Collections.Generic;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.NWLObject.PLCopenXML;


namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Stub class containing intermediate information about a ParallelBranch
    /// </summary>
    internal class ParallelBranchStub
    {

        /// <summary>
        /// Gets the Id of the ParallelBranch stub
        /// </summary>
        public ulong Id { get; private set; }

        /// <summary>
        /// Gets the input connection point of the ParallelBranch
        /// </summary>
        public ConnectionPointIn Input { get; private set; }

        /// <summary>
        /// Gets or sets the connection point ins of the subtrees of the ParallelBranch
        /// </summary>
        public IList<ConnectionPointIn> Trees { get; set; }

        /// <summary>
        /// Gets the mode of the ParallelBranch
        /// </summary>
        public OperationMode Mode { get; private set; }

        /// <summary>
        /// Initializes an instance of ParallelBranchStub
        /// </summary>
        public ParallelBranchStub(ulong id, String stMode, ConnectionPointIn cpiInput, IList<ConnectionPointIn> cpiTrees)
        {
            Id = id;
            // Any mode other than "sce" (compared case-insensitively) falls back to ILL, so an
            // unknown value never fails here; a null string throws.
            Mode = (stMode.ToLowerInvariant() == "sce" ? OperationMode.BoxShortCircuit : OperationMode.Sequential);
            Input = cpiInput;
            // Trees is stored as given, not copied, and stays settable so that a builder can
            // refill the subtree list after construction.
            Trees = cpiTrees;
        }
               
    }
}
