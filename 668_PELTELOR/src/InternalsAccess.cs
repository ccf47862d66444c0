using System.Runtime.CompilerServices;

// The element repository (665, which references this assembly) uses the visual parts' repository path helper that this
// assembly compiles from 019's shared VisuUtilities source, so that source compiles once.
[assembly: InternalsVisibleTo("PELTELOR.ElreVia.VisualElemRepository")]
