/*
 * Carries the display data computed for one library in the library tree: its name, state, node
 * text, effective version and per-device resolutions. It also holds flags for explicit
 * redirection, pool membership, children, errors and unsigned dependencies. Only ErrorState,
 * AtLeastOneUnsignedDependency and HasChildren can change after construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    [DebuggerDisplay("{DisplayName}")]
    public class LibraryInfo
    {
        public string DisplayName { get; private set; }

        public LibraryState State { get; private set; }

        public LibraryErrorState ErrorState { get; set; }

        public bool AtLeastOneUnsignedDependency { get; set; }

        public string NodeText { get; private set; }

        public string EffectiveVersion { get; private set; }

        public IDictionary<Guid, string> ResolutionByDevice { get; private set; }

        public bool ExplicitlyRedirected { get; private set; }

        public bool HasChildren { get; set; }

        public bool LibInPool { get; private set; }

        public LibraryInfo(string displayName, LibraryState state, string nodeText, string effectiveVersion, IDictionary<Guid, string> resolutionByDevice, bool explicitlyRedirected, bool bInPool)
        {
            DisplayName = displayName;
            State = state;
            NodeText = nodeText;
            EffectiveVersion = effectiveVersion;
            // A null map becomes an empty dictionary, so ResolutionByDevice is never null.
            ResolutionByDevice = resolutionByDevice ?? new Dictionary<Guid, string>();
            ExplicitlyRedirected = explicitlyRedirected;
            LibInPool = bInPool;
        }
    }
}
