using System.Runtime.CompilerServices;

// The visual editor (661, which references this assembly) uses the visualization utilities that this assembly compiles
// from 671's shared VisuUtilities sources (LanguageModelUtils, ObjectTypeGuids), so those sources compile once.
[assembly: InternalsVisibleTo("PELTELOR.ElreVia.VisualEditor")]
